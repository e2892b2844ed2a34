// Plain stand-in for the LEGO EV3 brick that the EV3 Basic extension (SmallBasicEV3Extension) drives;
// the brick is a device that is not here. Only the members that the program calls.
// - Clock: each read of a motor or a sensor is one 10 ms step, in which every running motor turns speed/10 degrees.
// - Motors A to D are named by letters in either case. Motor D works the claw: it turns only between
//   0 (closed, where it starts) and 110 degrees (open) and stalls at either end. The wheels B and C have no end.
// - Sensors read the environment variables EV3_PORT1 to EV3_PORT4, each a list of numbers separated by spaces;
//   an unset port reads 0. ReadPercent gives the floor under the sensor: the list laid along the wheels' travel,
//   (|turn of B| + |turn of C|) / 2, one value per 10 degrees, over and over. ReadRawValue gives the next value
//   of the list each time it is read, over and over.
// - The LCD prints its text on standard output; the button is Enter on standard input.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SmallBasic.Library;

namespace SmallBasicEV3Extension
{
	public static class Motor
	{
		private const double ClawOpen = 110;

		private static readonly double[] speed = new double[4];

		private static readonly double[] count = new double[4];

		private static double[] lastTurn = new double[4];

		private static double claw;

		// How far the wheels have carried the robot, in degrees of their turn.
		internal static double Travel { get; private set; }

		public static void StartPower(Primitive ports, Primitive power)
		{
			foreach (int motor in Motors(ports))
			{
				speed[motor] = power.Number;
			}
		}

		public static void StartSync(Primitive ports, Primitive speed1, Primitive speed2)
		{
			int[] motors = Motors(ports);
			speed[motors[0]] = speed1.Number;
			speed[motors[1]] = speed2.Number;
		}

		public static void Stop(Primitive ports, Primitive brake)
		{
			StartPower(ports, 0);
		}

		public static void Move(Primitive ports, Primitive speed, Primitive degrees, Primitive brake)
		{
			StartPower(ports, speed);
			Run(Motors(ports), motorSpeed => Math.Sign(motorSpeed) * degrees.Number);
			Stop(ports, brake);
		}

		// The faster motor turns the degrees, the other in proportion to its own speed.
		public static void MoveSync(Primitive ports, Primitive speed1, Primitive speed2, Primitive degrees, Primitive brake)
		{
			StartSync(ports, speed1, speed2);
			double faster = Math.Max(Math.Abs(speed1.Number), Math.Abs(speed2.Number));
			Run(Motors(ports), motorSpeed => degrees.Number * motorSpeed / faster);
			Stop(ports, brake);
		}

		public static void ResetCount(Primitive ports)
		{
			foreach (int motor in Motors(ports))
			{
				count[motor] = 0;
			}
		}

		public static Primitive GetCount(Primitive port)
		{
			Step();
			return Math.Truncate(count[Motors(port)[0]]);
		}

		// How fast the motor really turned in the last step, on the -100 to 100 scale.
		public static Primitive GetSpeed(Primitive port)
		{
			Step();
			return lastTurn[Motors(port)[0]] * 10;
		}

		internal static void Step()
		{
			lastTurn = Run(Enumerable.Range(0, 4), motorSpeed => motorSpeed / 10);
		}

		// Turns each motor as far as its speed asks, the claw within its ends; gives how far each really turned.
		private static double[] Run(IEnumerable<int> motors, Func<double, double> degrees)
		{
			double[] turn = new double[4];
			foreach (int motor in motors)
			{
				turn[motor] = degrees(speed[motor]);
				if (motor == 3)
				{
					turn[motor] = Math.Clamp(claw + turn[motor], 0, ClawOpen) - claw;
					claw += turn[motor];
				}
				count[motor] += turn[motor];
			}
			Travel += (Math.Abs(turn[1]) + Math.Abs(turn[2])) / 2;
			return turn;
		}

		private static int[] Motors(Primitive ports)
		{
			return ports.ToString().ToUpperInvariant().Select(letter => letter - 'A').ToArray();
		}
	}

	public static class Sensor
	{
		private static readonly string[][] values = Enumerable.Range(1, 4)
			.Select(port => (Environment.GetEnvironmentVariable("EV3_PORT" + port) ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries))
			.ToArray();

		private static readonly int[] next = new int[4];

		// The sensors' modes change nothing here.
		public static void SetMode(Primitive port, Primitive mode)
		{
		}

		// The floor under the sensor where the wheels have carried it.
		public static Primitive ReadPercent(Primitive port)
		{
			Motor.Step();
			return Read(port, (int)(Motor.Travel / 10));
		}

		public static Primitive ReadRawValue(Primitive port, Primitive index)
		{
			Motor.Step();
			return Read(port, next[(int)port.Number - 1]++);
		}

		private static Primitive Read(Primitive port, int place)
		{
			string[] list = values[(int)port.Number - 1];
			return list.Length == 0 ? 0 : list[place % list.Length];
		}
	}

	public static class LCD
	{
		private static string lastLine;

		// The screen is standard output; there is nothing on it to clear.
		public static void Clear()
		{
		}

		public static void Text(Primitive color, Primitive x, Primitive y, Primitive font, Primitive text)
		{
			string line = $"LCD {x},{y}: {text}";
			// A line equal to the one before is not printed again, while the brick's LCD draws on
			// every call.
			if (line != lastLine)
			{
				Console.WriteLine(lastLine = line);
			}
		}
	}

	public static class Buttons
	{
		// Nothing to discard: presses wait on standard input.
		public static void Flush()
		{
		}

		// Enter stands for the brick's button; at the end of input it returns at once.
		public static void Wait()
		{
			Console.ReadLine();
		}
	}
}
