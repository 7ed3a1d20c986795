// Stand-in for the editor-made scenes: the scene table in build order, and each scene built in
// code from the game's own components with blank placeholder art.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	public static void Register()
	{
		Add("mainmenu", MainMenu);
		for (int i = 1; i <= 21; i++)
		{
			int index = i;
			Add("level" + i, () => Level(index));
		}
		Add("level22", BossLevel);
		Add("scene23", null);
		Add("continue", Continue);
		Add("highscore", HighscoreScene);
	}

	private static void Add(string name, System.Action build)
	{
		Engine.SceneTable.Add(new KeyValuePair<string, System.Action>(name, build));
	}

	// Blank placeholder art.
	public static Texture2D Tex(string name) { return new Texture2D(1, 1) { name = name }; }
	public static AudioClip Clip(string name) { return new AudioClip { name = name }; }

	public static GameObject Obj(string name, string tag = "Untagged", Transform parent = null)
	{
		GameObject go = new GameObject(name);
		go.tag = tag;
		if (parent != null) go.transform.parent = parent;
		return go;
	}

	public static GameObject Obj(string name, string tag, Vector3 position, Vector3 scale, Transform parent = null)
	{
		GameObject go = Obj(name, tag, parent);
		go.transform.localPosition = position;
		go.transform.localScale = scale;
		return go;
	}

	// A visible object: a renderer with a blank texture of the object's name.
	public static GameObject Visible(GameObject go)
	{
		go.AddComponent<MeshRenderer>().sharedMaterial.mainTexture = Tex(go.name);
		return go;
	}

	public static AudioSource Audio(GameObject go, AudioClip clip = null)
	{
		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = clip;
		return source;
	}

	// The skin: 38 custom styles, each with a blank background texture.
	public static GUISkin Skin()
	{
		GUISkin skin = new GUISkin { name = "worldSkin", customStyles = new GUIStyle[38] };
		for (int i = 0; i < skin.customStyles.Length; i++)
		{
			skin.customStyles[i] = new GUIStyle();
			skin.customStyles[i].normal.background = Tex("style" + i);
		}
		return skin;
	}

	public static OptionsScript Options(GameObject go)
	{
		OptionsScript options = go.AddComponent<OptionsScript>();
		options.tempSkin = Skin();
		options.optionsTexture = Tex("options");
		options.gfx_sliderBG = Tex("slider");
		options.audioButtonClick = Clip("button_click");
		return options;
	}

	public static GameObject MainCamera()
	{
		GameObject camera = Obj("Main Camera", "MainCamera", new Vector3(0, 0, -10), Vector3.one);
		camera.AddComponent<Camera>();
		camera.AddComponent<NoiseEffect>();
		return camera;
	}

	public static GameObject UI() { GameObject ui = Obj("UIManager"); ui.AddComponent<UIManager>(); return ui; }

	private static void MainMenu()
	{
		MainCamera();
		UI();
		GameObject menu = Obj("MainMenu");
		Audio(menu, Clip("menu_music")).loop = true;
		Audio(menu);
		Audio(menu);
		Options(menu);
		MainMenuScript script = menu.AddComponent<MainMenuScript>();
		script.facebook = Tex("facebook");
		script.wwwButton = Tex("www");
		script.tutorialImage = Tex("tutorial");
		script.optionsTexture = Tex("options");
		script.audioUfoCrash = Clip("ufo_crash");
		script.audioButtonClick = Clip("button_click");
		for (int i = 0; i < 3; i++) Visible(Obj("cow" + i, "Cow", new Vector3(-4 + 4 * i, -3, 0), Vector3.one));
	}
}
