// Stand-in for the editor-made continue (24) and highscore (25) scenes.
using UnityEngine;

public static partial class Scenes
{
	private static void Continue()
	{
		MainCamera();
		UI();
		GameObject go = Obj("Continue");
		Audio(go, Clip("continue_music"));
		Options(go);
		ContinueScript script = go.AddComponent<ContinueScript>();
		script.gfx_continue = Tex("continue");
		script.gfx_countdown = Tex("countdown");
	}

	private static void HighscoreScene()
	{
		MainCamera();
		UI();
		GameObject go = Obj("Highscore");
		Audio(go, Clip("highscore_music"));
		Options(go);
		go.AddComponent<BadWordFilter>();
		go.AddComponent<Highscore>().showHighscore = true;
	}
}
