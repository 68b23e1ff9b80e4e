using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game afresh through the example host, as a new run of the program would.</summary>
public abstract class Game
{
	readonly StringWriter output = new StringWriter();
	protected readonly string Started;

	protected Game()
	{
		MenuManager.playMusic = true;
		MenuManager.playSound = true;
		AdMobManager.created = false;
		PlayerPrefs.DeleteAll();
		Console.SetOut(output);
		Host.Start();
		Started = output.ToString();
	}

	/// <summary>Runs the commands and returns what they printed.</summary>
	protected string Run(params string[] commands)
	{
		output.GetStringBuilder().Clear();
		foreach (string command in commands)
			Host.Execute(command);
		return output.ToString();
	}

	/// <summary>Takes the key to the exit and waits for the score and stars.</summary>
	protected string Win()
	{
		return Run("touch Cat item_Key", "touch Cat Watchtower_Entrance_winGame", "wait 5");
	}

	protected static T Find<T>(string name) where T : Component
	{
		return GameObject.Find(name).GetComponent<T>();
	}

	protected static bool Shown(string name)
	{
		return GameObject.Find(name) != null;
	}
}
