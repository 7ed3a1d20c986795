// Stand-in for the level scenes 1-21 (placeholder until the level issue builds them).
using UnityEngine;

public static partial class Scenes
{
	private static void Level(int index) { MainCamera(); UI(); }
}
