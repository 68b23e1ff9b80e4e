// Stand-in for the Unity engine's runtime services: time, input, level loading, saved settings.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime => 0.02f;
	}

	/// <summary>A key or button is down (or up again) in the frame after the host pressed it.</summary>
	public static class Input
	{
		public static bool GetKeyDown(string name)
		{
			return Engine.down.Contains(name);
		}

		public static bool GetButtonUp(string buttonName)
		{
			return Engine.down.Contains(buttonName);
		}
	}

	public static class Application
	{
		public static int loadedLevel { get; internal set; }

		public static void LoadLevel(int index)
		{
			Engine.pendingLevel = index;
		}

		public static void Quit()
		{
			Console.WriteLine("quit");
			Engine.quit = true;
		}
	}

	/// <summary>Kept in memory for the run.</summary>
	public static class PlayerPrefs
	{
		public static SortedDictionary<string, int> saved = new SortedDictionary<string, int>();

		public static int GetInt(string key, int defaultValue = 0)
		{
			return saved.TryGetValue(key, out int value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			saved[key] = value;
		}

		public static void DeleteAll()
		{
			saved.Clear();
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		internal Type type;

		public RequireComponent(Type requiredComponent)
		{
			type = requiredComponent;
		}
	}
}
