/*
 * Drives a two-motor robot on B and C along lines through a fixed route, and moves a third motor
 * on D with open() and close(). Reflected readings on ports 2 and 3 steer the line following, a
 * raw reading on port 1 picks one of two mirrored routes, and a raw reading on port 4 on each pass
 * decides what happens at each stop. All state lives in the shared static fields. The helpers read
 * and write s1, s2, u and i, and gotoline() counts crossings from num, which the caller sets
 * before each call. The opening calibration loop must fill min1..max2 before any call to sen1() or
 * sen2(), since both divide by those ranges.
 */
using Microsoft.SmallBasic.Library;

internal sealed class _SmallBasicProgram
{
	/// <summary>
	/// Steering gain on u = s1 - s2: with v = 58 and u = 50, motor C gets 58 - 10 = 48 and motor B
	/// gets 58 + 10 = 68.
	/// </summary>
	private static Primitive k;
	
	/// <summary>
	/// min1 starts at 100 and max1 at 0, so the first port 2 sample in the calibration loop
	/// replaces both.
	/// </summary>
	private static Primitive min1;
	
	private static Primitive max1;
	
	/// <summary>
	/// Same calibration pair for port 3, filled by the same loop.
	/// </summary>
	private static Primitive min2;
	
	private static Primitive max2;
	
	private static Primitive i;
	
	/// <summary>
	/// Set to 2 when the port 1 raw reading is below 300, and to 1 otherwise. It chooses between
	/// mirrored opening and return moves.
	/// </summary>
	private static Primitive sun;
	
	/// <summary>
	/// Number of crossings gotoline() drives through. It must be assigned before each call, because
	/// gotoline() only reads it.
	/// </summary>
	private static Primitive num;
	
	/// <summary>
	/// Pass counter of the main loop, starting at 1. It indexes b and picks every distance, turn
	/// and num value inside the loop.
	/// </summary>
	private static Primitive a;
	
	private static Primitive gray;
	
	/// <summary>
	/// Percent threshold used by left(), right() and around() to stop spinning once the sensor
	/// reads this dark or darker.
	/// </summary>
	private static Primitive black;
	
	private static Primitive col;
	
	/// <summary>
	/// Counts the passes where the port 4 reading was 5. The main loop ends when it reaches 3.
	/// </summary>
	private static Primitive red;
	
	private static Primitive go;
	
	/// <summary>
	/// Base power for both motors in proportional line following.
	/// </summary>
	private static Primitive v;
	
	private static Primitive num1;
	
	private static Primitive w;
	
	private static Primitive s1;
	
	private static Primitive s2;
	
	private static Primitive tosun;
	
	private static Primitive u;
	
	/// <summary>
	/// Stores the port 4 reading of each pass under index a. After the loop, entries 1 to 6 decide
	/// num1, num2 and p.
	/// </summary>
	private static Primitive b;
	
	/// <summary>
	/// Holds 5 when col is 5 and 4 otherwise, and picks which branch runs after the turn back onto
	/// the line.
	/// </summary>
	private static Primitive c;
	
	/// <summary>
	/// When set to 1, the drop-off sequence pushes forward on both sides instead of one.
	/// </summary>
	private static Primitive p;
	
	/// <summary>
	/// Crossing count for the second delivery leg. It is assigned only in the b[6]/b[4] branch.
	/// </summary>
	private static Primitive num2;
	
	private static void Main()
	{
		_Main();
	}
	
	internal static void _Main()
	{
		Microsoft.SmallBasic.Library.Internal.SmallBasicApplication.BeginProgram();
		k = 0.2;
		min1 = 100;
		max1 = 0;
		min2 = 100;
		max2 = 0;
		i = 0;
		sun = 2;
		num = 0;
		a = 0;
		gray = 0;
		black = 8;
		col = 0;
		red = 0;
		go = 0;
		v = 58;
		num1 = 0;
		w = 0;
		// Ports 1 to 4 are switched to their modes before any reading, because ReadPercent and
		// ReadRawValue report in the current mode.
		SmallBasicEV3Extension.Sensor.SetMode(4, 2);
		SmallBasicEV3Extension.Sensor.SetMode(2, 0);
		SmallBasicEV3Extension.Sensor.SetMode(3, 0);
		SmallBasicEV3Extension.Sensor.SetMode(1, 0);
		// Calibration drive at power 20 until the mean B/C encoder count reaches 210 degrees. It
		// records the lowest and highest percent seen on ports 2 and 3. The counts are not reset
		// first, so the distance is measured from whatever the motors hold at start.
		while ((SmallBasicEV3Extension.Motor.GetCount("B") + SmallBasicEV3Extension.Motor.GetCount("c")) / 2 < 210)
		{
			s1 = SmallBasicEV3Extension.Sensor.ReadPercent(2);
			s2 = SmallBasicEV3Extension.Sensor.ReadPercent(3);
			if (s1 < min1)
			{
				min1 = s1;
			}
			if (s1 > max1)
			{
				max1 = s1;
			}
			if (s2 < min2)
			{
				min2 = s2;
			}
			if (s2 > max2)
			{
				max2 = s2;
			}
			SmallBasicEV3Extension.Motor.StartSync("BC", 20, 20);
		}
		SmallBasicEV3Extension.Motor.Stop("BC", "true");
		// The raw value on port 1 is read once, right after the robot stops, and compared with
		// 300.
		tosun = SmallBasicEV3Extension.Sensor.ReadRawValue(1, 0);
		if (tosun < 300)
		{
			sun = 2;
		}
		else
		{
			sun = 1;
		}
		SmallBasicEV3Extension.LCD.Clear();
		SmallBasicEV3Extension.LCD.Text(1, 20, 20, 2, sun);
		SmallBasicEV3Extension.Motor.Move("BC", 20, 100, "true");
		// Mean of the two sensor midpoints, which is only shown on the LCD. For example, with
		// 10/90 and 20/80 this gives (50 + 50) / 2 = 50.
		gray = ((max1 + min1) / 2 + (max2 + min2) / 2) / 2;
		SmallBasicEV3Extension.LCD.Clear();
		SmallBasicEV3Extension.LCD.Text(2, 40, 40, 2, gray);
		Program.Delay(50);
		// Mirrored openings: route 1 crosses 2 lines and turns left, while route 2 crosses 6 and
		// turns right. Both then follow the line for 720 encoder degrees.
		if (sun == 1)
		{
			num = 2;
			gotoline();
			SmallBasicEV3Extension.Motor.Move("BC", 30, 40, "true");
			left();
			SmallBasicEV3Extension.Motor.ResetCount("BC");
			while ((SmallBasicEV3Extension.Motor.GetCount("B") + SmallBasicEV3Extension.Motor.GetCount("c")) / 2 < 720)
			{
				line();
			}
			SmallBasicEV3Extension.Motor.Stop("BC", "true");
		}
		else if (sun == 2)
		{
			num = 6;
			gotoline();
			SmallBasicEV3Extension.Motor.Move("BC", 30, 40, "true");
			right();
			SmallBasicEV3Extension.Motor.ResetCount("BC");
			while ((SmallBasicEV3Extension.Motor.GetCount("B") + SmallBasicEV3Extension.Motor.GetCount("c")) / 2 < 720)
			{
				line();
			}
			SmallBasicEV3Extension.Motor.Stop("BC", "true");
		}
		// Opens D, drives in 70, backs out 150, turns around, and follows the line until port 3
		// reads 14 or below. Port 3 is read here as a raw percent, not normalised.
		open();
		SmallBasicEV3Extension.Motor.Move("BC", 20, 70, "true");
		SmallBasicEV3Extension.Motor.Move("BC", -20, 150, "true");
		around();
		while (SmallBasicEV3Extension.Sensor.ReadPercent(3) > 14)
		{
			line();
		}
		SmallBasicEV3Extension.Motor.Stop("BC", "true");
		// The mirrored routes then turn opposite ways and cross 1 or 5 lines to reach the first
		// stop.
		if (sun == 1)
		{
			SmallBasicEV3Extension.Motor.Move("BC", 40, 95, "true");
			right();
			num = 1;
			gotoline();
		}
		else if (sun == 2)
		{
			SmallBasicEV3Extension.Motor.Move("BC", 40, 85, "true");
			left();
			num = 5;
			gotoline();
		}
		SmallBasicEV3Extension.Motor.Move("BC", 20, 30, "true");
		left();
		// Each pass drives to the next stop. The distance is 257 for pass 2, 280 for pass 5, 290
		// for pass 6 and 150 otherwise, plus 150 in tocolor(), and then port 4 is read.
		while (!(red == 3))
		{
			a = a + 1;
			if (a == 2)
			{
				SmallBasicEV3Extension.Motor.ResetCount("BC");
				while ((SmallBasicEV3Extension.Motor.GetCount("B") + SmallBasicEV3Extension.Motor.GetCount("c")) / 2 < 257)
				{
					line();
				}
				SmallBasicEV3Extension.Motor.Stop("BC", "true");
			}
			else if (a == 5)
			{
				SmallBasicEV3Extension.Motor.ResetCount("BC");
				while ((SmallBasicEV3Extension.Motor.GetCount("B") + SmallBasicEV3Extension.Motor.GetCount("c")) / 2 < 280)
				{
					line();
				}
				SmallBasicEV3Extension.Motor.Stop("BC", "true");
			}
			else if (a == 6)
			{
				SmallBasicEV3Extension.Motor.ResetCount("BC");
				while ((SmallBasicEV3Extension.Motor.GetCount("B") + SmallBasicEV3Extension.Motor.GetCount("c")) / 2 < 290)
				{
					line();
				}
				SmallBasicEV3Extension.Motor.Stop("BC", "true");
			}
			else
			{
				SmallBasicEV3Extension.Motor.ResetCount("BC");
				while ((SmallBasicEV3Extension.Motor.GetCount("B") + SmallBasicEV3Extension.Motor.GetCount("c")) / 2 < 150)
				{
					line();
				}
				SmallBasicEV3Extension.Motor.Stop("BC", "true");
			}
			tocolor();
			col = SmallBasicEV3Extension.Sensor.ReadRawValue(4, 0);
			b[a] = col;
			if (col == 5)
			{
				c = 5;
			}
			else
			{
				c = 4;
			}
			// Only a reading of 5 drives in 50 and runs close() before backing 180 and turning
			// around.
			if (c == 5)
			{
				SmallBasicEV3Extension.Motor.Move("BC", 20, 50, "true");
				close();
			}
			SmallBasicEV3Extension.Motor.Move("BC", -20, 180, "true");
			around();
			while (SmallBasicEV3Extension.Sensor.ReadPercent(3) > 14)
			{
				line();
			}
			SmallBasicEV3Extension.Motor.Stop("BC", "true");
			SmallBasicEV3Extension.Motor.Move("BC", 30, 105, "true");
			// After returning to the line, passes 1, 2, 4 and 6 turn right and passes 3 and 5 turn
			// left.
			if (a == 1 || a == 2 || a == 4 || a == 6)
			{
				right();
			}
			else if (a == 3 || a == 5)
			{
				left();
			}
			if (col == 5)
			{
				red = red + 1;
				// Outbound crossing counts by pass. Pass 1 crosses 9 lines and pass 6 crosses 2.
				if (a == 1)
				{
					num = 9;
				}
				else if (a == 2)
				{
					num = 7;
				}
				else if (a == 3)
				{
					num = 6;
				}
				else if (a == 4)
				{
					num = 5;
				}
				else if (a == 5)
				{
					num = 3;
				}
				else if (a == 6)
				{
					num = 2;
				}
				gotoline();
				SmallBasicEV3Extension.Motor.Move("BC", 30, 50, "true");
				right();
				SmallBasicEV3Extension.Motor.ResetCount("BC");
				while ((SmallBasicEV3Extension.Motor.GetCount("B") + SmallBasicEV3Extension.Motor.GetCount("c")) / 2 < 550)
				{
					line();
				}
				SmallBasicEV3Extension.Motor.Stop("BC", "true");
				open();
				SmallBasicEV3Extension.Motor.Move("BC", 20, 170, "true");
				SmallBasicEV3Extension.Motor.Move("BC", -20, 240, "true");
				around();
				while (SmallBasicEV3Extension.Sensor.ReadPercent(2) > 14)
				{
					line();
				}
				SmallBasicEV3Extension.Motor.Stop("BC", "true");
				SmallBasicEV3Extension.Motor.Move("BC", 40, 85, "true");
				left();
				while (SmallBasicEV3Extension.Sensor.ReadPercent(3) > 14)
				{
					line();
				}
				SmallBasicEV3Extension.Motor.Stop("BC", "true");
				SmallBasicEV3Extension.Motor.Move("BC", 30, 85, "true");
				right();
				// The number of readings of 5 so far, from 1 to 3, picks how many lines to cross
				// to reach the drop spot.
				if (red == 1)
				{
					num = 1;
					gotoline();
				}
				else if (red == 2)
				{
					num = 2;
					gotoline();
				}
				else if (red == 3)
				{
					num = 3;
					gotoline();
				}
				SmallBasicEV3Extension.Motor.Stop("BC", "true");
				SmallBasicEV3Extension.Motor.Move("BC", 30, 55, "true");
				right();
				SmallBasicEV3Extension.Motor.ResetCount("BC");
				while ((SmallBasicEV3Extension.Motor.GetCount("B") + SmallBasicEV3Extension.Motor.GetCount("c")) / 2 < 80)
				{
					line();
				}
				SmallBasicEV3Extension.Motor.Stop("BC", "true");
				SmallBasicEV3Extension.Motor.Move("BC", 20, 30, "true");
				close();
				SmallBasicEV3Extension.Motor.Move("BC", -20, 300, "true");
				// After reversing 300, the robot drives at power 20 until port 2 reaches 25 or
				// more, then until port 3 falls to black or below.
				while (SmallBasicEV3Extension.Sensor.ReadPercent(2) < 25)
				{
					SmallBasicEV3Extension.Motor.StartPower("BC", 20);
				}
				SmallBasicEV3Extension.Motor.Stop("BC", "true");
				while (SmallBasicEV3Extension.Sensor.ReadPercent(3) > black)
				{
					SmallBasicEV3Extension.Motor.StartPower("BC", 20);
				}
				SmallBasicEV3Extension.Motor.Stop("BC", "true");
				SmallBasicEV3Extension.Motor.Move("BC", 30, 80, "true");
				right();
				if (red == 1)
				{
					num = 1;
					gotoline();
				}
				else if (red == 2)
				{
					num = 2;
					gotoline();
				}
				else if (red == 3)
				{
					num = 3;
					gotoline();
				}
				SmallBasicEV3Extension.Motor.Stop("BC", "true");
				SmallBasicEV3Extension.Motor.Move("BC", 30, 62, "true");
				right();
				// The return table is one less than the outbound table for each pass, for example
				// 9 → 8 for pass 1 and 2 → 1 for pass 6.
				if (a == 1)
				{
					num = 8;
				}
				else if (a == 2)
				{
					num = 6;
				}
				else if (a == 3)
				{
					num = 5;
				}
				else if (a == 4)
				{
					num = 4;
				}
				else if (a == 5)
				{
					num = 2;
				}
				else if (a == 6)
				{
					num = 1;
				}
				gotoline();
				SmallBasicEV3Extension.Motor.Move("BC", 20, 30, "true");
				// The same left/right split as the earlier turn is used, followed by a 15-degree
				// counter-pivot.
				if (a == 1 || a == 2 || a == 4 || a == 6)
				{
					left();
					SmallBasicEV3Extension.Motor.MoveSync("BC", 20, -20, 15, "true");
				}
				else if (a == 3 || a == 5)
				{
					right();
					SmallBasicEV3Extension.Motor.MoveSync("BC", -20, 20, 15, "true");
				}
				if (a == 1 || a == 3 || a == 4)
				{
					SmallBasicEV3Extension.Motor.ResetCount("BC");
					while ((SmallBasicEV3Extension.Motor.GetCount("B") + SmallBasicEV3Extension.Motor.GetCount("c")) / 2 < 150)
					{
						line();
					}
					SmallBasicEV3Extension.Motor.Stop("BC", "true");
				}
				else if (a == 2)
				{
					SmallBasicEV3Extension.Motor.ResetCount("BC");
					while ((SmallBasicEV3Extension.Motor.GetCount("B") + SmallBasicEV3Extension.Motor.GetCount("c")) / 2 < 310)
					{
						line();
					}
				}
				else if (a == 5)
				{
					SmallBasicEV3Extension.Motor.ResetCount("BC");
					while ((SmallBasicEV3Extension.Motor.GetCount("B") + SmallBasicEV3Extension.Motor.GetCount("c")) / 2 < 340)
					{
						line();
					}
				}
				else if (a == 6)
				{
					SmallBasicEV3Extension.Motor.ResetCount("BC");
					while ((SmallBasicEV3Extension.Motor.GetCount("B") + SmallBasicEV3Extension.Motor.GetCount("c")) / 2 < 260)
					{
						line();
					}
				}
				SmallBasicEV3Extension.Motor.Stop("BC", "true");
				SmallBasicEV3Extension.Motor.ResetCount("BC");
				// Creeps at power 15 for 147 mean degrees before opening D.
				while ((SmallBasicEV3Extension.Motor.GetCount("B") + SmallBasicEV3Extension.Motor.GetCount("c")) / 2 < 147)
				{
					SmallBasicEV3Extension.Motor.StartPower("BC", 15);
				}
				SmallBasicEV3Extension.Motor.Stop("BC", "true");
				open();
				// After pass 6 the robot stays in place, while every other pass returns to the
				// line and moves to the next stop.
				if (a != 6)
				{
					SmallBasicEV3Extension.Motor.Move("BC", -20, 160, "true");
					around();
					while (SmallBasicEV3Extension.Sensor.ReadPercent(3) > 14)
					{
						line();
					}
					SmallBasicEV3Extension.Motor.Stop("BC", "true");
					SmallBasicEV3Extension.Motor.Move("BC", 30, 90, "true");
					if (a == 1 || a == 2 || a == 4 || a == 6)
					{
						right();
					}
					else if (a == 3 || a == 5)
					{
						left();
					}
					// Same next-stop counts as the c == 4 branch: 2, 1, 1, 2, 1, 0 for passes 1 to
					// 6.
					if (a == 1)
					{
						num = 2;
					}
					else if (a == 2)
					{
						num = 1;
					}
					else if (a == 3)
					{
						num = 1;
					}
					else if (a == 4)
					{
						num = 2;
					}
					else if (a == 5)
					{
						num = 1;
					}
					else if (a == 6)
					{
						num = 0;
					}
					gotoline();
					if (a == 1 || a == 3 || a == 5)
					{
						SmallBasicEV3Extension.Motor.Move("BC", 20, 30, "true");
						right();
					}
					else if (a == 2 || a == 4)
					{
						SmallBasicEV3Extension.Motor.Move("BC", 20, 15, "true");
						left();
					}
				}
			}
			else if (c == 4)
			{
				// A pass without a reading of 5 only moves on to the next stop. For pass 6, num is
				// 0, so gotoline() skips its loop and just stops.
				if (a == 1)
				{
					num = 2;
				}
				else if (a == 2)
				{
					num = 1;
				}
				else if (a == 3)
				{
					num = 1;
				}
				else if (a == 4)
				{
					num = 2;
				}
				else if (a == 5)
				{
					num = 1;
				}
				else if (a == 6)
				{
					num = 0;
				}
				gotoline();
				if (a == 1 || a == 3 || a == 5)
				{
					SmallBasicEV3Extension.Motor.Move("BC", 20, 35, "true");
					right();
				}
				else if (a == 2 || a == 4)
				{
					SmallBasicEV3Extension.Motor.Move("BC", 20, 23, "true");
					left();
				}
			}
		}
		// Blocks until a button press, then turns according to the pass the loop ended on.
		freeze();
		if (a == 3)
		{
			left();
		}
		else if (a == 4)
		{
			right();
		}
		else if (a == 5)
		{
			left();
		}
		else if (a == 6)
		{
			around();
			while (SmallBasicEV3Extension.Sensor.ReadPercent(3) > 14)
			{
				line();
			}
			SmallBasicEV3Extension.Motor.Stop("BC", "true");
			SmallBasicEV3Extension.Motor.Move("BC", 20, 665, "true");
			left();
		}
		Program.Delay(2000);
		// A second button wait follows the 2-second pause before the robot heads back.
		freeze();
		if (a == 3)
		{
			num = 5;
		}
		else if (a == 4)
		{
			num = 3;
		}
		else if (a == 5)
		{
			num = 2;
		}
		else if (a == 6)
		{
			num = 2;
		}
		gotoline();
		SmallBasicEV3Extension.Motor.Move("BC", 20, 55, "true");
		left();
		// If pass 6 or 4 read 5, the first leg crosses 2 lines, and p becomes 1 when pass 5 also
		// read 5, otherwise num2 is 4. Otherwise, if pass 3 read 5, the leg crosses 6 lines and p
		// becomes 1 when pass 1 or 2 read 5. Example: b[4] = 5 and b[5] = 5 give num1 2 and p 1.
		if (b[6] == 5 || b[4] == 5)
		{
			num1 = 2;
			if (b[5] == 5)
			{
				p = 1;
			}
			else
			{
				num2 = 4;
			}
		}
		else if (b[3] == 5)
		{
			num1 = 6;
			if (b[1] == 5 || b[2] == 5)
			{
				p = 1;
			}
		}
		SmallBasicEV3Extension.LCD.Clear();
		// Shows num1 and p for 5 seconds before moving.
		SmallBasicEV3Extension.LCD.Text(1, 20, 20, 2, num1);
		SmallBasicEV3Extension.LCD.Text(1, 20, 60, 2, p);
		Program.Delay(5000);
		SmallBasicEV3Extension.Motor.ResetCount("BC");
		while ((SmallBasicEV3Extension.Motor.GetCount("B") + SmallBasicEV3Extension.Motor.GetCount("c")) / 2 < 220)
		{
			line();
		}
		SmallBasicEV3Extension.Motor.Stop("BC", "true");
		SmallBasicEV3Extension.Motor.Move("BC", 15, 85, "true");
		close();
		SmallBasicEV3Extension.Motor.Move("BC", -20, 130, "true");
		around();
		while (SmallBasicEV3Extension.Sensor.ReadPercent(3) > 14)
		{
			line();
		}
		SmallBasicEV3Extension.Motor.Stop("BC", "true");
		SmallBasicEV3Extension.Motor.Move("BC", 40, 70, "true");
		right();
		// Inline copy of gotoline() that counts crossings from num1 instead of num.
		for (i = 1; i <= num1; i = i + 1)
		{
			sen1();
			sen2();
			while ((s1 > 10 || s2 > 10) && ((s1 < 60 || s2 > 10) && (s1 > 10 || s2 < 60)))
			{
				sen1();
				sen2();
				u = s1 - s2;
				SmallBasicEV3Extension.Motor.StartPower("C", v - u * k);
				SmallBasicEV3Extension.Motor.StartPower("B", v + u * k);
			}
			if (i != num1)
			{
				SmallBasicEV3Extension.Motor.Move("BC", 35, 25, "false");
				SmallBasicEV3Extension.Motor.ResetCount("BC");
				while ((SmallBasicEV3Extension.Motor.GetCount("B") + SmallBasicEV3Extension.Motor.GetCount("c")) / 2 < 100)
				{
					line();
				}
			}
			else
			{
				SmallBasicEV3Extension.Motor.Move("BC", 35, 40, "false");
			}
		}
		SmallBasicEV3Extension.Motor.Stop("BC", "false");
		// With p not 1, the robot turns one way, pushes 350 forward and back, and turns back. With
		// p = 1, it turns, pushes, turns 180 the other way, pushes again, and turns back to the
		// original heading.
		if (p != 1)
		{
			open();
			SmallBasicEV3Extension.Motor.Move("BC", -20, 150, "true");
			SmallBasicEV3Extension.Motor.MoveSync("BC", -20, 20, 90, "true");
			SmallBasicEV3Extension.Motor.Move("BC", 30, 350, "true");
			SmallBasicEV3Extension.Motor.Move("BC", -30, 350, "true");
			SmallBasicEV3Extension.Motor.MoveSync("BC", 20, -20, 90, "true");
		}
		else
		{
			open();
			SmallBasicEV3Extension.Motor.Move("BC", -20, 150, "true");
			SmallBasicEV3Extension.Motor.MoveSync("BC", 20, -20, 90, "true");
			SmallBasicEV3Extension.Motor.Move("BC", 30, 350, "true");
			SmallBasicEV3Extension.Motor.Move("BC", -30, 350, "true");
			SmallBasicEV3Extension.Motor.MoveSync("BC", -20, 20, 180, "true");
			SmallBasicEV3Extension.Motor.Move("BC", 30, 350, "true");
			SmallBasicEV3Extension.Motor.Move("BC", -30, 350, "true");
			SmallBasicEV3Extension.Motor.MoveSync("BC", 20, -20, 90, "true");
		}
		// Follows 250 degrees back and runs close() before the second leg.
		SmallBasicEV3Extension.Motor.ResetCount("BC");
		while ((SmallBasicEV3Extension.Motor.GetCount("B") + SmallBasicEV3Extension.Motor.GetCount("c")) / 2 < 250)
		{
			line();
		}
		SmallBasicEV3Extension.Motor.Stop("BC", "true");
		close();
		if (num2 == 0)
		{
			num = 1;
		}
		// Same crossing and drop-off sequence, counted by num2.
		for (i = 1; i <= num2; i = i + 1)
		{
			sen1();
			sen2();
			while ((s1 > 10 || s2 > 10) && ((s1 < 60 || s2 > 10) && (s1 > 10 || s2 < 60)))
			{
				sen1();
				sen2();
				u = s1 - s2;
				SmallBasicEV3Extension.Motor.StartPower("C", v - u * k);
				SmallBasicEV3Extension.Motor.StartPower("B", v + u * k);
			}
			if (i != num2)
			{
				SmallBasicEV3Extension.Motor.Move("BC", 35, 25, "false");
				SmallBasicEV3Extension.Motor.ResetCount("BC");
				while ((SmallBasicEV3Extension.Motor.GetCount("B") + SmallBasicEV3Extension.Motor.GetCount("c")) / 2 < 100)
				{
					line();
				}
			}
			else
			{
				SmallBasicEV3Extension.Motor.Move("BC", 35, 40, "false");
			}
		}
		SmallBasicEV3Extension.Motor.Stop("BC", "false");
		if (p != 1)
		{
			open();
			SmallBasicEV3Extension.Motor.Move("BC", -20, 150, "true");
			SmallBasicEV3Extension.Motor.MoveSync("BC", -20, 20, 90, "true");
			SmallBasicEV3Extension.Motor.Move("BC", 30, 350, "true");
			SmallBasicEV3Extension.Motor.Move("BC", -30, 350, "true");
			SmallBasicEV3Extension.Motor.MoveSync("BC", 20, -20, 90, "true");
		}
		else
		{
			open();
			SmallBasicEV3Extension.Motor.Move("BC", -20, 150, "true");
			SmallBasicEV3Extension.Motor.MoveSync("BC", 20, -20, 90, "true");
			SmallBasicEV3Extension.Motor.Move("BC", 30, 350, "true");
			SmallBasicEV3Extension.Motor.Move("BC", -30, 350, "true");
			SmallBasicEV3Extension.Motor.MoveSync("BC", -20, 20, 180, "true");
			SmallBasicEV3Extension.Motor.Move("BC", 30, 350, "true");
			SmallBasicEV3Extension.Motor.Move("BC", -30, 350, "true");
			SmallBasicEV3Extension.Motor.MoveSync("BC", 20, -20, 90, "true");
		}
		SmallBasicEV3Extension.Motor.ResetCount("BC");
		while ((SmallBasicEV3Extension.Motor.GetCount("B") + SmallBasicEV3Extension.Motor.GetCount("c")) / 2 < 250)
		{
			line();
		}
		SmallBasicEV3Extension.Motor.Stop("BC", "true");
		close();
		TextWindow.PauseIfVisible();
		Microsoft.SmallBasic.Library.Internal.SmallBasicApplication.EndProgram();
	}
	
	internal static void freeze()
	{
		// Flush clears earlier presses so that Wait blocks until a new button press.
		SmallBasicEV3Extension.Buttons.Flush();
		SmallBasicEV3Extension.Buttons.Wait();
	}
	
	internal static void left()
	{
		// Pivots 130 degrees before checking the sensor, keeps pivoting until port 3 reads black
		// or below, then pivots back 40 degrees.
		SmallBasicEV3Extension.Motor.MoveSync("BC", -30, 30, 130, "false");
		while (SmallBasicEV3Extension.Sensor.ReadPercent(3) > black)
		{
			SmallBasicEV3Extension.Motor.StartSync("BC", -30, 30);
		}
		SmallBasicEV3Extension.Motor.Stop("bc", "true");
		SmallBasicEV3Extension.Motor.MoveSync("BC", 20, -20, 40, "true");
	}
	
	internal static void right()
	{
		// Mirror of left(): it pivots the other way, watches port 2, and pivots back 40 degrees.
		SmallBasicEV3Extension.Motor.MoveSync("BC", 30, -30, 130, "false");
		while (SmallBasicEV3Extension.Sensor.ReadPercent(2) > black)
		{
			SmallBasicEV3Extension.Motor.StartSync("BC", 30, -30);
		}
		SmallBasicEV3Extension.Motor.Stop("bc", "true");
		SmallBasicEV3Extension.Motor.MoveSync("BC", -20, 20, 40, "true");
	}
	
	internal static void around()
	{
		// After a 310-degree pivot, it keeps pivoting until port 2 rises to 35 or more and then
		// falls to black or below, so it must pass a bright reading before stopping on a dark one.
		// It then applies a 30-degree correction.
		SmallBasicEV3Extension.Motor.MoveSync("BC", 40, -40, 310, "false");
		while (SmallBasicEV3Extension.Sensor.ReadPercent(2) < 35)
		{
			SmallBasicEV3Extension.Motor.StartSync("BC", 30, -30);
		}
		while (SmallBasicEV3Extension.Sensor.ReadPercent(2) > black)
		{
			SmallBasicEV3Extension.Motor.StartSync("BC", 30, -30);
		}
		SmallBasicEV3Extension.Motor.Stop("BC", "true");
		SmallBasicEV3Extension.Motor.MoveSync("BC", -20, 20, 30, "true");
	}
	
	internal static void open()
	{
		// Turns D 110 degrees, then leaves it running at power 8 so it keeps pushing in that
		// direction.
		SmallBasicEV3Extension.Motor.Move("D", 15, 110, "true");
		SmallBasicEV3Extension.Motor.StartPower("d", 8);
	}
	
	internal static void close()
	{
		SmallBasicEV3Extension.Motor.ResetCount("D");
		// Runs D at -15 and waits 300 ms so it has speed before the check. Without the delay, its
		// starting speed of 0 would end the loop at once.
		SmallBasicEV3Extension.Motor.StartPower("d", -15);
		Program.Delay(300);
		// Loops while D still turns faster than -5, showing its speed. Once D slows, all motors
		// stop and D is held at -8.
		while (SmallBasicEV3Extension.Motor.GetSpeed("D") < -5)
		{
			SmallBasicEV3Extension.LCD.Clear();
			SmallBasicEV3Extension.LCD.Text(2, 40, 40, 2, SmallBasicEV3Extension.Motor.GetSpeed("D"));
		}
		SmallBasicEV3Extension.Motor.Stop("BCDA", "false");
		SmallBasicEV3Extension.Motor.StartPower("d", -8);
	}
	
	internal static void tocolor()
	{
		SmallBasicEV3Extension.Motor.Move("BC", 30, 150, "true");
	}
	
	internal static void sen1()
	{
		// Rescales port 2 to the calibrated range. With min1 = 10 and max1 = 90, a reading of 50
		// gives 100 * 40 / 80 = 50. Readings outside the calibrated range fall below 0 or above
		// 100.
		s1 = 100 * (SmallBasicEV3Extension.Sensor.ReadPercent(2) - min1) / (max1 - min1);
	}
	
	internal static void sen2()
	{
		s2 = 100 * (SmallBasicEV3Extension.Sensor.ReadPercent(3) - min2) / (max2 - min2);
	}
	
	internal static void line()
	{
		// One non-blocking step of proportional following, so callers loop it under their own stop
		// condition. With s1 = 70 and s2 = 30, u = 40, so C gets 50 and B gets 66.
		sen1();
		sen2();
		u = s1 - s2;
		SmallBasicEV3Extension.Motor.StartPower("C", v - u * k);
		SmallBasicEV3Extension.Motor.StartPower("B", v + u * k);
	}
	
	internal static void gotoline()
	{
		for (i = 1; i <= num; i = i + 1)
		{
			sen1();
			sen2();
			// Follows the line until one of three cases holds: both sides read 10 or below, port 2
			// reads 60 or more with port 3 at 10 or below, or the reverse. Example: s1 = 5 and s2
			// = 70 ends the loop.
			while ((s1 > 10 || s2 > 10) && ((s1 < 60 || s2 > 10) && (s1 > 10 || s2 < 60)))
			{
				sen1();
				sen2();
				u = s1 - s2;
				SmallBasicEV3Extension.Motor.StartPower("C", v - u * k);
				SmallBasicEV3Extension.Motor.StartPower("B", v + u * k);
			}
			// Between crossings, the robot moves 25 degrees and follows 100 more so that the same
			// crossing is not counted twice. After the last crossing it moves 40 degrees only.
			if (i != num)
			{
				SmallBasicEV3Extension.Motor.Move("BC", 35, 25, "false");
				SmallBasicEV3Extension.Motor.ResetCount("BC");
				while ((SmallBasicEV3Extension.Motor.GetCount("B") + SmallBasicEV3Extension.Motor.GetCount("c")) / 2 < 100)
				{
					line();
				}
			}
			else
			{
				SmallBasicEV3Extension.Motor.Move("BC", 35, 40, "false");
			}
		}
		SmallBasicEV3Extension.Motor.Stop("BC", "false");
	}
}
