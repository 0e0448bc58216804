using System;
using System.IO;
using UnityEngine;

// Starting the game through the host as a player would, with progress saved beforehand if asked.
public static class Play
{
	public static void From(string scene, Action savedProgress = null)
	{
		// Each run gets its own empty prefs file, so saves from earlier tests never carry over.
		string file = Path.GetTempFileName();
		File.WriteAllText(file, "{}");
		PlayerPrefs.UseFile(file);
		if (savedProgress != null)
		{
			// This runs after UseFile, so the progress goes into this run's file before the host
			// loads it.
			savedProgress();
		}
		// a fresh run of the game: the death screen counts its showings from nought
		typeof(GameGUI).GetField("timesShownDeath", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, 0);
		Host.Start(scene, file);
	}

	// Progress saved as a player's who finished the tutorial and beat the first levels.
	public static void BeatLevels(int count)
	{
		SaveSystem.SetTutorialWasFinished(true);
		for (int i = 0; i < count; i++)
		{
			SaveSystem.SetXPAtLevel(i, 10, false);
		}
	}

	public static string Text(string name)
	{
		return GameObject.Find(name).GetComponent<TextMesh>().text;
	}

	// What the game printed while the action ran.
	public static string Output(Action action)
	{
		// The console is put back in finally, even when the action throws.
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try
		{
			action();
		}
		finally
		{
			Console.SetOut(console);
		}
		return output.ToString();
	}
}
