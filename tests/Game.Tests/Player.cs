using System;
using System.Diagnostics;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the player (stubs/Player) as a player runs it: a scene, typed commands on standard input,
// the printed screen on standard output. Its saves and log stay in one folder per test.
public sealed class Player : IDisposable
{
	public readonly string Folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
	public string Prefs { get { return Path.Combine(Folder, "PlayerPrefs.txt"); } }
	public string Log { get { return File.Exists(Path.Combine(Folder, "Player.log")) ? File.ReadAllText(Path.Combine(Folder, "Player.log")) : ""; } }

	public Player() { Directory.CreateDirectory(Folder); }

	// The built dll of a project under stubs/, in the tests' own configuration.
	public static string Dll(string project = "Player")
	{
		string here = AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
		string config = Path.GetFileName(Path.GetDirectoryName(here));
		string root = here;
		while (!Directory.Exists(Path.Combine(root, "stubs"))) root = Path.GetDirectoryName(root);
		return Path.Combine(root, "stubs", project, "bin", config, "net10.0", project + ".dll");
	}

	public string Run(string commands, string options = "", string proxy = null)
	{
		ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + Dll() + "\" --seed 1 --prefs \"" + Prefs + "\" --log \""
			+ Path.Combine(Folder, "Player.log") + "\" " + options)
		{
			RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = Folder
		};
		start.Environment["http_proxy"] = proxy ?? "http://127.0.0.1:9";
		using (Process p = Process.Start(start))
		{
			var error = p.StandardError.ReadToEndAsync();
			p.StandardInput.Write(commands.Replace(";", "\n") + "\n");
			p.StandardInput.Close();
			string output = p.StandardOutput.ReadToEnd();
			p.WaitForExit();
			Assert.True(p.ExitCode == 0, "player failed: " + error.Result);
			return output;
		}
	}

	// The lines of the last "show" in an output.
	public static string LastScreen(string output)
	{
		int at = output.LastIndexOf("scene ", StringComparison.Ordinal);
		return at < 0 ? "" : output.Substring(at);
	}

	public void Dispose() { try { Directory.Delete(Folder, true); } catch (IOException) { } }
}
