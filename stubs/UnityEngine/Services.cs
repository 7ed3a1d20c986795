// Stand-in for the Unity engine's services: Time, Application, Screen, Input (fed by the player's
// commands), PlayerPrefs (one plain file), Resources (src/Resources/*.txt), Debug (a log file),
// WWW (a real HTTP GET), SystemInfo, TouchScreenKeyboard and Gizmos.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;

namespace UnityEngine
{
	public static class Time
	{
		internal static bool inFixedStep;
		internal static float frameTime, frameDelta;
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static float fixedTime { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
		public static float time { get { return inFixedStep ? fixedTime : frameTime; } }
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDelta; } }

		internal static void BeginFrame()
		{
			// Every frame lasts a fixed 1/60 second scaled by timeScale, so a run does not depend
			// on the machine's speed; in Unity, deltaTime follows the real time between frames.
			frameDelta = timeScale / 60f;
			frameTime += frameDelta;
			timeSinceLevelLoad += frameDelta;
		}
	}

	public enum RuntimePlatform { WindowsPlayer, Android, IPhonePlayer }

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.WindowsPlayer;
		public static int loadedLevel { get { return Engine.LoadedLevel; } }
		public static void LoadLevel(int index) { Engine.LoadLevel(index); }
		public static void LoadLevel(string name) { Engine.LoadLevel(name); }
		public static void Quit() { Engine.Output.WriteLine("Quit"); Engine.QuitRequested = true; }
		/// <summary>
		/// Only writes the address to the player's output, unlike Unity, which opens it in the
		/// system's browser.
		/// </summary>
		public static void OpenURL(string url) { Engine.Output.WriteLine("OpenURL: " + url); }
	}

	public static class Screen
	{
		public static int width = 1024;
		public static int height = 768;
	}

	public enum KeyCode { None, Return, Escape, Space, A, D, E }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public TouchPhase phase { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
	}

	// Fed by the player before each frame; "down" and "up" are the changes against the last frame.
	public static class Input
	{
		private static HashSet<KeyCode> held = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();
		private static bool mouseHeld, mouseBefore;
		private static Vector2 pressedAt;
		private static Touch[] current = new Touch[0];
		private static Vector2 touchBegan;

		public static Vector3 mousePosition { get; private set; }
		public static Vector3 acceleration { get; set; }
		public static Touch[] touches { get { return current; } }
		public static int touchCount { get { return current.Length; } }
		public static Touch GetTouch(int index) { return current[index]; }

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKey(string name) { return GetKey((KeyCode)Enum.Parse(typeof(KeyCode), name, true)); }
		public static bool GetKeyDown(KeyCode key) { return held.Contains(key) && !before.Contains(key); }
		/// <summary>
		/// Any button other than 0 always reads as not pressed here, unlike Unity, which tracks the
		/// right and middle buttons too.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseHeld && !mouseBefore; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !mouseHeld && mouseBefore; }

		public static void SetKey(KeyCode key, bool down) { if (down) held.Add(key); else held.Remove(key); }
		// Position in screen pixels with the origin at the bottom left, as Unity gives it.
		public static void SetMouse(Vector2 position, bool down)
		{
			mousePosition = position;
			if (down && !mouseHeld) pressedAt = position;
			mouseHeld = down;
		}
		public static void SetTouches(Touch[] touches)
		{
			current = touches;
			if (touches.Length > 0 && touches[0].phase == TouchPhase.Began) touchBegan = touches[0].position;
		}

		// The pointer's press and release positions (bottom-left origin) in a frame where a click
		// or a tap ends.
		internal static bool Released(out Vector2 down, out Vector2 up)
		{
			if (GetMouseButtonUp(0)) { down = pressedAt; up = mousePosition; return true; }
			if (current.Length > 0 && current[0].phase == TouchPhase.Ended) { down = touchBegan; up = current[0].position; return true; }
			down = up = Vector2.zero;
			return false;
		}
		internal static Vector2 pointer { get { return current.Length > 0 ? current[0].position : (Vector2)mousePosition; } }

		internal static void EndFrame()
		{
			before = new HashSet<KeyCode>(held);
			mouseBefore = mouseHeld;
		}
	}

	public static class PlayerPrefs
	{
		// Set by the player from its setting; the file keeps the values across runs.
		public static string FilePath = "PlayerPrefs.txt";
		private static Dictionary<string, string> values;
		private static string loadedFrom;

		private static Dictionary<string, string> Values()
		{
			if (values == null || loadedFrom != FilePath)
			{
				values = new Dictionary<string, string>();
				loadedFrom = FilePath;
				if (File.Exists(FilePath))
				{
					foreach (string line in File.ReadAllLines(FilePath))
					{
						int tab = line.IndexOf('\t');
						if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
					}
				}
			}
			return values;
		}

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			string v;
			int i;
			return Values().TryGetValue(key, out v) && int.TryParse(v, out i) ? i : defaultValue;
		}
		public static void SetInt(string key, int value) { Values()[key] = value.ToString(); }
		public static string GetString(string key)
		{
			string v;
			return Values().TryGetValue(key, out v) ? v : string.Empty;
		}
		/// <summary>
		/// Newlines become spaces because each value must fit on one tab-separated line of the
		/// file; Unity stores the string as given.
		/// </summary>
		public static void SetString(string key, string value) { Values()[key] = value.Replace("\n", " "); }
		public static void DeleteKey(string key) { Values().Remove(key); }
		public static void Save()
		{
			List<string> lines = new List<string>();
			foreach (var pair in Values()) lines.Add(pair.Key + "\t" + pair.Value);
			File.WriteAllLines(FilePath, lines);
		}
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public static class Resources
	{
		// Set by the player: the folder of the game's text assets (src/Resources).
		public static string Folder = "Resources";
		public static Object Load(string name)
		{
			string path = Path.Combine(Folder, name + ".txt");
			if (!File.Exists(path)) return null;
			return new TextAsset { m_Name = name, text = File.ReadAllText(path) };
		}
	}

	public static class Debug
	{
		// Set by the player from its setting; null writes nothing.
		public static string LogPath = "Player.log";
		// The player stands in for a release build.
		public static bool isDebugBuild { get { return false; } }
		private static StreamWriter writer;
		private static string openPath;

		private static void Write(string kind, object message)
		{
			if (LogPath == null) return;
			if (writer == null || openPath != LogPath)
			{
				if (writer != null) writer.Dispose();
				writer = new StreamWriter(LogPath, true);
				openPath = LogPath;
			}
			writer.WriteLine(kind + message);
		}
		public static void Flush() { if (writer != null) writer.Flush(); }
		public static void Log(object message) { Write(string.Empty, message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogWarning(object message, Object context) { Write("Warning: ", message + " " + context); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogException(Exception exception) { Write("Exception: ", exception); }
		public static void LogException(Exception exception, Object context) { Write("Exception: ", context + " " + exception); }
	}

	// A real HTTP GET through HttpClient, which follows the standard http_proxy setting; it is
	// done before the coroutine that yields it resumes.
	public class WWW
	{
		private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
		public string text { get; private set; }
		public string error { get; private set; }

		public WWW(string url)
		{
			text = string.Empty;
			try
			{
				HttpResponseMessage response = client.GetAsync(url).GetAwaiter().GetResult();
				text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
				if (!response.IsSuccessStatusCode) error = ((int)response.StatusCode) + " " + response.ReasonPhrase;
			}
			catch (Exception ex)
			{
				error = ex.Message;
				Debug.LogError("WWW " + url + ": " + error);
			}
		}
	}

	public class UnityException : Exception { }

	public static class SystemInfo
	{
		/// <summary>
		/// Gives the machine's name here, unlike Unity, which returns an identifier derived from
		/// the device's hardware.
		/// </summary>
		public static string deviceUniqueIdentifier { get { return Environment.MachineName; } }
	}

	public class TouchScreenKeyboard
	{
		// The keyboard opened last; the player's "type" command fills it.
		public static TouchScreenKeyboard current;
		public static bool hideInput;
		public string text;
		public bool done;

		public static TouchScreenKeyboard Open(string text)
		{
			current = new TouchScreenKeyboard { text = text };
			return current;
		}
	}

	public static class Gizmos
	{
		public static readonly List<string> lines = new List<string>();
		public static Color color = Color.white;
		/// <summary>
		/// Records a text line instead of drawing, unlike Unity, which draws the shape in the Scene
		/// view.
		/// </summary>
		public static void DrawLine(Vector3 from, Vector3 to) { lines.Add("line " + from + " -> " + to); }
		public static void DrawWireSphere(Vector3 center, float radius) { lines.Add("sphere " + center + " r " + radius); }
	}

	public static class AudioListener
	{
		public static float volume = 1f;
	}
}
