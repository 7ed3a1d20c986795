// Stand-in for the continue and highscore scenes (placeholder until the highscore issue builds them).
using UnityEngine;

public static partial class Scenes
{
	private static void Continue() { MainCamera(); UI(); }
	private static void HighscoreScene() { MainCamera(); UI(); }
}
