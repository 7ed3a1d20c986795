// Stand-in for the boss level 22 (placeholder until the boss issue builds it).
using UnityEngine;

public static partial class Scenes
{
	private static void BossLevel() { MainCamera(); UI(); }
}
