/*
 * Runs the built program as its own process, feeding the four sensor ports through environment
 * variables, and checks the LCD lines it prints. Each test compares those lines in order, leaving
 * out the ones that start with ClawSpeed, which are checked apart, if at all.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

public class MissionTests
{
	/// <summary>
	/// Start of the lines that show a negative value at 40,40.
	/// </summary>
	private const string ClawSpeed = "LCD 40,40: -";

	// Runs the built program as a user starts it, with standard input closed; gives the LCD lines it printed.
	private static List<string> RunMission(string port1, string port2, string port3, string port4)
	{
		var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Program.dll"))
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
		};
		start.Environment["EV3_PORT1"] = port1;
		start.Environment["EV3_PORT2"] = port2;
		start.Environment["EV3_PORT3"] = port3;
		start.Environment["EV3_PORT4"] = port4;
		using Process program = Process.Start(start);
		// Closed input makes every Buttons.Wait return at once, so the run needs no key presses.
		program.StandardInput.Close();
		// Output is read while the process runs, so a full pipe cannot hold it up before
		// WaitForExit.
		var output = program.StandardOutput.ReadToEndAsync();
		bool ended = program.WaitForExit(60000);
		if (!ended)
		{
			program.Kill();
		}
		Assert.True(ended, "the mission did not end within a minute");
		Assert.Equal(0, program.ExitCode);
		return output.Result.Split('\n', StringSplitOptions.RemoveEmptyEntries).Where(line => line.StartsWith("LCD ")).ToList();
	}

	[Fact]
	public void SunOnSide2CalibratesBothSensorsAndCarriesRedCans()
	{
		List<string> lcd = RunMission("250", "80 80 6", "50 50 4", "5 4 5 4 5 4");
		Assert.Equal(new[] { "LCD 20,20: 2", "LCD 40,40: 35", "LCD 20,20: 6", "LCD 20,60: 1" }, lcd.Where(line => !line.StartsWith(ClawSpeed)));
		// ClawSpeed + "15" is the line LCD 40,40: -15, and at least three are wanted.
		Assert.True(lcd.Count(line => line == ClawSpeed + "15") >= 3, "the claw did not shut on each red can");
	}

	[Fact]
	public void SunOnSide1AtTheBoundaryWithRedCansLast()
	{
		List<string> lcd = RunMission("300", "60 60 5", "60 60 5", "4 4 4 5 5 5");
		Assert.Equal(new[] { "LCD 20,20: 1", "LCD 40,40: 32.5", "LCD 20,20: 2", "LCD 20,60: 1" }, lcd.Where(line => !line.StartsWith(ClawSpeed)));
	}

	[Fact]
	public void UnseenColourAndPlacementThatTakesNum2()
	{
		List<string> lcd = RunMission("250", "60 60 5", "60 60 5", "0 5 4 5 4 5");
		Assert.Equal(new[] { "LCD 20,20: 2", "LCD 40,40: 32.5", "LCD 20,20: 2", "LCD 20,60: " }, lcd.Where(line => !line.StartsWith(ClawSpeed)));
	}
}
