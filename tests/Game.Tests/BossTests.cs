using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// The boss level 22 and the mid-boss of scene 11, driven through the player.
public class BossTests
{
	private const string Skip = "click 496 699;wait 4;";
	// Back to the menu through the in-game options, then continue the saved level.
	private const string LeaveAndContinue = "click 960 64;click 412 688;click 351 548;wait 0.5;click 512 450;click 512 500;wait 0.5;";

	private static string Repeat(string commands, int times) { return string.Concat(Enumerable.Repeat(commands, times)); }

	private static List<string> Screens(string output)
	{
		return Regex.Split(output, "(?m)^(?=scene )").Where(s => s.StartsWith("scene ")).ToList();
	}

	// Position x, y and scale x, y of a shown object, or null.
	private static float[] At(string screen, string name)
	{
		Match m = Regex.Match(screen, "object " + Regex.Escape(name) + @" tag \S+ at \((\S+), (\S+), \S+\) scale \((\S+), (\S+),");
		return m.Success ? Enumerable.Range(1, 4).Select(i => float.Parse(m.Groups[i].Value.TrimEnd(','), CultureInfo.InvariantCulture)).ToArray() : null;
	}

	private static int Score(string screen) { return int.Parse(Regex.Match(screen, "\"Score: (\\d+)\"").Groups[1].Value); }

	[Fact]
	public void BossLevelBeamRageCascadeEyesThenBossKilledAndHighscore()
	{
		using (Player p = new Player())
		{
			// A save with lives to spare, so the tank outlasts the fight from the middle.
			File.WriteAllText(p.Prefs, "life\t9\n");
			List<string> s = Screens(p.Run(Skip + "show;" + Repeat("hold Space 1;show;", 46) + "click 504 670;wait 0.1;show", "--scene 22"));
			List<float[]> boss = s.Take(46).Select(x => At(x, "boss_invader_01")).ToList();
			Assert.All(boss, b => Assert.InRange(b[0], -7.55f, 7.55f));
			Assert.Contains(boss, b => b[0] < -5f);
			Assert.Contains(boss, b => b[0] > 5f);
			Assert.Contains(s, x => x.Contains("object boss_shot(Clone) tag EnemyWeapon"));

			// Each hit takes 1/16 of the beam; the eyes stay until it is empty.
			List<float> beam = s.Take(46).Select(x => At(x, "boss_health_beam")[2]).ToList();
			Assert.Equal(8f, beam[0]);
			for (int i = 1; i < beam.Count; i++)
			{
				Assert.True(beam[i] <= beam[i - 1]);
				Assert.Equal(0f, beam[i] * 2 % 1, 3);
				if (beam[i] > 0) Assert.NotNull(At(s[i], "boss_eye_left"));
			}
			Assert.Contains(s, x => x.Contains("boss_health_beam tag Untagged at (-4.0, 7.2, 0.0) scale (0.0, 0.3, 1.0) hidden"));

			// Rage at a quarter: the sweep, then the fast rhythm.
			string log = p.Log;
			Assert.True(log.IndexOf("heavy shooting", log.IndexOf("RAGE MODE ON", StringComparison.Ordinal), StringComparison.Ordinal) > 0);

			// Shots go back to normal only while neither travel trigger counts passes.
			int[] counting = new int[2];
			foreach (Match m in Regex.Matches(log, @"(left|right)Counter: (\d)|Change to normal mode"))
				if (m.Groups[1].Success) counting[m.Groups[1].Value == "left" ? 0 : 1] = int.Parse(m.Groups[2].Value);
				else Assert.Equal(0, counting[0] + counting[1]);

			// The trigger's third pass speeds the boss up, the fourth opens the mouth for the cascade.
			Assert.Contains(Enumerable.Range(1, 45), i => Math.Abs(boss[i][0] - boss[i - 1][0]) > 4f);
			int cascade = s.FindIndex(x => x.Contains("object boss_cascade_shot(Clone)"));
			Assert.True(cascade > 0 && beam[cascade] > 0);
			float[] mouth = At(s[cascade], "boss_mouth"), shot = At(s[cascade], "boss_cascade_shot(Clone)");
			Assert.True(shot[1] < mouth[1]);

			// The eyes go once the beam is empty, the main eye last.
			int lastEyes = s.FindLastIndex(x => x.Contains("object boss_eye_left ") || x.Contains("object boss_eye_right ") || x.Contains("object boss_mouth "));
			Assert.NotNull(At(s[lastEyes + 1], "boss_eye_main"));

			string end = s[s.Count - 2];
			Assert.Contains("\"Boss\" style 31", end);
			Assert.Contains("\"10000\" style 32", end);
			Assert.Contains("bossKilled\t1", File.ReadAllText(p.Prefs));
			Assert.StartsWith("scene 25 highscore", s[s.Count - 1]);

			// Left in its cascade, the level continued from the menu: the new boss shoots.
			File.WriteAllText(p.Prefs, "life\t9\nlevel\t22\n");
			s = Screens(p.Run(Skip + "wait 14;show;" + LeaveAndContinue + Skip + "wait 3;show", "--scene 22"));
			Assert.Contains("object boss_cascade_shot(Clone)", s[0]);
			Assert.Contains("object boss_shot(Clone)", s[1]);
		}
	}

	[Fact]
	public void WaveAndCircularInvadersMoveTurnDescendAndDieWithScore()
	{
		using (Player p = new Player())
		{
			List<string> s = Screens(p.Run(Skip + "wait 0.25;show;wait 0.25;show;hold Space 2.5;show;" + Repeat("wait 1;show;", 14), "--scene 22"));
			float[] a = At(s[0], "wave_invader_0"), b = At(s[1], "wave_invader_0");
			Assert.InRange(Math.Abs(b[1] - a[1]), 0.2f, 0.3f);
			Assert.InRange(a[0] - b[0], 0.1f, 0.15f);

			// Shot through the shield, an invader dies with its score.
			Assert.Equal(0, Score(s[1]));
			Assert.Equal(6, Regex.Matches(s[1], "_invader_\\d tag Alien").Count);
			Assert.True(Regex.Matches(s[2], "_invader_\\d tag Alien").Count < 6);
			Assert.True(Score(s[2]) >= 75);

			// At each wall the row turns and drops one line spacing (0.6): at the left, then at the right.
			List<float[]> wave = s.Skip(3).Select(x => At(x, "wave_invader_0")).ToList();
			Assert.Contains(Enumerable.Range(1, wave.Count - 2), i => wave[i][0] < wave[i - 1][0] && wave[i + 1][0] > wave[i][0]);
			Assert.Contains(wave, w => Math.Abs(w[1] - (wave[0][1] - 0.6f)) < 0.05f);
			Assert.Equal(wave[0][1] - 1.2f, wave[wave.Count - 1][1], 1);
			List<float> circling = s.Skip(3).Select(x => At(x, "circular_invader_4")[1]).ToList();
			Assert.True(circling.Max() - circling.Min() > 1f);

			// A kill during a descent speeds it up past the line; the descent still ends there.
			string late = Screens(p.Run(Skip + "wait 8;hold A 1.48;hold Space 3;wait 8;show", "--scene 22"))[0];
			Assert.DoesNotContain("have won", late);
			Assert.InRange(At(late, "circular_invader_5")[1], -2.7f, 0f);
		}
	}

	private static readonly string[] Parts = { "bombs", "deathray", "heal", "shots", "slowbubble" };

	[Fact]
	public void MidBossWeaponsPartsAndScore()
	{
		using (Player p = new Player())
		{
			File.WriteAllText(p.Prefs, "life\t30\n");
			List<string> s = Screens(p.Run(Skip + Repeat("hold Space 1;show;", 60), "--scene 11 --seed 7"));
			Assert.All(Parts, n => Assert.NotNull(At(s[0], "boss_hitzone_" + n)));

			// One weapon at a time, each in its turn, and what it does.
			Assert.All(s, x => Assert.True(Regex.Matches(x, "object boss_weapon_").Count <= 1));
			Assert.All(Parts, n => Assert.Contains(s, x => x.Contains("object boss_weapon_" + n + " ")));
			foreach (string thing in new[] { "boss_bomb(Clone)", "bomb_blast(Clone)", "ufo_weapon_01", "boss_fire_and_forget_shot(Clone)", "boss_slowball(Clone)" })
				Assert.Contains(s, x => x.Contains("object " + thing));
			Assert.Contains(s, x => At(x, "bomb_blast(Clone)") is float[] f && f[1] < -7f);
			Assert.Contains(s, x => At(x, "boss_fire_and_forget_shot(Clone)") is float[] f && f[1] < 0f);
			Assert.Matches("boss_weapon_heal heals boss_limb_", p.Log);

			// Parts go one by one with their score, and the boss with the last one.
			for (int i = 1; i < s.Count; i++)
				Assert.True(Score(s[i]) - Score(s[0]) >= 200 * Parts.Count(n => At(s[i], "boss_hitzone_" + n) == null));
			Assert.Null(At(s[s.Count - 1], "boss_invader_mid"));
			Assert.DoesNotContain("boss_limb_", s[s.Count - 1]);

			// The bombs part dies in its own turn with bombs in the air; the boss still picks its next weapon.
			s = Screens(p.Run(Skip + Repeat("hold Space 0.25;show;", 140), "--scene 11 --seed 9"));
			int died = s.FindIndex(x => At(x, "boss_hitzone_bombs") == null);
			Assert.Contains("object boss_bomb(Clone)", s[died]);
			Assert.Contains(s.Skip(died), x => x.Contains("object boss_weapon_"));

			// Left in a volley, the level continued from the menu: its boss picks weapons again, and heals
			// more than once between 25 s and 28 s (a heal turn there; turns take 2 s), on the level's clock.
			int[] heals = new int[2];
			for (int k = 0; k < 2; k++)
			{
				File.WriteAllText(p.Prefs, "life\t30\nlevel\t11\n");
				int logged = p.Log.Length;
				s = Screens(p.Run(Skip + "wait 8.5;show;" + LeaveAndContinue + Skip + Repeat("hold Space 1;show;", 25 + 3 * k), "--scene 11 --seed 7"));
				heals[k] = Regex.Matches(p.Log.Substring(logged), " heals ").Count;
			}
			Assert.Contains("object boss_bomb(Clone)", s[0]);
			Assert.Contains("object boss_weapon_", s[1]);
			Assert.True(heals[1] - heals[0] > 1);

			// Blasts that land in the 2 s of invincibility after a hit take no life, so the last life ends the game.
			File.WriteAllText(p.Prefs, "life\t3\n");
			Assert.Contains("have won", Player.LastScreen(p.Run(Skip + Repeat("hold Space 1;", 40) + "show", "--scene 11")));
			Assert.DoesNotContain("lifes: -1", p.Log);
		}
	}

	[Fact]
	public void MidBossSlowBallLeavesABubbleThatSlowsTheTank()
	{
		using (Player p = new Player())
		{
			File.WriteAllText(p.Prefs, "life\t9\n");
			List<string> s = Screens(p.Run(Skip + Repeat("hold D 0.1;show;hold A 0.1;show;", 30), "--scene 11"));
			Assert.Contains(s, x => At(x, "boss_slowball(Clone)") != null);
			bool slowed = false, fast = false;
			for (int i = 1; i < s.Count; i++)
			{
				float dx = Math.Abs(At(s[i], "player")[0] - At(s[i - 1], "player")[0]);
				float[] bubble = At(s[i], "BombSphere(Clone)");
				if (bubble == null) fast |= dx > 0.5f;
				else slowed |= dx < 0.3f && Math.Abs(At(s[i], "player")[0] - bubble[0]) < bubble[2] / 2 && bubble[1] == At(s[i], "player")[1];
			}
			Assert.True(slowed && fast);
		}
	}
}
