// Starts Blitzkeep at "Landing" (or the scene named on the command line) and plays it from the
// commands typed in: tap X Y, tap NAME, drag X1 Y1 X2 Y2, hold X Y SECONDS, wait SECONDS, show, quit.
// --development runs it as a development build (Globals.IS_PRODUCTION_BUILD off: debug buttons).
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		string scene = "Landing";
		foreach (string arg in args)
		{
			if (arg == "--development")
			{
				Globals.IS_PRODUCTION_BUILD = false;
			}
			else
			{
				scene = arg;
			}
		}
		Host.Start(scene, "blitzkeep-save.json");
		Console.WriteLine(Host.Show());

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
			{
				continue;
			}
			string command = words[0];
			float[] numbers = new float[words.Length - 1];
			bool allNumbers = true;
			for (int i = 1; i < words.Length; i++)
			{
				allNumbers &= float.TryParse(words[i], NumberStyles.Float, CultureInfo.InvariantCulture, out numbers[i - 1]);
			}

			if (command == "quit")
			{
				break;
			}
			else if (command == "show")
			{
				Console.WriteLine(Host.Show());
			}
			else if (command == "wait" && words.Length == 2 && allNumbers)
			{
				Host.Wait(numbers[0]);
			}
			else if (command == "tap" && words.Length == 3 && allNumbers)
			{
				Host.Tap(numbers[0], numbers[1]);
			}
			else if (command == "tap" && words.Length >= 2)
			{
				if (!Host.Tap(line.Trim().Substring(4).Trim()))
				{
					Console.WriteLine("Nothing called that is on screen.");
				}
			}
			else if (command == "drag" && words.Length == 5 && allNumbers)
			{
				Host.Drag(numbers[0], numbers[1], numbers[2], numbers[3]);
			}
			else if (command == "hold" && words.Length == 4 && allNumbers)
			{
				Host.Hold(numbers[0], numbers[1], numbers[2]);
			}
			else
			{
				Console.WriteLine("Commands: tap X Y | tap NAME | drag X1 Y1 X2 Y2 | hold X Y SECONDS | wait SECONDS | show | quit");
			}
		}
	}
}
