/*
 * Drives the main menu scene through Player runs and checks the drawn buttons, the logged links
 * and quit, and the prefs the menu writes. Each test seeds or reads p.Prefs around its runs, since
 * the save, the options and the boss flag all live there, and the constants are click positions on
 * the menu layout.
 */
using System.IO;
using Xunit;

// Main menu and its options (scene 0), driven through the player.
public class MenuTests
{
	private const string Start = "click 512 450", NewGame = "click 512 590", Continue = "click 512 500", Back = "click 496 688";
	private const string Options = "click 512 672", Sound = "click 384 150", Slider = "click 568 195", Tilt = "click 386 325";
	private const string Hp = "click 386 537", Tutorial = "click 644 338", Grain = "click 651 537", Ok = "click 512 688";

	[Fact]
	public void NewGameDeletesTheSaveAndLoadsLevelOne()
	{
		using (Player p = new Player())
		{
			File.WriteAllText(p.Prefs, "score\t500\nlife\t2\nlevel\t4\nbossKilled\t1\n");
			// With a save present, Start offers Continue. NewGame then deletes score and level but
			// keeps bossKilled, which outlives a new game.
			string screen = Player.LastScreen(p.Run("wait 0.5;" + Start + ";wait 0.1;show"));
			Assert.Contains("\"Continue\" style 25", screen);
			Assert.StartsWith("scene 1 level1", Player.LastScreen(p.Run("wait 0.5;" + Start + ";" + NewGame + ";wait 0.1;show")));
			string prefs = File.ReadAllText(p.Prefs);
			Assert.DoesNotContain("score", prefs);
			Assert.DoesNotContain("level", prefs);
			Assert.Contains("bossKilled\t1", prefs);
		}
	}

	[Fact]
	public void ContinueLoadsTheSavedLevel()
	{
		using (Player p = new Player())
		{
			// With no prefs written yet, Start says there is no save to continue.
			Assert.Contains("\"No saved game\"", Player.LastScreen(p.Run("wait 0.5;" + Start + ";wait 0.1;show")));
			File.WriteAllText(p.Prefs, "score\t500\nlife\t2\nlevel\t4\n");
			Assert.StartsWith("scene 4 level4", Player.LastScreen(p.Run("wait 0.5;" + Start + ";" + Continue + ";wait 0.1;show")));
		}
	}

	[Fact]
	public void LinksBackAndEscape()
	{
		using (Player p = new Player())
		{
			// The two bottom clicks open the two links. Back returns from the start panel to the
			// main buttons (style 21), and Escape on the menu quits, which is the last output
			// line.
			string output = p.Run("wait 0.5;click 218 672;click 806 672;" + Start + ";" + Back + ";wait 0.1;show;press Escape;show");
			Assert.Contains("OpenURL: https://www.facebook.com/SampleGameStudio", output);
			Assert.Contains("OpenURL: http://www.gamestudio.example/deutsch/games/", output);
			Assert.Contains("style 21", output.Substring(output.IndexOf("scene 0")));
			Assert.EndsWith("Quit\n", output);
		}
	}

	[Fact]
	public void OptionsSwitchAndTheTutorialChoiceOutlivesTheRun()
	{
		using (Player p = new Player())
		{
			// One click on each option turns sound off and drops the volume slider to 0, sets HP
			// to bars, turns the film grain off (the camera's NoiseEffect is off) and turns the
			// tutorial off, which is written to the prefs at once.
			string screen = Player.LastScreen(p.Run("wait 0.5;" + Options + ";" + Sound + ";" + Hp + ";" + Grain + ";" + Tutorial + ";wait 0.1;show"));
			Assert.Contains("\"Sound off\"", screen);
			Assert.Contains("Slider (448,171 241x48) \"0\"", screen);
			Assert.Contains("\"HP bars\"", screen);
			Assert.Contains("\"Tutorial off\"", screen);
			Assert.Contains("\"Film grain off\"", screen);
			Assert.Contains("MainCamera at (0.0, 0.0, -10.0) scale (1.0, 1.0, 1.0) off NoiseEffect", screen);
			Assert.Contains("showTutorial\t0", File.ReadAllText(p.Prefs));

			// Setting the slider to 0.5 shows sound on again, three Hp clicks leave "HP display
			// off", and a second Tutorial click writes showTutorial 1.
			screen = Player.LastScreen(p.Run("wait 0.5;" + Options + ";" + Slider + ";" + Hp + ";" + Hp + ";" + Hp + ";" + Tutorial + ";wait 0.1;show"));
			Assert.Contains("Slider (448,171 241x48) \"0.5\"", screen);
			Assert.Contains("\"Sound on\"", screen);
			Assert.Contains("\"HP display off\"", screen);
			Assert.Contains("\"Tutorial on\"", screen);
			Assert.DoesNotContain("off NoiseEffect", screen);
			Assert.Contains("showTutorial\t1", File.ReadAllText(p.Prefs));

			screen = Player.LastScreen(p.Run("wait 0.5;" + Options + ";" + Tilt + ";" + Ok + ";wait 0.1;show"));
			// Ok closes the options and returns to the main buttons (style 21).
			Assert.Contains("style 21", screen);
			Assert.Contains("showTutorial\t0", File.ReadAllText(p.Prefs));
		}
	}

	[Fact]
	public void CowsShowOnlyOnceTheBossIsBeaten()
	{
		using (Player p = new Player())
		{
			// A fresh run with no boss flag draws no cows, and it writes showTutorial 1 to the
			// prefs.
			Assert.DoesNotContain("tag Cow", Player.LastScreen(p.Run("wait 0.2;show")));
			Assert.Contains("showTutorial\t1", File.ReadAllText(p.Prefs));
			// With bossKilled set, three objects tagged Cow appear on the menu.
			File.WriteAllText(p.Prefs, "bossKilled\t1\n");
			string screen = Player.LastScreen(p.Run("wait 0.2;show"));
			Assert.Contains("object cow0 tag Cow", screen);
			Assert.Contains("object cow1 tag Cow", screen);
			Assert.Contains("object cow2 tag Cow", screen);
		}
	}
}
