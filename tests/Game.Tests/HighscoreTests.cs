/*
 * Drives the game through Player runs with scripted command strings and checks the printed
 * screens, the log and the prefs file for game over, the continue countdown, highscore entry and
 * the live rank. Each test writes the prefs file first as tab-separated key and value lines, so
 * the scene starts from a known score, life count and level. Tests that need the stored list start
 * a Server and pass its Proxy to every run, and one test runs without it to check how failures are
 * handled. Output is cut into screens either by splitting on "scene " or with Player.LastScreen.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Xunit;

// Game over, continue (scene 24), highscore (scene 25) and the rank, with the highscore server
// stand-in on a loopback port as the player's proxy.
public sealed class Server : IDisposable
{
	/// <summary>
	/// Base address of the local server; it goes to Run as the third argument so the player's web
	/// requests reach it.
	/// </summary>
	public readonly string Proxy;
	private readonly Process process;

	public Server()
	{
		// Binding port 0 makes the OS pick an unused loopback port, and the listener is stopped
		// right away so the server process can bind that same port.
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		int port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		// The server takes the port as its only argument, and the DLL path is quoted so a path
		// with spaces stays one argument.
		process = Process.Start(new ProcessStartInfo("dotnet", "\"" + Player.Dll("HighscoreServer") + "\" " + port) { RedirectStandardOutput = true });
		// Reading the redirected output asynchronously keeps the pipe drained, so the server is
		// not held up by a full buffer.
		process.BeginOutputReadLine();
		Proxy = "http://127.0.0.1:" + port;
		// Polls until a connection succeeds, so no test talks to the server before it listens; the
		// filter retries only while i < 100, so after 100 tries 100 ms apart, about 10 s, the next
		// failure is thrown out of the constructor.
		for (int i = 0; ; i++)
		{
			try { using (new TcpClient("127.0.0.1", port)) return; }
			catch (SocketException) when (i < 100) { System.Threading.Thread.Sleep(100); }
		}
	}

	/// <summary>
	/// Waiting for the exit after Kill makes sure the process is gone before the Process object is
	/// released.
	/// </summary>
	public void Dispose() { process.Kill(); process.WaitForExit(); process.Dispose(); }
}

public class HighscoreTests
{
	/// <summary>
	/// Click positions of the buttons the scripts press; they must match where the scenes draw
	/// those buttons.
	/// </summary>
	private const string Skip = "click 496 699", Link = "click 512 384", Cancel = "click 961 63", Accept = "click 639 501", Decline = "click 383 501";
	private const string NameBox = "touch 500 300", Save = "click 664 482", No = "click 360 482", Home = "click 512 716";

	[Fact]
	public void GameOverShowsTheDialogThenTheAdvertThenLoadsContinue()
	{
		using (Player p = new Player())
		{
			File.WriteAllText(p.Prefs, "score\t0\nlife\t1\nlevel\t1\n");
			// Splitting on "scene " leaves the text before the first show in screens[0], so
			// screens[1] is the game-over dialog, screens[2] the advert after the second Skip, and
			// screens[3] the continue scene after Cancel.
			string[] screens = p.Run("wait 0.5;" + Skip + ";wait 30;show;" + Skip + ";show;" + Link + ";" + Cancel + ";wait 0.1;show", "--scene 1 --platform Android").Split("scene ");
			Assert.Contains("Lifes: 0", p.Log);
			Assert.Contains("\"The invaders have won. Earth is lost.\"", screens[1]);
			Assert.Matches("Texture \\(0,0 1024x768\\) texture black\n.* texture advert_[01]\n", screens[2]);
			// The advert is picked at random, so the test reads which one was shown and expects
			// that advert's store link; the seed-2 run below must then show the other one.
			bool first = screens[2].Contains("texture advert_0");
			Assert.EndsWith("OpenURL: " + (first ? "market://details?id=example.game.one" : "market://details?id=example.game.two") + "\n", screens[2]);
			Assert.StartsWith("24 continue", screens[3]);
			// Game over keeps the level in the prefs, so continue can restart it.
			Assert.Contains("level\t1", File.ReadAllText(p.Prefs));

			// On a phone the advert opens its store link only; seed 2 shows the other advert.
			File.WriteAllText(p.Prefs, "score\t0\nlife\t1\nlevel\t1\n");
			string other = p.Run("wait 0.5;" + Skip + ";wait 30;" + Skip + ";show;" + Link, "--scene 1 --platform Android --seed 2");
			Assert.Contains("texture advert_" + (first ? 1 : 0) + "\n", other);
			Assert.EndsWith("OpenURL: " + (first ? "market://details?id=example.game.two" : "market://details?id=example.game.one") + "\n", other);
		}
	}

	[Fact]
	public void ContinueCountsDownThenAcceptsOrGoesToTheHighscore()
	{
		using (Player p = new Player())
		{
			File.WriteAllText(p.Prefs, "score\t900\nlife\t0\nlevel\t3\nsurvivalBonus\t40\n");
			// Scene 24 loads directly from the seeded prefs of 900 points at level 3 with no lives
			// left.
			string output = p.Run("wait 0.1;show;wait 1;show;" + Accept + ";wait 0.1;show", "--scene 24");
			Assert.Contains("\"coords 0.9,0 0.1x1\" texture countdown", output);
			// Cutting the output before the last "scene " makes LastScreen return the second show,
			// taken after one second and before Accept; the strip cell moves from 0.9 to 0.8, one
			// tenth per second.
			Assert.Contains("\"coords 0.8,0 0.1x1\" texture countdown", Player.LastScreen(output.Substring(0, output.LastIndexOf("scene "))));
			Assert.StartsWith("scene 3 level3", Player.LastScreen(output));
			string prefs = File.ReadAllText(p.Prefs);
			// Accepting gives three lives and clears the survival bonus of 40 but keeps the score
			// of 900.
			Assert.Contains("life\t3", prefs);
			Assert.Contains("survivalBonus\t0", prefs);
			Assert.Contains("score\t900", prefs);
			Assert.StartsWith("scene 25 highscore", Player.LastScreen(p.Run("wait 0.5;" + Decline + ";wait 0.1;show", "--scene 24")));
			// The countdown lasts ten seconds: at 9.8 s the continue scene is still up, and at
			// 10.2 s it has gone to the highscore scene, the same as Decline.
			Assert.StartsWith("scene 24 continue", Player.LastScreen(p.Run("wait 9.8;show", "--scene 24")));
			Assert.StartsWith("scene 25 highscore", Player.LastScreen(p.Run("wait 10.2;show", "--scene 24")));
		}
	}

	// The level's spawn timers run on the time since the start; a level continued late still
	// starts after its briefing and is not frozen by a UFO weapon out during the briefing.
	[Fact]
	public void ALevelContinuedLateStillStarts()
	{
		using (Player p = new Player())
		{
			File.WriteAllText(p.Prefs, "score\t900\nlife\t0\nlevel\t11\n");
			// Accept comes only after 8 s, so level 11 loads late; it must still leave its
			// briefing and reach play, shown by the options button (style 20).
			string screen = Player.LastScreen(p.Run("wait 8;" + Accept + ";wait 1;" + Skip + ";wait 6;show", "--scene 24"));
			Assert.StartsWith("scene 11 level11", screen);
			Assert.Contains("style 20 texture options", screen);
		}
	}

	[Fact]
	public void NameIsCleanedCheckedSavedAndTheListComesBackBestFirst()
	{
		using (Server server = new Server())
		using (Player p = new Player())
		{
			File.WriteAllText(p.Prefs, "score\t500\nlife\t0\nlevel\t2\n");
			// The typed name loses its space and the "!", then is cut to 16 characters: "Ab c!1
			// and_a_long_tail_x" becomes "Abc1and_a_long_t".
			string screen = Player.LastScreen(p.Run("wait 0.2;" + NameBox + ";type Ab c!1 and_a_long_tail_x;" + Save + ";wait 0.1;show", "--scene 25", server.Proxy));
			Assert.Contains("Box (280,133 301x30) \"Abc1and_a_long_t\"", screen);
			File.WriteAllText(p.Prefs, "score\t2000\nlife\t0\nlevel\t4\n");
			// "my Idiot" is refused, and "!?" cleans down to nothing and is refused too, with the
			// box asking for a name again; "Second" is then saved and the list comes back with
			// 2000 above 500.
			string output = p.Run("wait 0.2;" + NameBox + ";type my Idiot;" + Save + ";show;" + NameBox + ";type !?;" + Save + ";show;"
				+ NameBox + ";type Second;" + Save + ";wait 0.1;show;" + Home + ";wait 0.1;show", "--scene 25", server.Proxy);
			string[] screens = output.Split("scene ");
			Assert.All(new[] { screens[1], screens[2] }, s => Assert.Contains("\"This name can't be used\"", s));
			Assert.Contains("\"Enter your name\"", screens[2]);
			Assert.Matches("\"1\".*\n.*\"Second\".*\n.*\"2000\".*\n.*\"2\".*\n.*\"Abc1and_a_long_t\".*\n.*\"500\"", screens[3]);
			Assert.StartsWith("0 mainmenu", screens[4]);
			// Home after saving clears the saved level, so the game cannot be continued.
			Assert.DoesNotContain("level", File.ReadAllText(p.Prefs));
			File.WriteAllText(p.Prefs, "score\t300\nlife\t0\nlevel\t2\n");
			// Choosing No also goes to the menu and removes the score from the prefs.
			Assert.StartsWith("scene 0 mainmenu", Player.LastScreen(p.Run("wait 0.2;" + No + ";wait 0.1;show", "--scene 25", server.Proxy)));
			Assert.DoesNotContain("score", File.ReadAllText(p.Prefs));
		}
	}

	/// <summary>
	/// Stores one highscore through the server by seeding the prefs with the score and typing the
	/// name into the highscore scene; later runs in the same test read it back from the server.
	/// </summary>
	private static void Enter(Player p, Server server, int score, string name)
	{
		File.WriteAllText(p.Prefs, "score\t" + score + "\nlife\t0\nlevel\t1\n");
		p.Run("wait 0.2;" + NameBox + ";type " + name + ";" + Save + ";wait 0.1", "--scene 25", server.Proxy);
	}

	[Fact]
	public void RankUnderTheScoreRisesAsTheScorePassesStoredScores()
	{
		using (Server server = new Server())
		using (Player p = new Player())
		{
			Enter(p, server, 100, "Third");
			Enter(p, server, 200, "Second");
			Enter(p, server, 400, "First");
			File.Delete(p.Prefs);
			// Deleting the prefs starts level 1 at score 0, and twelve one-second bursts of fire
			// push the score past the stored 100, 200 and 400.
			string output = p.Run("wait 0.5;" + Skip + ";wait 5;show" + string.Concat(Enumerable.Repeat(";hold Space 1;show", 12)), "--scene 1", server.Proxy);
			// The rank label is drawn in the box directly under the score box.
			Assert.Matches("\"Score: \\d+\"\ngui Box \\(410,42 205x51\\) \"Rank: ", output);
			string ranks = string.Concat(Regex.Matches(output, "Rank: (\\d+)").Select(m => m.Groups[1].Value));
			// The rank digits of all screens are joined and runs of the same digit collapsed, so
			// "3332211" becomes "321": the rank only falls, one place at a time, and never goes
			// back up.
			Assert.Equal("321", Regex.Replace(ranks, "(.)\\1+", "$1"));

			// A score carried into the next level has its rank from the first frame.
			File.WriteAllText(p.Prefs, "score\t300\nlife\t3\nlevel\t2\n");
			// With 300 carried in, only the stored 400 is higher, so rank 2 is already shown half
			// a second in.
			Assert.Contains("\"Rank: 2\"", Player.LastScreen(p.Run("wait 0.5;show", "--scene 2", server.Proxy)));
		}
	}

	[Fact]
	public void WithoutTheServerTheHighscoreSceneAndTheLevelRunAndLogTheFailure()
	{
		using (Player p = new Player())
		{
			File.WriteAllText(p.Prefs, "score\t500\nlife\t0\nlevel\t2\n");
			// No Server is started here, so saving fails: the scene still shows the list but
			// without "Solo", the request is logged, and the score stays in the prefs.
			string screen = Player.LastScreen(p.Run("wait 0.2;" + NameBox + ";type Solo;" + Save + ";wait 0.5;show", "--scene 25"));
			Assert.Contains("\"Highscore\"", screen);
			Assert.DoesNotContain("Solo", screen);
			Assert.Contains("WWW http://www.highscores.example/dev/space_invaders/sethighscore.php?data=", p.Log);
			Assert.Contains("score\t500", File.ReadAllText(p.Prefs));
			File.Delete(p.Prefs);
			// Without the server the level still runs and scores, but no rank label is drawn and
			// the failed rank request is logged.
			screen = Player.LastScreen(p.Run("wait 0.5;" + Skip + ";wait 5;hold Space 8;show", "--scene 1"));
			Assert.Matches("\"Score: [1-9]", screen);
			Assert.DoesNotContain("Rank", screen);
			Assert.Contains("WWW http://www.highscores.example/dev/space_invaders/pullRequest.php?lvl=1&s=0&sp=0: ", p.Log);
		}
	}
}
