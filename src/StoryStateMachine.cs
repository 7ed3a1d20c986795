/*
 * Runs a level's intro dialogue: it picks each line from localized strings, types it out letter by
 * letter, and after the last line or a skip counts down before unpausing the game. ChangeState
 * builds lookup keys from the loaded level, the line index and each character type, and starts
 * TypeText with the first key that exists; when none exists it sets readyToStartUp and stores the
 * time. Update keeps the game paused while dialogs show, runs the startup timer and rerolls the
 * portrait static frames. OnGUI draws the dialogue box, the navigation buttons and the countdown
 * digits, and on game over a splash screen whose image opens a link chosen by platform.
 */
using UnityEngine;
using System.Collections;

public class StoryStateMachine : MonoBehaviour
{
	#region Variables
	/// <summary>
	/// Current dialogue line number; ChangeState only stores a new value when a key exists for it,
	/// and never lets it drop below 0.
	/// </summary>
	private int index;
	/// <summary>
	/// Index into gameScreens, chosen once in Start; it picks the splash image and also which pair
	/// of advertisingLinks CallCorrectStoreLink_Advertising uses.
	/// </summary>
	private int imageSelector;
	
	
	/// <summary>
	/// ChangeState tries these in declaration order, the name forms the end of each localization
	/// key, and the numeric value (0 to 2) picks the portrait column in gfx_portaits.
	/// </summary>
	public enum CharacterType
	{
		General,
		Alien,
		Doctor
	}
	
	private CharacterType charaterType;
	
	public Texture2D blackFullScreen;
	public Texture2D[] gameScreens;
	public Texture2D gfx_countdown;
	/// <summary>
	/// Read as a 3 by 3 grid: the top row (v from 2/3) holds character portraits, and the middle
	/// and bottom rows hold the static frames drawn behind and in front of them.
	/// </summary>
	public Texture2D gfx_portaits;
	public Texture2D gfx_beatenGeneral;
	
	private Rect backgroundHelperRect;
	
	private Rect backButtonRect, forwardButtonRect;
	private Rect fullscreenRect;
	private Rect splashScreenRect;
	private Rect skipRect;
	private Rect countdownRect;
	private Rect textAreaRect, portraitRect;
	private Rect textBackgroundRect;
	private Rect backStaticsRect, frontStaticsRect;
	private Rect splashScreenCancelButtonRect;
	private Rect callExternalLinkRect, callExternalLinkRectTwo;
	
	private float backStaticTimeSwitch;
	private float frontStaticTimeSwitch;
	public float backStaticTime = 0.1f;
	public float frontStaticTime = 0.1f;
	/// <summary>
	/// Column (0 to 2) of the static frame drawn for each layer, rerolled by Update when its
	/// interval has passed.
	/// </summary>
	private int backStaticSwitch;
	private int frontStaticSwitch;
	
	/// <summary>
	/// Set when no further line exists or Skip is pressed; from then on the countdown runs and the
	/// dialogue buttons are no longer drawn.
	/// </summary>
	public bool readyToStartUp;
	
	//Timer
	private float time;
	/// <summary>
	/// Countdown length in seconds, copied from GameManager.startUpTime in Start.
	/// </summary>
	private float maxTime;
	/// <summary>
	/// Level time at which readyToStartUp was set; Update subtracts the time elapsed since then
	/// from maxTime.
	/// </summary>
	private float timeSinceReady;
	private float letterPause = 0.025f;

	/// <summary>
	/// Static, so it keeps its value across scene loads; Awake resets it, and while it is true
	/// Update forces GameManager.gamePaused every frame.
	/// </summary>
	public static bool displayDialogs;
	public bool showSplashscreen;
	
	/// <summary>
	/// Lets RemoveDialogs run only once after the countdown reaches zero.
	/// </summary>
	private bool alreadyRemovedDialogs;
	/// <summary>
	/// Flips on each countdown second (false before 3, true before 2, false before 1, true before
	/// 0), so the countdown sound plays once per digit and not on every GUI call.
	/// </summary>
	private bool switchBool;
	
	private GameManager gameManager;
	
	private string message;
	private string storyText;
	
	//Audio
	public AudioClip typeWriterButtonSound;
	public AudioClip typeWriterButtonSound2;
	public AudioClip commandoBgClip;
	public AudioClip sonarBgClip;
	public AudioClip countdown;


	private string currentLocaID = string.Empty;
	
	//Touch
	private bool clicked = true;
	private float clickTimer = 0.5f;
	private Vector2 clickPos;
	
	//-----------External Link References
	public string[] advertisingLinks = new string[4];
	private string openString = "no Link";
	
	private float i = 0;
	
	private ReturnObject rtObj;
	
	private AudioSource[] aSources = new AudioSource[2];
	
	/// <summary>
	/// Both sources are added at runtime: commandoBg loops the background clip during the dialogue
	/// and is destroyed once dialogs end; counter plays the countdown sound.
	/// </summary>
	private AudioSource commandoBg, counter;
	private float scaledWidth, scaledHeight;
	
	#endregion
	
	#region Gestures
	/// <summary>
	/// backwardDelegate advances the dialogue and forwardDelegate steps back; OnDisable removes the
	/// same pairs, so a disabled component gets no gesture calls.
	/// </summary>
	void OnEnable()
	{
		Gestures.backwardDelegate += SentenceForward;
		Gestures.forwardDelegate += SentenceBackward;
	}
	void OnDisable()
	{
		Gestures.backwardDelegate -= SentenceForward;
		Gestures.forwardDelegate -= SentenceBackward;
	}
	#endregion
	
	private void Awake()
	{
		displayDialogs = true;
		clicked = true;
	}
	
	private void Start()
	{
		
		commandoBg = gameObject.AddComponent<AudioSource>();
		commandoBg.rolloffMode = AudioRolloffMode.Linear;
		commandoBg.loop = true;
		commandoBg.playOnAwake = false;
		
		// sonarBgClip takes priority when assigned; commandoBgClip is the fallback.
		if (sonarBgClip == null)
		{
			commandoBg.clip = commandoBgClip;
		}
		else
		{
			commandoBg.clip = sonarBgClip;
		}
		
		commandoBg.Play();
		
		
		// The clip is replaced only while the component's own AudioSource is silent.
		if (!audio.isPlaying)
		{
			audio.clip = typeWriterButtonSound;
			audio.volume = AudioListener.volume;
		}
		
		// rtObj.bossKilled chooses between the normal and the alternative lines in ChangeState, so
		// this load must happen before ChangeState(0) below.
		rtObj = SaveManager.LoadFromPlayerPrefs();
		
		Debug.Log("BOSS KILLED: " + rtObj.bossKilled);
		
		gameManager = gameObject.GetComponent<GameManager>();
		
		// Needs a GameManager on the same GameObject; ChangeState(0) then shows the first line, or
		// starts the countdown at once if the level has no lines.
		maxTime = gameManager.startUpTime;
		ChangeState(0);
		
		// Integer Random.Range excludes the maximum, so this is a valid index whenever gameScreens
		// is not empty.
		imageSelector = Random.Range(0, gameScreens.Length);
	}
	
	/// <summary>
	/// Lays out every GUI rect in the scaled space that UIManager.fontScaleMatrix maps to the
	/// screen. The splash image takes 90% of the scaled width at a 4:1 aspect; a scaled width of
	/// 1000 gives a centred 900 by 225 rect.
	/// </summary>
	private void DefineRects()
	{
		scaledWidth = UIManager.scaledScreenWidth - UIManager.scaledScreenWidth*0.1f;
		scaledHeight = scaledWidth/4.0f;
		
		Debug.Log("scaledWidth: " + scaledWidth);
		Debug.Log("scaledHeight: " + scaledHeight);
		
		fullscreenRect = new Rect(0,0,UIManager.scaledScreenWidth, UIManager.scaledScreenHeight);
		splashScreenRect = new Rect(UIManager.scaledScreenWidth/2 - scaledWidth/2, UIManager.scaledScreenHeight/2 - scaledHeight/2, scaledWidth, scaledHeight);
		Debug.Log("splashScreenRect: " + splashScreenRect.xMin + " " + splashScreenRect.xMax + " " + splashScreenRect.yMin + " " + splashScreenRect.yMax);
		countdownRect = new Rect(UIManager.scaledScreenWidth/2 - 64, UIManager.scaledScreenHeight/2 - 64, 128, 128);
		
		backgroundHelperRect = new Rect(0,UIManager.scaledScreenHeight/2, UIManager.scaledScreenWidth, UIManager.scaledScreenHeight*0.5f);
		// The text panel is a fixed 620 by 190 box starting 320 left of centre, a tenth of the
		// screen height below the middle; the buttons, portrait, text area and skip button are
		// placed relative to it.
		textBackgroundRect = new Rect(UIManager.scaledScreenWidth*0.5f - 320, backgroundHelperRect.y + UIManager.scaledScreenHeight*0.1f,620,190);
		backButtonRect = new Rect(textBackgroundRect.x  - UIManager.scaledScreenWidth*0.12f, textBackgroundRect.y + textBackgroundRect.height*0.5f - 64, 128,128);
		forwardButtonRect = new Rect(textBackgroundRect.xMax , textBackgroundRect.y + textBackgroundRect.height*0.5f - 64, 128,128);
		
		portraitRect = new Rect(textBackgroundRect.x + textBackgroundRect.width*0.045f, textBackgroundRect.y + textBackgroundRect.height*0.135f, 128,128);
		
		// Both static layers share the portrait rect, so they lie exactly over it.
		backStaticsRect = portraitRect;
		frontStaticsRect = portraitRect;
		
		// The text area starts 30% into the panel, to the right of the portrait; its y multiplies
		// the panel's y by 1.115 instead of adding an offset.
		textAreaRect = new Rect(textBackgroundRect.x + textBackgroundRect.width*0.3f, textBackgroundRect.y*1.115f, textBackgroundRect.width*0.54f, textBackgroundRect.height*0.5f);
		skipRect = new Rect(UIManager.scaledScreenWidth*0.5f - 64, textBackgroundRect.yMax, 96,96);
		
		splashScreenCancelButtonRect = new Rect(UIManager.scaledScreenWidth - 96 - 15, 15, 96,96);
		
		callExternalLinkRect = new Rect(splashScreenRect.x, splashScreenRect.y, scaledWidth, scaledHeight);
	}
	
	/// <summary>
	/// The Dialogstate of the game.
	/// </summary>
	private void ChangeState(int direction)
	{
		//Change Text
		bool found = false;
		int newIndex = Mathf.Max(0, index + direction);
	
		CharacterType[] array = (CharacterType[])System.Enum.GetValues(typeof(CharacterType));
		
		Debug.Log("rtObj.bossKilled: " + rtObj.bossKilled);
		
		
		// After a boss kill, lines come from keys with the A_ prefix; otherwise they come from the
		// plain prefix.
		if(rtObj.bossKilled == 0)
		{
			
			for(int i = 0; i < array.Length; i++)
			{
				string locaID = "Level" + Application.loadedLevel + "._" + newIndex +"_"  + array[i].ToString();
				if(LocaManager.Exists(locaID))
				{
					// Stops the line still being typed before the new one starts; stopping by name
					// works only because TypeText is also started by name.
					StopCoroutine("TypeText");
					currentLocaID = locaID;
					charaterType = array[i];
					index = newIndex;
					found = true;
					message = LocaManager.GetString(currentLocaID);
					
					
					StartCoroutine("TypeText");
					return;
				}
			}
		}
		else
		{
			Debug.Log("Alternativ Text");
			
			for(int i = 0; i < array.Length; i++)
			{
				string locaID = "A_Level" + Application.loadedLevel + "._" + newIndex +"_"  + array[i].ToString();
				
				if(LocaManager.Exists(locaID))
				{
					StopCoroutine("TypeText");
					currentLocaID = locaID;
					charaterType = array[i];
					index = newIndex;
					found = true;
					
					message = LocaManager.GetString(currentLocaID);
					StartCoroutine("TypeText");
					return;
				}
				
			}
			
		}
		//Everything was read, start the game
		if(!found)
		{
			readyToStartUp = true;
			timeSinceReady = Time.timeSinceLevelLoad;
		}
	}
	
	
	/// <summary>
	/// Called once by Update when the countdown ends; clearing displayDialogs stops Update from
	/// pausing the game again each frame.
	/// </summary>
	private void RemoveDialogs()
	{
		displayDialogs = false;
		GameManager.gamePaused = false;
	}
	///<summary>
	///Typewriter character effect
	/// </summary>

	IEnumerator TypeText()
	{
		// Appends one letter to storyText per pause, so OnGUI shows the line growing. The pause
		// spreads a fixed total over the line: a 40-letter line waits 1.314/40 ≈ 0.033 s per
		// letter, about 1.3 s in all, and lines over 60 letters take about 2.7 s.
		char[] message_ = message.ToCharArray();
		Debug.Log("charArray.Length: " + message_.Length);
		// Lines of up to 60 letters use the second typing sound, longer ones the first.
		if (message_.Length <= 60)
		{
			letterPause = 1.314f/message_.Length;
			if (!audio.isPlaying)
			{
				audio.clip = typeWriterButtonSound2;
				audio.Play();	
			}
		}
		else
		{
			letterPause = 2.681f/message_.Length;
			if (!audio.isPlaying)
			{
				audio.clip = typeWriterButtonSound;
				audio.Play ();	
			}
		}
		foreach (char letter in message_) 
		{
			storyText += letter;
			yield return new WaitForSeconds(letterPause);
		}
	}

	private void SentenceForward()
	{
		Debug.Log("SentenceForward");
		// The text is cleared first so the next line types from empty; if there is no next line it
		// stays empty and the countdown begins.
		storyText = string.Empty;
		ChangeState(1);
	}
	
	private void SentenceBackward()
	{
		Debug.Log("SentenceBackward");
		storyText = string.Empty;
		ChangeState(-1);
	}
	#region In-game Timer
	private void Update()
	{
		// Rects are built in the first Update, which runs before that frame's OnGUI draws them.
		if(!rectsDefined)
		{
			Debug.Log("definig rects for story state machine");
			DefineRects();
			rectsDefined = true;
		}
		if (readyToStartUp && alreadyRemovedDialogs == false)
		{
			// Remaining seconds: maxTime 3 with 1.2 s elapsed since ready gives 1.8; the value
			// goes negative once the time is up.
			time = maxTime - (Time.timeSinceLevelLoad - timeSinceReady);
		
			if (time <= 0)
			{
				RemoveDialogs();
				alreadyRemovedDialogs = true;
			}
		
		}
		
		if (displayDialogs)
		{
			GameManager.gamePaused = true;
		}
		
		// Each static layer picks a new random column whenever its interval has passed.
		if (Time.timeSinceLevelLoad > backStaticTimeSwitch + frontStaticTime)
		{
			backStaticTimeSwitch = Time.timeSinceLevelLoad;
			backStaticSwitch = Random.Range(0,3);	
		}
		
		if (Time.timeSinceLevelLoad > frontStaticTimeSwitch + backStaticTime)
		{
			frontStaticTimeSwitch = Time.timeSinceLevelLoad;
			frontStaticSwitch = Random.Range (0,3);	
		}		
	}
	#endregion
	
	
	private bool rectsDefined = false;
	private void DrawDialogue(string toTellText, bool gameOver)
	{
		// Draws three layers in the portrait slot from the 3 by 3 sheet: a static frame, the
		// speaker's portrait (or the beaten-general texture on game over) and another static frame
		// on top, then the panel and the text. UV rows count from the bottom, so row 2 is the top
		// strip.
		int NUMBER_OF_COLUMNS = 3;
		
		float colWidth = 1f/NUMBER_OF_COLUMNS;
		
		int NUMBER_OF_ROWS = 3;
		
		float rowHeight = 1f/NUMBER_OF_ROWS;
		
		GUI.DrawTextureWithTexCoords(backStaticsRect, gfx_portaits, new Rect(backStaticSwitch*colWidth,1*rowHeight, 1*colWidth, 1*rowHeight));
		if (gameOver)
		{
			GUI.DrawTextureWithTexCoords(portraitRect, gfx_beatenGeneral, new Rect(0,0, 1, 1));
		}
		else
		{
			// The character type as an int picks the column; Doctor is 2 and reads u from 2/3 to
			// 1.
			GUI.DrawTextureWithTexCoords(portraitRect, gfx_portaits, new Rect((int)charaterType*colWidth,2*rowHeight, 1*colWidth, 1*rowHeight));
		}
		GUI.DrawTextureWithTexCoords(frontStaticsRect, gfx_portaits, new Rect(frontStaticSwitch*colWidth,0, 1*colWidth, 1*rowHeight));
		GUI.Box(textBackgroundRect, string.Empty, OptionsScript.worldSkin.customStyles[15]);
		GUI.Box (textAreaRect, toTellText, GUI.skin.customStyles[19]);
	}
	
	private void OnGUI()
	{
		// Every rect is in scaled units that this matrix maps to the screen; it is reset to
		// identity at the end, so later GUI code draws unscaled.
		GUI.matrix = UIManager.fontScaleMatrix;
		GUI.skin = OptionsScript.worldSkin;
		
		// On game over the skip slot becomes a button that opens the splash screen.
		if (GameManager.isGameOver)
		{
			DrawDialogue(LocaManager.GetString("Menu.GameOver"), true);
			if (GUI.Button(skipRect, string.Empty, GUI.skin.customStyles[18]))
			{
				showSplashscreen = true;
			}
		}
		if (showSplashscreen)
		{

			GUI.DrawTexture(fullscreenRect, blackFullScreen);
			GUI.DrawTexture(splashScreenRect, gameScreens[imageSelector]);
			if (GUI.Button(callExternalLinkRect, string.Empty, GUI.skin.customStyles[37]))
			{
				//added due to advertising
				CallCorrectStoreLink_Advertising();
			}
			
			if (GUI.Button(splashScreenCancelButtonRect, string.Empty, GUI.skin.customStyles[28]))
			{
				clicked = true;
				GameManager.isGameOver = false;
				// Leaving the splash clears the game-over flag before the continue scene loads.
				Application.LoadLevel("continue");
			}
		}
		if (displayDialogs && !readyToStartUp)
		{
			
			// The back button is hidden on the first line.
			if (index != 0)
			{
				if (GUI.Button(backButtonRect, string.Empty, GUI.skin.customStyles[16]))
				{
					SentenceBackward();
				}
			}
			
			if (GUI.Button(forwardButtonRect, string.Empty, GUI.skin.customStyles[17]))
			{
				SentenceForward();
			}
			if (GUI.Button(skipRect, string.Empty, GUI.skin.customStyles[18]))
			{
				Debug.Log("Skip");
				readyToStartUp = true;
				timeSinceReady = Time.timeSinceLevelLoad;
			}
			
			DrawDialogue(storyText, false);
		}
		else
		{
			// Runs once dialogs end or the countdown starts; the isPlaying check means the looping
			// source is stopped and removed only once.
			if (commandoBg)
			{
				if(commandoBg.isPlaying)
				{
					Debug.Log("Stop commando sound");
					commandoBg.Stop();
					DestroyImmediate(commandoBg);
					audio.Stop();
				}
			}
		}
		// The float time is truncated to a digit, so 2.7 s shows 2; nothing is drawn once time
		// drops below zero.
		if (readyToStartUp && time >= 0)
		{
			
			int timeInSeconds = (int)time;
			// Created when first needed and destroyed in the else branch below when no countdown
			// is showing.
			if (counter == null)
			{
				counter = gameObject.AddComponent<AudioSource>();
				counter.rolloffMode = AudioRolloffMode.Linear;
			}
			float offsetWidth;
			switch(timeInSeconds)
			{
			case 3:
				if (counter && counter.isPlaying == false && switchBool == false)
				{
					counter.PlayOneShot(countdown);
					switchBool = true;
					
				}
				// Each digit is a tenth of the sheet's width, so digit 3 reads u from 0.3 to 0.4.
				offsetWidth = 0.0f + (1 * 0.1f) * timeInSeconds;
				GUI.DrawTextureWithTexCoords(countdownRect,gfx_countdown, new Rect(offsetWidth , 0, 0.1f, 1));
				break;
			case 2:
				if (counter && counter.isPlaying == false && switchBool == true)
				{
					counter.PlayOneShot(countdown);
					switchBool = false;
					
				}
				offsetWidth = 0.0f + (1 * 0.1f) * timeInSeconds;
				GUI.DrawTextureWithTexCoords(countdownRect,gfx_countdown, new Rect(offsetWidth , 0, 0.1f, 1));
				break;
			case 1:
				if (counter && counter.isPlaying == false && switchBool == false)
				{
					counter.PlayOneShot(countdown);
					switchBool = true;
					
				}
				offsetWidth = 0.0f + (1 * 0.1f) * timeInSeconds;
				GUI.DrawTextureWithTexCoords(countdownRect,gfx_countdown, new Rect(offsetWidth , 0, 0.1f, 1));
				break;
			case 0:
				if (counter && counter.isPlaying == false && switchBool == true)
				{
					counter.PlayOneShot(countdown);
					switchBool = false;
					
				}
				offsetWidth = 0.0f + (1 * 0.1f) * timeInSeconds;
				GUI.DrawTextureWithTexCoords(countdownRect,gfx_countdown, new Rect(offsetWidth , 0, 0.1f, 1));
				break;
			default:
				break;
			}

		}
		else if (counter != null)
		{
			DestroyImmediate(counter);
		}
		GUI.matrix = Matrix4x4.identity;
	}

	/// <summary>
	/// Picks the link by splash image and platform: image 0 uses entry 0 on Android and entry 1 on
	/// iPhone, any other image uses entries 2 and 3, and other platforms open a fixed web address.
	/// An empty entry only logs a warning.
	/// </summary>
	private void CallCorrectStoreLink_Advertising()
	{
		if (imageSelector == 0)
		{
			 
			if ( (Application.platform == RuntimePlatform.Android) )
			{
				if (advertisingLinks[0] != string.Empty)
				{
					Application.OpenURL(advertisingLinks[0]);
				}
				else
				{
					Debug.LogWarning("No referenced advertising link !");	
				}
			}
			else if ( (Application.platform == RuntimePlatform.IPhonePlayer) )
			{
				if (advertisingLinks[1] != string.Empty)
				{
					Application.OpenURL(advertisingLinks[1]);
				}
				else
				{
					Debug.LogWarning("No referenced advertising link !");	
				}
			}
			else
			{
				Application.OpenURL("www.google.de");
			}
		}
		else
		{
			if ( (Application.platform == RuntimePlatform.Android) )
			{
				if (advertisingLinks[2] != string.Empty)
				{
					Application.OpenURL(advertisingLinks[2]);
				}
				else
				{
					Debug.LogWarning("No referenced advertising link !");	
				}
			}
			else if ( (Application.platform == RuntimePlatform.IPhonePlayer) )
			{
				if (advertisingLinks[3] != string.Empty)
				{
					Application.OpenURL(advertisingLinks[3]);
				}
				else
				{
					Debug.LogWarning("No referenced advertising link !");	
				}
			}
			else
			{
				Application.OpenURL("www.game-studio.example");	
			}
		}
		
	}
}
