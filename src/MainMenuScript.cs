/*
 * Draws the main menu with immediate-mode GUI and switches between the menu, the start dialog,
 * options and loading the first level through the static state field. Start scales the music
 * volume, lays out the button rects, reads the tutorial preference and shows or hides the cows
 * depending on whether the saved game records a killed boss. OnGUI applies the shared UI scaling
 * matrix, draws the current state and then restores the identity matrix. Escape returns to the
 * main menu from any other state, or quits the app from the main menu.
 */
using UnityEngine;

public class MainMenuScript : MonoBehaviour 
{
	
	public enum MenuState
	{
		gameStart,
		startDialogue,
		options,
		mainMenu,
		levelSelection,
	}
	
	//Streuzeug
	private string testString = string.Empty;
	
	public Texture2D facebook;
	public Texture2D wwwButton;
	public Texture2D tutorialImage;
	public Texture2D optionsTexture;
	
	public AudioClip audioUfoCrash;
	public AudioClip audioButtonClick;
	/// <summary>
	/// Index 1 plays the UFO crash and index 2 plays button clicks, so the object needs at least
	/// three AudioSources.
	/// </summary>
	private AudioSource[] aSources;
	
	private bool stopPlayingOneShot;

	/// <summary>
	/// Static, so it is shared between scenes; Start sets it back to mainMenu.
	/// </summary>
	public static MenuState state;
	private OptionsScript optionsScript;
	
	public static bool mainMenu = true;
	public static bool mobile;
	public static bool hasSelectedLoadGame;
	
	private Rect backgroundRect;	
	private Rect continueRect;
	private Rect gameStartRect;
    private Rect backButtonRect;	
	private Rect startButtonRect;	
	private Rect bottomBarRect;	
	private Rect fbButtonRect;	
	private Rect wwwButtonRect;	
	private Rect optionsButtonRect;	
	private Rect tutorialImageRect;	
	private Rect startWindowHelpRect;
	
	private Highscore hScript;
	private ReturnObject rtObj;

	private void Awake()
	{
		if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			mobile = true;
		}
	}

	private void Start()
	{
		// Music plays at 40 percent of the listener volume; a listener volume of 1 gives 0.4.
		audio.volume = AudioListener.volume/100*40;
		aSources = gameObject.GetComponents<AudioSource>();
		DefineRects();
		if(SaveManager.CheckForExistingSave())
		{
			Debug.Log("Save found");
		}

		// A missing key reads as -1 here, so a new player gets the else branch that turns the
		// tutorial on and writes 1.
		if(PlayerPrefs.GetInt("showTutorial") == 1)
		{
			OptionsScript.showTutorial = true;
		}
		else if(PlayerPrefs.GetInt("showTutorial", -1) == 0)
		{
			OptionsScript.showTutorial = false;
		}
		else
		{
			PlayerPrefs.SetInt("showTutorial", 1);
			PlayerPrefs.Save();
			OptionsScript.showTutorial = true;
		}
		
		mainMenu = true;
		optionsScript = gameObject.GetComponent<OptionsScript>();
		// Restores normal time in case an earlier scene left the time scale changed.
		Time.timeScale = 1;
		state = MenuState.mainMenu;

		optionsScript.CheckForFilmGrain();
		optionsScript.SetOptionsButtonTexture(optionsTexture);

		hScript = FindObjectOfType<Highscore>();
		rtObj = SaveManager.LoadFromPlayerPrefs();

		var iCows = GameObject.FindGameObjectsWithTag("Cow");

		// Cows are active only when the loaded save has bossKilled equal to 1.
		if(rtObj.bossKilled == 1)
		{
			if(iCows.Length > 0)
			{
				for(int i = 0; i < iCows.Length; i++)
				{
					iCows[i].SetActive(true);
				}
			}
			else
			{
				Debug.Log("No cow found");
			}
		}
		else
		{
			if(iCows.Length > 0)
			{
				for(int i = 0; i < iCows.Length; i++)
				{
					iCows[i].SetActive(false);
				}
			}
			else
			{
				Debug.Log("No cow found");
			}
		}
	}
	
	private void Update()
	{
		// The latch makes the crash sound play only once, at the first frame after 2.8 seconds of
		// level time.
		if(Time.timeSinceLevelLoad >= 2.8f && !stopPlayingOneShot )
		{
			stopPlayingOneShot = true;
			aSources[1].PlayOneShot(audioUfoCrash);
		}
		
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			switch(state)
			{
			case MenuState.mainMenu:
				Application.Quit();
				break;
			default:
				state = MenuState.mainMenu;
				break;
			}
		}
	}
	
	private void DefineRects()
	{
		// Layout is in scaled coordinates. At 1024x768 the bar sits at y 608 and is 128 high, and
		// its three square buttons fall at x 153.6 (link), 448 (options) and 742.4 (web).
		bottomBarRect = new Rect(0, UIManager.scaledScreenHeight - 160, UIManager.scaledScreenWidth, 128);
		startButtonRect = new Rect(UIManager.scaledScreenWidth * 0.5f - 128, UIManager.scaledScreenHeight * 0.42f, 256, 256); 
		fbButtonRect = new Rect(bottomBarRect.x + bottomBarRect.width * 0.15f, bottomBarRect.y, bottomBarRect.height, bottomBarRect.height);
		wwwButtonRect = new Rect(bottomBarRect.xMax - fbButtonRect.width - bottomBarRect.width * 0.15f, bottomBarRect.y , fbButtonRect.height, fbButtonRect.height);
		optionsButtonRect = new Rect(bottomBarRect.x + bottomBarRect.width/2 - fbButtonRect.width/2, bottomBarRect.y , fbButtonRect.height, fbButtonRect.height);
		
		startWindowHelpRect = new Rect(0, UIManager.scaledScreenHeight * 0.5f, UIManager.scaledScreenWidth, UIManager.scaledScreenHeight * 0.5f);
		// At 1024x768 the dialog box is 500x200 at (262, 445.44). The continue button is 400x70 at
		// (312, 465.44), and the start button sits 20 units under it at y 555.44.
		backgroundRect = new Rect(UIManager.scaledScreenWidth * 0.5f - 250, startWindowHelpRect.y + UIManager.scaledScreenHeight * 0.08f, 500, 200);		
		continueRect = new Rect(backgroundRect.x + backgroundRect.width * 0.1f, backgroundRect.y + backgroundRect.height * 0.1f, backgroundRect.width * 0.8f, backgroundRect.height * 0.35f);
		gameStartRect = new Rect(continueRect.x, continueRect.yMax + backgroundRect.height * 0.1f, continueRect.width, continueRect.height);		
		backButtonRect = new Rect(bottomBarRect.x + bottomBarRect.width/2 - bottomBarRect.height * 0.5f, bottomBarRect.y + bottomBarRect.height * 0.25f, bottomBarRect.height * 0.75f, bottomBarRect.height * 0.75f);
		tutorialImageRect = new Rect(UIManager.scaledScreenWidth * 0, UIManager.scaledScreenHeight * 0, 1024, 768);
	}

	private void LoadFirstLevel()
	{
		// Loads the build index right after the one currently loaded.
		Application.LoadLevel(Application.loadedLevel + 1); //Level_1	
	}
	
	private void GameStartDialog()
	{
		// The custom style indices 24 to 27 require the shared skin to hold at least 28 custom
		// styles.
		GUI.Box(backgroundRect, string.Empty, OptionsScript.worldSkin.customStyles[24]);
		
		if(SaveManager.CheckForExistingSave())
		{
			if(GUI.Button(continueRect, LocaManager.GetString("Menu.Continue"), OptionsScript.worldSkin.customStyles[25]))
			{
				aSources[2].PlayOneShot(audioButtonClick);
				// Loads the level index stored in the save; the static flag is kept across the
				// scene change.
				Application.LoadLevel(SaveManager.LoadFromPlayerPrefs().level);
				hasSelectedLoadGame = true;
			}
		}
		else
		{
			GUI.Box(continueRect, LocaManager.GetString("Menu.NoContinueAvailable"), OptionsScript.worldSkin.customStyles[26]);
		}

		//Game start
		if(GUI.Button(gameStartRect, LocaManager.GetString("Menu.Start"), OptionsScript.worldSkin.customStyles[25]))
		{
			aSources[2].PlayOneShot(audioButtonClick);			
			// A new game drops the old save, and setting gameStart makes the next OnGUI pass load
			// the first level.
			SaveManager.DeleteSave();
			state = MenuState.gameStart;
		}
		if(GUI.Button(backButtonRect, string.Empty, OptionsScript.worldSkin.customStyles[27]))
		{
			testString = "backbutton wurde gedrückt";
			state = MenuState.mainMenu;
		}
	}
	
	private void DrawMenu()
	{
		if(GUI.Button(startButtonRect, string.Empty, OptionsScript.worldSkin.customStyles[21]))
		{
			aSources[2].PlayOneShot(audioButtonClick);
			state = MenuState.startDialogue;
		}
		
		// Fills the options style with the menu's options texture if it has no background yet, so
		// the button is never drawn blank.
		if(OptionsScript.worldSkin.customStyles[20].normal.background == null)
		{
			OptionsScript.worldSkin.customStyles[20].normal.background = optionsTexture;
		}
		
		if(GUI.Button(optionsButtonRect, string.Empty, OptionsScript.worldSkin.customStyles[20]))
		{
			aSources[2].PlayOneShot(audioButtonClick);
			testString = "zeichne options menü";
			state = MenuState.options;
		}

		 
		if(GUI.Button(fbButtonRect, string.Empty, OptionsScript.worldSkin.customStyles[23]))
		{
			aSources[2].PlayOneShot(audioButtonClick);
			Application.OpenURL("https://www.facebook.com/SampleGameStudio");
		}
		 
		if(GUI.Button(wwwButtonRect, string.Empty, OptionsScript.worldSkin.customStyles[22]))
		{
			aSources[2].PlayOneShot(audioButtonClick);
			Application.OpenURL("http://www.gamestudio.example/deutsch/games/");
		}
	}
	
	private void OnGUI()
	{
		// The rects are defined in scaled units, so this matrix maps them to the real screen. It
		// is reset at the end so other GUI code is not affected.
		GUI.matrix = UIManager.fontScaleMatrix;
		
		//Render the GUI
		switch(state)
		{
			// The levelSelection state has no case here, so nothing is drawn in it.
			case MenuState.mainMenu:
				DrawMenu();
				break;
			
			case MenuState.startDialogue:
				GameStartDialog();
				break;
			
			case MenuState.options:
				optionsScript.DrawOptions();
				break;

			case MenuState.gameStart:
				LoadFirstLevel();
				break;
		}
		GUI.matrix = Matrix4x4.identity;
	}
}
