// Stand-in for the Unity player: builds scene N from the scene table (Scenes.cs), runs it on the
// engine stand-in and reads commands, one a line, from standard input.
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
		int scene = 0;
		PlayerPrefs.FilePath = "PlayerPrefs.txt";
		Debug.LogPath = "Player.log";
		Resources.Folder = Path.Combine(AppContext.BaseDirectory, "Resources");
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			switch (args[i])
			{
				case "--scene": scene = int.Parse(args[i + 1]); break;
				case "--seed": UnityEngine.Random.InitState(int.Parse(args[i + 1])); break;
				case "--platform": Application.platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[i + 1], true); break;
				case "--prefs": PlayerPrefs.FilePath = args[i + 1]; break;
				case "--log": Debug.LogPath = args[i + 1]; break;
				case "--screen": Screen.width = int.Parse(args[i + 1]); Screen.height = int.Parse(args[++i + 1]); break;
				default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
			}
		}
		Scenes.Register();
		Engine.LoadLevel(scene);
		Engine.BuildPendingLevel();
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			try
			{
				if (!Run(line)) break;
			}
			catch (Exception ex) when (ex is FormatException || ex is IndexOutOfRangeException || ex is ArgumentException)
			{
				Console.WriteLine("bad command: " + line);
			}
		}
		PlayerPrefs.Save();
		Debug.Flush();
		return 0;
	}

	private static void Frames(float seconds)
	{
		// Time moves only in fixed frames here, while a Unity player's frame rate varies. Each
		// second of a wait is 60 Engine.Step calls, rounded, and every wait runs at least one
		// frame: for example, wait 0.01 gives 0.6, which rounds up to one step.
		int n = Math.Max(1, (int)Math.Round(seconds * 60));
		for (int i = 0; i < n && !Engine.QuitRequested; i++) Engine.Step();
	}

	private static void Step() { if (!Engine.QuitRequested) Engine.Step(); }

	// Pixels with the origin at the top left, as typed, to Unity's bottom-left origin.
	private static Vector2 At(string x, string y) { return new Vector2(float.Parse(x), Screen.height - float.Parse(y)); }

	private static KeyCode Key(string name) { return (KeyCode)Enum.Parse(typeof(KeyCode), name, true); }

	private static void Touch(TouchPhase phase, Vector2 at, Vector2 delta)
	{
		Input.SetTouches(new[] { new Touch { phase = phase, position = at, deltaPosition = delta } });
		Step();
	}

	private static bool Run(string line)
	{
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (w[0])
		{
			case "wait": Frames(float.Parse(w[1])); break;
			case "press": Input.SetKey(Key(w[1]), true); Step(); Input.SetKey(Key(w[1]), false); break;
			case "hold": Input.SetKey(Key(w[1]), true); Frames(float.Parse(w[2])); Input.SetKey(Key(w[1]), false); break;
			case "click":
			{
				Vector2 p = At(w[1], w[2]);
				Input.SetMouse(p, true); Step();
				Input.SetMouse(p, false); Step();
				break;
			}
			case "drag":
			{
				Vector2 a = At(w[1], w[2]), b = At(w[3], w[4]);
				Input.SetMouse(a, true); Step();
				Input.SetMouse(b, true); Step();
				Input.SetMouse(b, false); Step();
				break;
			}
			case "touch":
			{
				Vector2 p = At(w[1], w[2]);
				Touch(TouchPhase.Began, p, Vector2.zero);
				Touch(TouchPhase.Ended, p, Vector2.zero);
				Input.SetTouches(new Touch[0]);
				break;
			}
			case "swipe":
			{
				Vector2 a = At(w[1], w[2]), b = At(w[3], w[4]);
				Touch(TouchPhase.Began, a, Vector2.zero);
				Touch(TouchPhase.Moved, b, b - a);
				Touch(TouchPhase.Ended, b, Vector2.zero);
				Input.SetTouches(new Touch[0]);
				break;
			}
			case "tilt": Input.acceleration = new Vector3(float.Parse(w[1]), 0, 0); break;
			case "type":
				if (TouchScreenKeyboard.current == null) { Console.WriteLine("no keyboard open"); break; }
				TouchScreenKeyboard.current.text = line.Substring(Math.Min(5, line.Length));
				TouchScreenKeyboard.current.done = true;
				Step();
				break;
			case "show": Show(); break;
			case "quit": return false;
			default: Console.WriteLine("unknown command: " + w[0]); break;
		}
		return true;
	}

	private static void Show()
	{
		Console.WriteLine("scene " + Application.loadedLevel + " " + Engine.SceneTable[Application.loadedLevel].Key + " time " + Time.time.ToString("F2"));
		foreach (GUI.Call call in GUI.calls) Console.WriteLine("gui " + call);
		foreach (GameObject go in Engine.ActiveObjects())
		{
			Renderer r = go.GetComponent<Renderer>();
			string texture = r == null ? "" : (r.enabled ? "" : " hidden") + (r.sharedMaterial.mainTexture != null ? " texture " + r.sharedMaterial.mainTexture.name : "");
			foreach (Behaviour b in go.GetComponents<Behaviour>()) if (!b.enabled) texture += " off " + b.GetType().Name;
			Console.WriteLine("object " + go.name + " tag " + go.tag + " at " + go.transform.position + " scale " + go.transform.localScale + texture);
		}
		foreach (string gizmo in Gizmos.lines) Console.WriteLine("gizmo " + gizmo);
		Console.WriteLine("end");
	}
}
