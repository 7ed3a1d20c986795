/*
 * Plays levels through Player runs and reads object positions, GUI lines and prefs from the
 * printed screens to check timed gameplay, from the briefing through to pause and the screen
 * helpers. Screens cuts a run into one string per show, and At reads an object's position from one
 * screen, so most checks compare exact coordinates after scripted waits and held keys. The
 * expected numbers therefore follow from the scene layouts and movement speeds, and changing
 * either means working them out again. Prefs, when given, are written before the run to seed
 * lives, score, level or the boss flag.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// The levels 1-21, driven through the player: briefing, tank, block invaders, their shots,
// bunkers, the UFO and its weapons, the kamikaze, the score screen, pause and the screen helpers.
public class LevelTests
{
	/// <summary>
	/// Play waits 4.1 s, past the four one-second countdown steps, so the tank takes input;
	/// HpButton cycles the HP display in the options.
	/// </summary>
	private const string Skip = "click 496 699", Play = "wait 4.1", Options = "click 960 64", Ok = "click 631 688", HpButton = "click 386 537";

	// The screens of a run, one per "show".
	private static string[] Screens(Player p, string commands, string options, string prefs = null)
	{
		// Prefs are written only when given, so a call without them reuses what the previous run
		// left in the file.
		if (prefs != null) File.WriteAllText(p.Prefs, prefs);
		string output = p.Run(commands, options);
		// Text before the first scene line is dropped, and splitting on the end marker makes index
		// 0 the first show.
		return output.Substring(output.IndexOf("scene ")).Split("\nend\n");
	}

	// An object's x and y on a screen, or null when it is not there.
	private static float[] At(string screen, string name)
	{
		// The name is escaped so names like "shot(Clone)0" match literally; only the first match
		// is read, and the invariant culture keeps the decimal point the same on any locale.
		Match m = Regex.Match(screen, "object " + Regex.Escape(name) + @" tag \S+ at \((-?[\d.]+), (-?[\d.]+)");
		if (!m.Success) return null;
		return new[] { float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture), float.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture) };
	}

	[Fact]
	public void BriefingTypesStepsSkipsCountsDownAndMovesTheCamera()
	{
		using (Player p = new Player())
		{
			// The briefing types itself: at 0.5 s only part of the first line shows, and at 2 s
			// the whole line. The right click and the leftward drag each step forward, the left
			// click steps back, and Skip starts the countdown.
			string[] s = Screens(p, "wait 0.5;show;wait 1.5;show;click 876 556;wait 2;show;drag 800 300 300 300;wait 2;show;click 133 556;wait 2;show;"
				+ Skip + ";wait 0.1;show;wait 1;show;wait 1;show;wait 1;show;wait 1;show", "--scene 1");
			Assert.Matches("\"Invad[^\"]*\" style 19", s[0]);
			Assert.DoesNotContain("soldier.", s[0]);
			Assert.Contains("\"Invaders over the city! Get into your tank, soldier.\" style 19", s[1]);
			Assert.DoesNotContain("style 16", s[1]);
			Assert.Contains("Main Camera tag MainCamera at (0.0, 30.0, -10.0)", s[1]);
			Assert.Contains("\"Their shields are weak against steady fire. Aim well.\"", s[2]);
			Assert.Contains("style 16", s[2]);
			Assert.Contains("\"Move with A and D, fire with Space. Good luck.\"", s[3]);
			Assert.Contains("\"Their shields are weak", s[4]);
			// The countdown shows one cell of the texture strip per second, 0.3, 0.2, 0.1 and then
			// 0, and is gone by the fifth screen, when the options button appears.
			string[] digits = { "0.3", "0.2", "0.1", "0" };
			for (int i = 0; i < 4; i++) Assert.Contains("\"coords " + digits[i] + ",0 0.1x1\" texture countdown", s[5 + i]);
			// Skip moves the camera down from the briefing at y 30 to the play field at y 0.
			Assert.Contains("Main Camera tag MainCamera at (0.0, 0.0, -10.0)", s[5]);
			Assert.DoesNotContain("countdown", s[9]);
			Assert.Contains("style 20 texture options", s[9]);
			// With bossKilled set, the first briefing line changes.
			Assert.Contains("\"They are back, and they brought their cows. Hold the line!\"", Screens(p, "wait 3;show", "--scene 1", "bossKilled\t1\n")[0]);
		}
	}

	[Fact]
	public void TankMovesWithinTheBoundariesAndFiresWithCooldown()
	{
		using (Player p = new Player())
		{
			// The tank starts at x 0 and D held 1 s brings it to 6, so it moves 6 units a second;
			// 2 s more would reach 18 but it stops at 10, and A held 4 s stops it at -10.
			string[] s = Screens(p, Play + ";hold D 1;show;hold D 2;show;hold A 4;show;press Space;show;press Space;wait 0.3;show;hold Space 1;show", "--scene 3");
			Assert.Equal(new[] { 6f, -6.3f }, At(s[0], "player"));
			Assert.Equal(10f, At(s[1], "player")[0]);
			Assert.Equal(-10f, At(s[2], "player")[0]);
			// A second press right after the first fires no second shot, but an energy_ball object
			// is there 0.3 s later; holding Space for 1 s fires three shots.
			Assert.NotNull(At(s[3], "shot(Clone)0"));
			Assert.Null(At(s[3], "energy_ball"));
			Assert.Null(At(s[4], "shot(Clone)1"));
			Assert.NotNull(At(s[4], "energy_ball"));
			Assert.Equal(3, Regex.Matches(s[5], @"object shot\(Clone\)[123] ").Count);
		}
	}

	[Fact]
	public void TankOnAndroidMovesAndFiresByTouchAndByTiltOnceTiltIsOn()
	{
		using (Player p = new Player())
		{
			// On Android each touch on the right steps the tank 0.1, so three touches reach 0.3,
			// and a touch on the left steps it back to 0.2. A touch in the middle fires from the
			// tank's x, and tilt does not move the tank yet.
			string[] s = Screens(p, Play + ";touch 800 700;touch 800 700;touch 800 700;show;touch 200 700;touch 512 400;wait 0.1;tilt 0.5;wait 0.5;show", "--scene 3 --platform Android");
			Assert.Equal(0.3f, At(s[0], "player")[0]);
			Assert.Equal(0.2f, At(s[1], "player")[0]);
			Assert.Equal(0.2f, At(s[1], "shot(Clone)0")[0]);
			// This run goes through the menu and the options to switch tilt on. A tilt of 0.5 then
			// moves the tank 6 units in 1 s, and -0.5 moves it back 3 units in 0.5 s.
			s = Screens(p, "wait 0.5;touch 512 450;touch 512 590;wait 0.1;" + Skip.Replace("click", "touch") + ";" + Play + ";touch 960 64;touch 386 325;touch 631 688;tilt 0.5;wait 1;show;tilt -0.5;wait 0.5;show",
				"--scene 0 --platform Android");
			Assert.Equal(6f, At(s[0], "player")[0]);
			Assert.Equal(3f, At(s[1], "player")[0]);
		}
	}

	[Fact]
	public void InvadersMarchTurnDescendSpeedUpAndWinAtTheBottom()
	{
		using (Player p = new Player())
		{
			// invader_0_1 moves 1.5 right in the first second, then turns at the edge and drops
			// 0.5 to y 5; in the last second it moves 1.7 left, faster than the first 1.5.
			string[] s = Screens(p, "wait 4.5;show;wait 1;show;hold Space 6.5;show;wait 1;show", "--scene 3");
			Assert.Equal(new[] { -0.9f, 5.5f }, At(s[0], "invader_0_1"));
			Assert.Equal(new[] { 0.6f, 5.5f }, At(s[1], "invader_0_1"));
			Assert.Equal(new[] { -0.7f, 5f }, At(s[2], "invader_0_1"));
			Assert.Equal(new[] { -2.4f, 5f }, At(s[3], "invader_0_1"));
			// Level 21 with 30 lives: after a short burst of fire the invaders reach the bottom
			// between the two shows, which ends the game at a score of 900.
			s = Screens(p, "wait 4.1;hold Space 3;wait 19.9;show;wait 3;show", "--scene 21", "life\t30\nscore\t300\n");
			Assert.DoesNotContain("The invaders have won", s[0]);
			Assert.True(At(s[1], "invader_4_0")[1] < -5.4f);
			Assert.Contains("\"The invaders have won. Earth is lost.\"", s[1]);
			// Game over saves the level and the score reached, and takes the options button away.
			Assert.DoesNotContain("style 20", s[1]);
			Assert.Contains("\"Score: 900\"", s[1]);
			Assert.Contains("score\t900", File.ReadAllText(p.Prefs));
			Assert.Contains("level\t21", File.ReadAllText(p.Prefs));
		}
	}

	[Fact]
	public void HitsGrowKillScoreBreakShieldsAndShowHp()
	{
		using (Player p = new Player())
		{
			string[] s = Screens(p, Play + ";" + Options + ";" + HpButton + ";" + Ok + ";show;" + Options + ";" + HpButton + ";" + Ok
				+ ";hold Space 1.8;show;hold Space 0.5;show;hold Space 4.25;show;hold Space 0.5;show", "--scene 3");
			// With one HpButton click each invader gets bars: five wide ones at y 123 and five
			// small ones at y 169. The second click shows the "1" labels instead.
			Assert.Equal(5, Regex.Matches(s[0], @"gui Texture \(\d+,123 10x5\) texture hp_bar").Count);
			Assert.Equal(5, Regex.Matches(s[0], @"gui Texture \(\d+,169 5x5\) texture hp_bar").Count);
			// Steady fire gives 50 points after the first burst, and invader_0_0, hit but alive,
			// is scaled up.
			Assert.Contains("\"Score: 50\"", s[1]);
			Assert.Matches(@"object invader_0_0 tag Alien at [^\n]* scale \(1\.[1-9]", s[1]);
			Assert.Equal(5, Regex.Matches(s[1], "gui Label [^\n]* \"1\"").Count);
			Assert.Contains("\"Score: 100\"", s[2]);
			Assert.Null(At(s[2], "invader_1_0"));
			Assert.Contains("\"Score: 175\"", s[3]);
			// The shield count falls from two to one, and the broken shield leaves a
			// shield_explosion.
			Assert.Equal(2, Regex.Matches(s[3], "object shield ").Count);
			Assert.Contains("\"Score: 200\"", s[4]);
			Assert.Single(Regex.Matches(s[4], "object shield "));
			Assert.NotNull(At(s[4], "shield_explosion(Clone)"));
		}
	}

	[Fact]
	public void InvaderShotCostsALifeAndTheLastEndsTheGame()
	{
		using (Player p = new Player())
		{
			// Holding D for 0.48 s puts the tank at about 0.48 × 6 = 2.9, right where an invader
			// shot lands 5.4 s later. Life icon 2 grows and then explodes, and 0.9 s after the hit
			// the tank is back at x 0 with its turret.
			string hit = Play + ";hold D 0.48;wait 5.4;show;wait 0.6;show;wait 0.3;show";
			string[] s = Screens(p, hit, "--scene 2");
			Assert.Equal(new[] { 2.9f, -6.3f }, At(s[0], "explosion(Clone)"));
			Assert.Contains("life_icon_2 tag Untagged at (-10.0, 8.5, 0.0) scale (1.5", s[0]);
			Assert.Null(At(s[0], "turret"));
			Assert.NotNull(At(s[1], "life_icon_explosion(Clone)"));
			Assert.Null(At(s[1], "life_icon_2"));
			Assert.Equal(new[] { 0f, -6.3f }, At(s[2], "player"));
			Assert.NotNull(At(s[2], "turret"));
			// The same script with only one life ends the game and keeps level 2 in the prefs.
			s = Screens(p, hit, "--scene 2", "life\t1\nscore\t300\n");
			Assert.Contains("\"The invaders have won. Earth is lost.\"", s[2]);
			Assert.Null(At(s[2], "player"));
			Assert.Contains("level\t2", File.ReadAllText(p.Prefs));
		}
	}

	[Fact]
	public void BunkersGoOnTouchAndShotsOnTheGroundLeaveTileParticlesThatClearUp()
	{
		using (Player p = new Player())
		{
			// Driving left into the bunker row removes bunker_0_1 on contact, and the shot fired
			// there is gone at once. Later bunker_0_0 is gone too, and a tile particle at (2.9,
			// -7) clears within half a second.
			string[] s = Screens(p, Play + ";hold A 1;press Space;wait 0.5;show;wait 5.1;show;wait 0.5;show", "--scene 2");
			Assert.Null(At(s[0], "bunker_0_1"));
			Assert.NotNull(At(s[0], "bunker_0_4"));
			Assert.Null(At(s[0], "shot(Clone)0"));
			Assert.Null(At(s[1], "bunker_0_0"));
			Assert.Equal(new[] { 2.9f, -7f }, At(s[1], "tile_particle(Clone)"));
			Assert.Null(At(s[2], "tile_particle(Clone)"));
		}
	}

	[Fact]
	public void UfoFliesAcrossWithTheWeaponOfItsLevel()
	{
		using (Player p = new Player())
		{
			// The UFO enters at x -17.3 and reaches -9.3 four seconds later, 2 units a second.
			// Level 1's weapon is a bomb with a marker, and its explosion lands below y -5.
			string[] s = Screens(p, Skip + ";" + Play + ";wait 1;show;wait 4;show;wait 1.5;show", "--scene 1");
			Assert.Equal(new[] { -17.3f, 7f }, At(s[0], "ufo(Clone)"));
			Assert.NotNull(At(s[0], "bomb_2"));
			Assert.Null(At(s[0], "cow_0"));
			Assert.Equal(-9.3f, At(s[1], "ufo(Clone)")[0]);
			Assert.NotNull(At(s[1], "bomb_marker(Clone)"));
			Assert.Null(At(s[2], "bomb_0"));
			Assert.True(At(s[2], "bomb_explosion(Clone)")[1] < -5f);
			// After the boss is beaten, level 1's UFO carries cows instead of bombs.
			s = Screens(p, Skip + ";" + Play + ";wait 1;show", "--scene 1", "bossKilled\t1\n");
			Assert.NotNull(At(s[0], "cow_2"));
			Assert.Null(At(s[0], "bomb_0"));

			// In level 2, ufo_weapon_01 is there at 1 s, gone 2 s later with no flash, and back
			// after 1.1 s more.
			s = Screens(p, Play + ";wait 1;show;wait 2;show;wait 1.1;show", "--scene 2");
			Assert.NotNull(At(s[0], "ufo_weapon_01"));
			Assert.Null(At(s[1], "ufo_weapon_01"));
			Assert.Null(At(s[1], "flash"));
			Assert.NotNull(At(s[2], "ufo_weapon_01"));

			// In level 3, with the HP display set to numbers, no "3" label shows at first; ten
			// seconds later there is one, next to a healthRay object.
			s = Screens(p, Play + ";" + Options + ";" + HpButton + ";" + HpButton + ";" + Ok + ";show;wait 10;show", "--scene 3");
			Assert.DoesNotContain("\"3\"", s[0]);
			Assert.Contains("\"3\"", s[1]);
			Assert.NotNull(At(s[1], "healthRay"));

			// The tank held left 0.8 s sits at -4.8 and the BombSphere lands at -4.9 by it,
			// leaving a tank ghost. The next second of A moves the tank only 1.5 units, to -6.3,
			// instead of 6, and a second after that the ghost is gone.
			s = Screens(p, Play + ";hold A 0.8;wait 7;show;hold A 1;show;hold A 1;show", "--scene 4");
			Assert.Equal(new[] { -4.9f, -7f }, At(s[0], "BombSphere(Clone)"));
			Assert.NotNull(At(s[0], "tank_ghost_01"));
			Assert.Equal(-6.3f, At(s[1], "player")[0]);
			Assert.Null(At(s[2], "tank_ghost_01"));
			// Level 4 is won by shooting the UFO while its electro bomb falls; level 5's electro bomb still waits for its drop.
			string sweep = string.Concat(Enumerable.Repeat("hold A 0.5;hold Space 1;hold D 0.5;hold Space 1;hold D 0.5;hold Space 1;hold A 0.5;hold Space 1;", 10));
			s = Screens(p, Play + ";" + sweep + "wait 6.8;hold D 0.33;hold Space 1;hold A 0.9;wait 2.6;hold Space 0.5;wait 8.1;click 504 670;wait 0.5;" + Skip + ";wait 5.6;show",
				"--scene 4", "life\t30\n");
			Assert.StartsWith("scene 5", s[0]);
			Assert.Equal(new[] { -13.3f, 5.8f }, At(s[0], "electro_bomb"));
		}
	}

	[Fact]
	public void KamikazeFollowsTheTankIsShotDownOrDropsOnIt()
	{
		using (Player p = new Player())
		{
			// Held left 1.5 s, the tank is at -9. The kamikaze enters at -16.3 and is at -9.3 two
			// seconds later, and shots bring it down at (-9, 4.7). A later one hovers over the
			// tank at x -9 and drops onto it within half a second, costing life 2.
			string[] s = Screens(p, Play + ";hold A 1.5;wait 5;show;wait 2;hold Space 1.5;show;wait 1;show;wait 15.4;show;wait 0.5;show", "--scene 5");
			Assert.Equal(new[] { -16.3f, 7f }, At(s[0], "kamikaze_invader(Clone)"));
			Assert.Equal(new[] { -9.3f, 7f }, At(s[1], "kamikaze_invader(Clone)"));
			Assert.Null(At(s[2], "kamikaze_invader(Clone)"));
			Assert.Equal(new[] { -9f, 4.7f }, At(s[2], "bomb_explosion(Clone)"));
			float[] again = At(s[3], "kamikaze_invader(Clone)");
			Assert.True(again[0] == -9f && again[1] < 7f);
			Assert.Null(At(s[4], "kamikaze_invader(Clone)"));
			Assert.Contains("life_icon_2 tag Untagged at (-10.0, 8.5, 0.0) scale (1.5", s[4]);
			// Dodged, it explodes on its fall time, down at the tank's height.
			s = Screens(p, Play + ";hold A 1.5;wait 7;hold Space 1.5;wait 15.4;hold D 1;wait 0.8;show", "--scene 5");
			Assert.InRange(At(s[0], "bomb_explosion(Clone)")[1], -7f, -6f);
		}
	}

	[Fact]
	public void WonLevelShowsFireworksAndTheScoreScreenAndOkSavesAndLoadsTheNext()
	{
		using (Player p = new Player())
		{
			// Score screen rows, matched in order: invaders 625, UFO 200, an 18% hit rate,
			// survival bonus 30, hit bonus 180, so 625 + 200 + 30 + 180 = 1035 is both the
			// subtotal and the total.
			string[] s = Screens(p, Skip + ";" + Play + ";hold A 1.6;wait 2;hold Space 3;hold D 1.6;hold Space 20;show;click 504 670;wait 0.1;show",
				"--scene 1", "survivalBonus\t5\n");
			Assert.NotNull(At(s[0], "firework(Clone)"));
			Assert.Matches("\"Invaders\" style 31[^$]*\"625\" style 32[^$]*\"UFO\" style 31[^$]*\"200\" style 32[^$]*\"18%\"[^$]*\"Survival bonus\"[^$]*\"30\""
				+ "[^$]*\"Hit bonus\"[^$]*\"180\"[^$]*\"1035\"[^$]*\"Total\" style 31[^$]*\"1035\"", s[0]);
			Assert.StartsWith("scene 2 level2", s[1]);
			string prefs = File.ReadAllText(p.Prefs);
			// Ok saves the total, three lives, the next level and a survival bonus of 10, up from
			// the seeded 5.
			foreach (string saved in new[] { "score\t1035", "life\t3", "level\t2", "survivalBonus\t10" }) Assert.Contains(saved, prefs);
			// A life lost just before the win: the tank comes back but does not fire on the score screen, so the rows add up.
			s = Screens(p, "wait 1;click 512 451;click 512 500;wait 0.5;" + Skip + ";wait 5;hold Space 40;show", "--scene 0",
				"showTutorial\t1\nscore\t905\nlife\t3\nlevel\t2\nsurvivalBonus\t5\n");
			// Takes the style-32 numbers in screen order; the first four rows must add up to the
			// fifth, and the sixth must be the carried 905 plus that sum.
			int[] rows = Regex.Matches(s[0], "\"(\\d+)\" style 32").Select(m => int.Parse(m.Groups[1].Value)).ToArray();
			Assert.Equal(rows[4], rows[0] + rows[1] + rows[2] + rows[3]);
			Assert.Equal(905 + rows[4], rows[5]);
		}
	}

	[Fact]
	public void PauseByOptionsOrEscapeStaysOrLeaves()
	{
		using (Player p = new Player())
		{
			// The UFO is up, so its weapon stops the time while the game is paused.
			string[] s = Screens(p, "wait 6.1;" + Options + ";show;wait 0.5;show;" + Ok + ";wait 0.5;show;press Escape;wait 0.5;show;click 673 548;wait 0.5;show;"
				+ Options + ";press Escape;wait 0.5;show;" + Options + ";click 412 688;click 673 548;wait 0.5;show;"
				+ Options + ";click 412 688;show;click 351 548;wait 0.1;show", "--scene 2");
			// The options screen (style 14) freezes the UFO for 0.5 s. After Ok, Escape opens the
			// leave dialog and the UFO moves only from -14.3 to -14.2. Staying with click 673 548
			// lets it move a full unit in 0.5 s.
			Assert.Contains("style 14", s[0]);
			Assert.Equal(At(s[0], "ufo(Clone)"), At(s[1], "ufo(Clone)"));
			Assert.Equal(-14.3f, At(s[2], "ufo(Clone)")[0]);
			Assert.DoesNotContain("style 14", s[2]);
			Assert.Contains("\"Do you really want to leave this battle?\"", s[3]);
			Assert.Equal(-14.2f, At(s[3], "ufo(Clone)")[0]);
			Assert.DoesNotContain("really", s[4]);
			Assert.Equal(-13.2f, At(s[4], "ufo(Clone)")[0]);
			// Escape closes the options, brings the button back and lets the time run again; staying after "back to menu" closes them too.
			Assert.Contains("style 20 texture options", s[5]);
			Assert.Equal(-12.1f, At(s[5], "ufo(Clone)")[0]);
			Assert.DoesNotContain("style 14", s[5]);
			Assert.DoesNotContain("style 14", s[6]);
			Assert.NotEqual(At(s[4], "ufo(Clone)"), At(s[6], "ufo(Clone)"));
			Assert.Contains("\"Do you really want to leave this battle?\"", s[7]);
			// click 412 688 asks to leave, and 351 548 confirms and loads the main menu.
			Assert.StartsWith("scene 0 mainmenu", s[8]);
		}
	}

	[Fact]
	public void ScreenHelpersScaleTheUiDrawCornersAnimateAndDrawGizmos()
	{
		using (Player p = new Player())
		{
			// At 0.55 s the briefing screen shows frame screen_0, and 0.13 s later screen_1. Each
			// of the four corners draws one quarter of the tellycorners texture at a corner of the
			// 1024x768 screen.
			string[] s = Screens(p, "wait 0.55;show;wait 0.13;show;wait 4;show", "--scene 2");
			Assert.Contains("gui Box (410,15 205x51) \"Score: 0\"", s[0]);
			foreach (string corner in new[] { "(0,563 205x205) \"coords 0,0 0.5x0.5\"", "(819,563 205x205) \"coords 0.5,0 0.5x0.5\"",
				"(0,0 205x205) \"coords 0,0.5 0.5x0.5\"", "(819,0 205x205) \"coords 0.5,0.5 0.5x0.5\"" })
				Assert.Contains("gui Texture " + corner + " texture tellycorners", s[0]);
			Assert.Contains("briefing_screen tag Untagged at (0.0, 32.0, 0.0) scale (8.0, 4.0, 1.0) texture screen_0", s[0]);
			Assert.Contains("texture screen_1", s[1]);
			// The gizmos include lines across x -10 to 10 at y 7.5 and -7.5, and two sides of a
			// box starting at (-3.2, 5.5).
			foreach (string line in new[] { "(-10.0, 7.5, 0.0) -> (10.0, 7.5, 0.0)", "(-10.0, -7.5, 0.0) -> (10.0, -7.5, 0.0)",
				"(-3.2, 5.5, 0.0) -> (3.2, 5.5, 0.0)", "(-3.2, 5.5, 0.0) -> (-3.2, 4.3, 0.0)" })
				Assert.Contains("gizmo line " + line, s[0]);
			Assert.Contains("gui Button (896,0 128x128) \"\" style 20 texture options", s[2]);
		}
	}
}
