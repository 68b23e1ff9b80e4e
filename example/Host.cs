/*
 * Drives the game from standard input. Start resets the engine, gives it Scenes.Build and loads
 * scene 0, and Main then reads one command per line until quit or the end of input. Execute splits
 * each line on spaces. Some commands act on the engine and are followed by a frame: a button call
 * by reflection, a key press, a contact between two active objects, or a clip played through
 * AnimationPackage. Others only print state: a generator's map, an object's members or the saved
 * prefs. Frames advances the engine, and gives a freshly loaded level one extra frame so its
 * scripts wake before the next command.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The start: plays the engine's part. It builds scene 0, runs the frames, and takes the player's
/// clicks, keys and contacts as typed commands, one a line.
/// </summary>
public static class Host
{
	public static void Main()
	{
		Start();
		string line;
		// The loop stops when a command or script sets Engine.quit, or when ReadLine returns null
		// at the end of input.
		while (!Engine.quit && (line = Console.ReadLine()) != null)
		{
			try
			{
				Execute(line);
			}
			catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
			{
				// A missing word raises IndexOutOfRangeException, and a bad number raises
				// FormatException; either one prints this usage line instead of ending the
				// program.
				Console.WriteLine("usage: click M | key K | wait S | touch/untouch/bump/unbump A B | map W H | play NAME CLIP SPEED | show [NAME] | prefs | quit");
			}
		}
	}

	public static void Start()
	{
		Engine.Reset();
		Engine.build = Scenes.Build;
		Engine.Load(0);
		// The first frame is what sends Awake, OnEnable and Start to the menu's components, so the
		// first command finds them ready.
		Frames(1);
	}

	public static void Execute(string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return;
		// rest is every word after the command joined with single spaces, so "show  Main   Camera"
		// looks up "Main Camera".
		string rest = string.Join(" ", words.Skip(1));
		switch (words[0])
		{
			case "click":
				Click(words[1]);
				Frames(1);
				break;
			case "key":
				Engine.Press(words[1]);
				Frames(1);
				break;
			case "wait":
				// The wait in seconds becomes a whole number of frames, rounded to the nearest
				// one. With a 0.1 s frame, "wait 0.26" runs 3 frames. A wait shorter than half a
				// frame runs none.
				Frames((int)Math.Round(double.Parse(words[1], CultureInfo.InvariantCulture) / Time.deltaTime));
				break;
			case "touch":
			case "untouch":
			case "bump":
			case "unbump":
				GameObject a = GameObject.Find(words[1]);
				GameObject b = GameObject.Find(words[2]);
				if (a == null || b == null)
					Console.WriteLine("no active object " + (a == null ? words[1] : words[2]));
				else
					Engine.Contact(a, b, words[0].EndsWith("touch"), !words[0].StartsWith("un"));
				Frames(1);
				break;
			case "map":
				Map(int.Parse(words[1]), int.Parse(words[2]));
				break;
			case "play":
				// Every word between the name and the last word forms the clip name. For "play Cat
				// Run Fast 2", name is Cat, clip is "Run Fast" and speed is 2. The object name
				// itself cannot contain a space.
				Play(words[1], string.Join(" ", words.Skip(2).SkipLast(1)), float.Parse(words[^1], CultureInfo.InvariantCulture));
				Frames(1);
				break;
			case "show":
				if (rest == "")
					Console.WriteLine("level " + Application.loadedLevel + ": " + string.Join(", ", Engine.scene.Where(go => go.activeInHierarchy).Select(go => go.name)));
				else
					Show(rest);
				break;
			case "prefs":
				Console.WriteLine(string.Join(", ", PlayerPrefs.saved.Select(p => p.Key + "=" + p.Value)));
				break;
			case "quit":
				Engine.quit = true;
				break;
			default:
				Console.WriteLine("unknown command " + words[0]);
				break;
		}
	}

	/// <summary>Runs frames, and one more when the last one loaded a level, so that it starts.</summary>
	static void Frames(int count)
	{
		bool loaded = false;
		// Only the last frame run counts for loaded. A count of 0 runs no frame, so a level
		// pending from earlier gets no extra frame here.
		for (int i = 0; i < count && !Engine.quit; i++)
			loaded = Engine.Frame();
		if (loaded && !Engine.quit)
			Engine.Frame();
	}

	/// <summary>A UI button: the first active script that has the public method METHOD.</summary>
	static void Click(string method)
	{
		// Scripts are scanned in scene order, and then in component order within each object. The
		// first enabled one with a public parameterless method of that name wins.
		foreach (MonoBehaviour script in Engine.scene.Where(go => go.activeInHierarchy).SelectMany(go => go.GetComponents<Component>()).OfType<MonoBehaviour>())
		{
			MethodInfo button = script.GetType().GetMethod(method, Type.EmptyTypes);
			// A disabled script that has the method is skipped, and the search goes on to later
			// scripts.
			if (script.enabled && button != null)
			{
				try
				{
					button.Invoke(script, null);
				}
				catch (TargetInvocationException e)
				{
					// An exception thrown inside the button is printed with its inner message. The
					// return below still stops the search, so no second script is tried.
					Console.WriteLine("error: " + method + ": " + e.InnerException.Message);
				}
				return;
			}
		}
		Console.WriteLine("no active button calls " + method);
	}

	static void Map(int width, int height)
	{
		GameObject generator = GameObject.Find("LevelGenerator");
		if (generator == null)
		{
			Console.WriteLine("no level generator in this scene");
			return;
		}
		bool[,] map = generator.GetComponent<LevelGenerator>().GetLevelMap(width, height);
		for (int y = 0; y < height; y++)
			Console.WriteLine(string.Concat(Enumerable.Range(0, width).Select(x => map[x, y] ? '#' : '.')));
	}

	static void Play(string name, string clip, float speed)
	{
		GameObject target = GameObject.Find(name);
		new AnimationPackage { animationTarget = target, animationName = clip, normalizedAnimationSpeed = speed }.Play();
		// A missing object makes target null, and the ?. turns that into the "nothing plays"
		// branch.
		Animation animation = target?.GetComponent<Animation>();
		if (animation != null && animation.IsPlaying(clip))
			Console.WriteLine(name + " plays " + clip + " at speed " + Format(animation[clip].speed));
		else
			Console.WriteLine("nothing plays");
	}

	/// <summary>The object's active flag, position, and the public members its components' classes declare.</summary>
	static void Show(string name)
	{
		// GameObject.Find sees only live, active objects, so the fallback searches the whole scene
		// list by name. That lets show report inactive objects as well.
		GameObject go = GameObject.Find(name) ?? Engine.scene.FirstOrDefault(o => o.name == name);
		if (go == null)
		{
			Console.WriteLine("no object " + name);
			return;
		}
		Console.WriteLine(name + ": active " + go.activeInHierarchy + ", position " + go.transform.position);
		// Transform is skipped because its position is already printed on the line above.
		foreach (Component c in go.GetComponents<Component>().Where(c => !(c is Transform)))
		{
			Type type = c.GetType();
			BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
			var members = type.GetFields(flags).Select(f => f.Name + " " + Format(f.GetValue(c)))
				.Concat(type.GetProperties(flags).Where(p => p.GetIndexParameters().Length == 0).Select(p => p.Name + " " + Format(p.GetValue(c))));
			if (c is Behaviour behaviour)
				members = members.Prepend("enabled " + behaviour.enabled);
			Console.WriteLine("  " + type.Name + ": " + string.Join(", ", members));
		}
	}

	static string Format(object value)
	{
		if (value == null)
			return "null";
		if (value is UnityEngine.Object named)
			return named.name;
		// The string test matters because a string is IEnumerable and would otherwise print as a
		// bracketed list of characters.
		if (value is IEnumerable list && !(value is string))
			return "[" + string.Join(", ", list.Cast<object>().Select(Format)) + "]";
		// Numbers are formatted with the invariant culture, so a float prints as 0.5 whatever the
		// machine's locale is.
		return value is IFormattable number ? number.ToString(null, CultureInfo.InvariantCulture) : value.ToString();
	}
}
