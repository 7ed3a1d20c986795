using UnityEngine;

/// <summary>
/// Draws the options screen and the leave-battle question with Unity's immediate-mode GUI. All
/// rects are built once in Start, so screen size changes after that are not picked up.
/// </summary>
public class OptionsScript : MonoBehaviour 
{
	//options rects
	Rect			optionsFrame,
					buttonBarFrame,
					//options layout
					top,
					leftTopRect,
					leftBottomRect,
					rightTopRect,
					rightBottomRect,
					//labels for functions; SINGLE TOP (WIDE)
					singleTopLabelRect,
					singleTopButtonRect,
					singleTopSliderRect,
					//labels for functions; LEFT TOP (SQUARE)
					leftTopLabelRect,
					leftTopButtonRect,
					//labels for functions; LEFT BOTTOM (WIDE)
					leftBottomLabelRect,
					leftBottomButtonRect,
					//labels for functions; RIGHT TOP (WIDE)
					rightTopLabelRect,
					rightTopButtonRect,
					//labels for functions; RIGHT BOTTOM (WIDE)
					rightBottomLabelRect,
					rightBottomButtonRect,
					//accept & back buttons
					acceptButtonRect,
					backToMainMenu,
					areYouSureBackgroundRect,
					areYouSureLabelRect,
					areYouSureDeclineRect,
					areYouSureAcceptRect,
					jumpToBossRect;


	//the skin
	public static 	GUISkin 	worldSkin;
	/// <summary>
	/// worldSkin is static and shared by every instance, so the last Awake to run decides which
	/// skin is used.
	/// </summary>
	public GUISkin 				tempSkin;
	//textures for option buttons
	public Texture2D 			optionsTexture;
	/// <summary>
	/// keeps custom style 20's background while it is cleared to null, so it can be put back
	/// afterwards
	/// </summary>
	Texture2D					optionsButtonTexture; //saved button texture
	public Texture2D			gfx_sliderBG;

	// sfx
	public AudioClip			audioButtonClick;
	/// <summary>
	/// the click sound plays on the last AudioSource of this object, so at least one must be
	/// attached
	/// </summary>
	AudioSource[]				aSources;

	//a few checker bools
	public static bool			mobile,
								tiltOption,
								showTutorial;
	bool						mainmenu;
	bool						sound		= true;
	/// <summary>
	/// static, so the choice lasts across scene loads but is not saved to PlayerPrefs
	/// </summary>
	static bool					filmGrain	= true;
	public bool					showOptions;

	/// <summary>
	/// 0 = off, 1 = graphical, 2 = numerical, matching HPString. It also picks custom styles 3 to
	/// 5, so it must stay within 0 to 2.
	/// </summary>
	public static int			hpDisplaySwitch;

	// are you sure you want to leave the battle?
	public static bool			askToLeave;

	public static bool			dontDestroyShots;

	/// <summary>
	/// Awake runs before any Start, so worldSkin is set before Start writes style 20
	/// </summary>
	void Awake () 
	{
		// assign the skin
		worldSkin = tempSkin;
	}
	
	void Start () 
	{
		//define the frames and rects
		DefineRects ();
		// without an assigned texture the skin keeps its own style 20 image, which DrawOptions
		// captures later
		if (optionsTexture) 
		{
			optionsButtonTexture					= optionsTexture;
			worldSkin.customStyles [20].normal.background	= optionsButtonTexture;
		}
		//get the audiosource
		aSources = this.gameObject.GetComponents<AudioSource> ();
	}

	//invoked at load
	void DefineRects ()
	{
		//overall, main frame
		optionsFrame		= new Rect 	( UIManager.scaledScreenWidth * 0.5f	- 315f,
										  UIManager.scaledScreenHeight * 0f     ,
										  630f									,
										  630f									);
		//overall, button bar frame
		buttonBarFrame		= new Rect 	( 0f								,
										  UIManager.scaledScreenHeight			- 128f,
										  UIManager.scaledScreenWidth			,
										 128f									);
		//boxes for key functions
		top					= new Rect 	( optionsFrame.x				,
										  optionsFrame.y				, 
										  optionsFrame.width			, 
										  optionsFrame.height	* 0.35f	);

		// with optionsFrame at y 0: top is 220.5 high, so this box is 315 wide, starts at 220.5
		// and is 204.75 high
		leftTopRect			= new Rect	( optionsFrame.x				, 
										  top.yMax						,
										  optionsFrame.width 	* 0.5f	, 
										 (optionsFrame.height	- top.height)* 0.5f	);

		// scales the absolute yMax, e.g. 425.25 * 0.92 = 391.23, so it overlaps the box above
		leftBottomRect		= new Rect	( optionsFrame.x				, 
										  leftTopRect.yMax				* 0.92f,
										  leftTopRect.width				, 
										  leftTopRect.height			* 2.0f);

		// 315 * 1.05 = 330.75 wide, so it reaches 15.75 past the frame's right edge
		rightTopRect		= new Rect	( leftTopRect.xMax				, 
										  top.yMax						,
										  leftTopRect.width				*1.05f, 
										  leftTopRect.height					);

		rightBottomRect		= new Rect	( rightTopRect.x				, 
										  rightTopRect.yMax				*0.92f, 
										  rightTopRect.width			*1.05f, 
										  rightTopRect.height			*2f		);

		//labels for functions; SINGLE TOP (WIDE)
		singleTopLabelRect	= new Rect	( top.x +top.width				* 0.4f, 
										  top.y	   +	     35			,
										  top.width						* 0.2f, 
										  top.height					* 0.24f	);

		// button starts 192 left of centre. The 241 wide slider follows at centre - 64 and ends at
		// centre + 177.
		singleTopButtonRect	= new Rect	( top.x	+ top.width				* 0.5f - 192f ,
										  singleTopLabelRect.yMax						,
										  128f										, 
										  128f											);

		// bottom sits 3 below the button's bottom, lining it up with the lower part of the button
		singleTopSliderRect	= new Rect	( singleTopButtonRect.xMax		, 
										  singleTopButtonRect.yMax - 45f, 
										  241f								, 
										  48f								);

		//labels for functions; LEFT TOP (SQUARE)
		leftTopLabelRect	= new Rect 	( leftTopRect.x					+ leftTopRect	.width	* 0.35f, 
										  leftTopRect.y													, 
										  leftTopRect.width				* 0.50f	, 
										  leftTopRect.height			* 0.2f									);

		// centres the 128 button under the label's midpoint
		leftTopButtonRect	= new Rect	( leftTopLabelRect.x			+ leftTopLabelRect.width*0.5f - 64f, 
										  leftTopLabelRect.yMax			+ 0		, 
										  128f							, 
										  128f																	);
		//labels for functions; LEFT BOTTOM (WIDE)
		leftBottomLabelRect	= new Rect 	( leftBottomRect.x				+ leftBottomRect.width	* 0.35f	, 
										  leftBottomRect.y												, 
										  leftBottomRect.width			* 0.50f	, 
										  leftBottomRect.height			* 0.20f									);

		leftBottomButtonRect= new Rect	( leftBottomLabelRect.x			+ leftBottomLabelRect.width * 0.50f - 64	,
										  leftBottomLabelRect.yMax		+ 0		, 
										  128f							, 
										  128f																	);
		//labels for functions; RIGHT TOP (SQUARE)
		rightTopLabelRect	= new Rect 	( rightTopRect.x				+ rightTopRect.width * 0.15f, 
										  rightTopRect.y												, 
										  rightTopRect.width			* 0.50f, 
										  rightTopRect.height			* 0.26f									);

		rightTopButtonRect	= new Rect	( rightTopLabelRect.x			+ rightTopLabelRect.width *0.50f  - 64	, 
										  rightTopLabelRect.yMax		+ 0		, 
										  128f							, 
										  128f																	);

		//labels for functions; RIGHT BOTTOM (WIDE)
		rightBottomLabelRect= new Rect	( rightBottomRect.x				+ rightBottomRect.width	* 0.15f	, 
										  rightBottomRect.y												, 
										  rightBottomRect.width			* 0.50f, 
										  rightBottomRect.height		* 0.2f									);

		rightBottomButtonRect=new Rect	( rightBottomLabelRect.x		+ rightBottomLabelRect.width * 0.50f - 64	, 
										  rightBottomLabelRect.yMax		+ 0		, 
										  128f							, 
										  128f																	);

		//accept & back buttons
		acceptButtonRect	= new Rect	( buttonBarFrame.x			+ buttonBarFrame.width*0.57f	, 
										  buttonBarFrame.y			                              ,
										  buttonBarFrame.height*0.75f					  			,
										  buttonBarFrame.height*0.75f 					            );

		// back at 35.5 % and accept at 57 % of the bar width, both square at 0.75 * 128 = 96
		backToMainMenu		= new Rect  ( buttonBarFrame.x			+ buttonBarFrame.width*0.355f ,
										  buttonBarFrame.y											, 
										  buttonBarFrame.height*0.75f				  				,
										  buttonBarFrame.height*0.75f 					            );

		//are you sure you want to leave this battle
		areYouSureBackgroundRect = new Rect  ( UIManager.scaledScreenWidth * 0.5f - 250f						,
											   UIManager.scaledScreenHeight* 0.5f - 100f						,
											   500																,
											   200																);

		areYouSureLabelRect		 = new Rect  ( areYouSureBackgroundRect.x										+
											   areYouSureBackgroundRect.width	* 0.05f							,
											   areYouSureBackgroundRect.y + areYouSureBackgroundRect.height	*
											   0.05f															,
											   areYouSureBackgroundRect.width 	* 0.9f							,
											   areYouSureBackgroundRect.height	* 0.5f							);

		// this is the button that leaves the battle. Both answer buttons sit just below the box,
		// this one at its left inset (x + 25).
		areYouSureDeclineRect	= new Rect	( areYouSureLabelRect.x											,
											( areYouSureBackgroundRect.yMax ),
											128																		,
											128																		);
		
		// right edge lines up with the label's right edge: x + 475 - 128 = x + 347
		areYouSureAcceptRect	= new Rect  ( areYouSureLabelRect.xMax - 128										,
											( areYouSureBackgroundRect.yMax )									,
											128																		,
											128																		);
	}

	// if user quits
	public void DrawAreYouSureQuestion ()
	{
		// don't destroy shots if newly spawned
		dontDestroyShots = true;

		// hides the options button image while the question is shown
		GUI.skin = worldSkin;
		GUI.skin.customStyles[20].normal.background = null;
		// draw the background
		GUI.Box (areYouSureBackgroundRect, string.Empty, GUI.skin.customStyles[24]);
		// draw the text
		GUI.Label (areYouSureLabelRect, LocaManager.GetString( "Options.ReallyLeave" ), GUI.skin.label);

		//yes, user wants to leave
		if (GUI.Button(areYouSureDeclineRect,string.Empty, GUI.skin.customStyles[13]))
		{
			// statics outlive the scene load, so every flag is cleared before scene 0 is loaded
			Debug.Log ("user decided to leave... going back");
			// revert everything back to normal
			GameManager.youLeave = false;
			GameManager.gamePaused = false;
			GameManager.gameState = false;
			GameManager.gamePaused = false;
			dontDestroyShots = false;
			askToLeave = false;
			Application.LoadLevel (0);
		}

		//he stays
		if (GUI.Button(areYouSureAcceptRect,string.Empty, GUI.skin.customStyles[28])) 
		{
			// put the options button image back only if one was captured
			if (optionsButtonTexture)
			{
				GUI.skin.customStyles[20].normal.background	= optionsButtonTexture;
			}

			Debug.Log ("user decided not to leave");
			//put everything back in place
			GameManager.youLeave 			  = false;
			GameManager.gamePaused			  = false;
			GameManager.PauseGame(false);
			GameManager.disableRenderOptionsButton = false;
			GameManager.backPressed = false;
			showOptions = false;
			dontDestroyShots = false;
			askToLeave = false;
		}
	}


	//reset the Filmgrain effect
	public void CheckForFilmGrain ()
	{
		if (filmGrain)
		{
			// needs a camera tagged MainCamera that carries a NoiseEffect
			Camera.main.GetComponent<NoiseEffect>().enabled = true;
		}
		else
		{
			Camera.main.GetComponent<NoiseEffect>().enabled = false;
		}
	}

	//draw the god damn thing
	public void DrawOptions ()
	{
		// nothing is drawn while Escape is held or the leave question is up, so the options cannot
		// be pressed behind it
		if (Input.GetKey( KeyCode.Escape) || askToLeave)
		{
			return;
		}

		//draw options box
		GUI.Box (optionsFrame, string.Empty, worldSkin.customStyles[14]);
		//check if texture needs to be applied
		if(optionsButtonTexture == null)
		{
			// first pass without an assigned texture: capture style 20 before it is cleared below
			optionsButtonTexture	= GUI.skin.customStyles[20].normal.background;
			Debug.Log ("texture: " + optionsButtonTexture.name);
		}

		// only in game is the options button image hidden. The main menu keeps it.
		if (GUI.skin.customStyles.Length > 0 && !MainMenuScript.mainMenu)
		{
			GUI.skin.customStyles[20].normal.background = null;
		}

		//draw label
		GUI.Label (singleTopLabelRect, sound ? LocaManager.GetString( "Options.Sound_enabled" ) 
											 : LocaManager.GetString( "Options.Sound_disabled" ) , worldSkin.label);

		if (GUI.Button (singleTopButtonRect, string.Empty, sound ? worldSkin.customStyles [10] 
				: worldSkin.customStyles [11])) 
		{
			//play audio: button click
			aSources[aSources.Length-1].PlayOneShot (audioButtonClick);

			// the toggle jumps straight to 1 or 0, so the earlier slider level is lost
			sound	= !sound;

			if (sound) 
			{
				AudioListener.volume = 1f;
			} 
			else 
			{
				AudioListener.volume = 0f;
			}
		}

		// the slider writes the global volume directly on every pass
		AudioListener.volume = GUI.HorizontalSlider (singleTopSliderRect, AudioListener.volume, 0f, 1f, 
		                                             worldSkin.horizontalSlider, worldSkin.horizontalSliderThumb);

		// changed after the slider is drawn, so it only takes effect on the next pass
		worldSkin.horizontalSliderThumb.border.top    = 0;
		worldSkin.horizontalSliderThumb.border.bottom = -10;

		//check if sound enabled
		if (AudioListener.volume == 0) 
		{
			// dragging to 0 counts as sound off. The label above shows this on the next pass.
			sound = false;
		} 
		else 
		{
			sound = true;
		}

		//tilt toggle
		GUI.Label (leftTopLabelRect, tiltOption ? LocaManager.GetString( "Options.Tilt_enabled" )  
												: LocaManager.GetString( "Options.Tilt_disabled" ), worldSkin.label);

		if (GUI.Button (leftTopButtonRect, string.Empty, tiltOption ? worldSkin.customStyles [ 2]
				: worldSkin.customStyles [ 1])) 
		{
			//play audio: button click
			aSources[aSources.Length-1].PlayOneShot (audioButtonClick);

			tiltOption	= !tiltOption;

			if (tiltOption) 
			{
				// turning tilt on also turns the tutorial off and saves that. Turning tilt off
				// does not bring it back.
				showTutorial = false;
				PlayerPrefs.SetInt ("showTutorial", 0);
				PlayerPrefs.Save();
			}
		}

		//HP toggle
		string[] HPString = new string[3]
		{
			LocaManager.GetString( "Options.HPBars_disabled"	),
			LocaManager.GetString( "Options.HPBars_graphical"	),
			LocaManager.GetString( "Options.HPBars_numerical"	)
		};

		GUI.Label (leftBottomLabelRect, HPString[hpDisplaySwitch], worldSkin.label);

		if (GUI.Button (leftBottomButtonRect, string.Empty, worldSkin.customStyles [ 3 + hpDisplaySwitch])) 
		{
			//play audio: button click
			aSources[aSources.Length-1].PlayOneShot (audioButtonClick);
			
			// cycles 0 -> 1 -> 2 -> 0
			hpDisplaySwitch++;
			
			if (hpDisplaySwitch > 2)
			{
				hpDisplaySwitch	= 0;
			}
		}

		//toggle tutorial prompts
		GUI.Label (rightTopLabelRect , showTutorial ? LocaManager.GetString( "Options.Tutorial_enabled" ) 
													: LocaManager.GetString( "Options.Tutorial_disabled" ), worldSkin.label);

		if (GUI.Button (rightTopButtonRect, string.Empty, showTutorial ? worldSkin.customStyles [ 8]
				: worldSkin.customStyles [ 9])) 
		{
			//play audio: button click
			aSources[aSources.Length-1].PlayOneShot (audioButtonClick);

			showTutorial	= !showTutorial;

			// while tilt is on, the tutorial cannot be switched on: it is forced back to false and
			// 0 is saved
			if (!tiltOption)
			{
				if (showTutorial)
				{
					// Save writes at once, so the choice survives the app being closed
					PlayerPrefs.SetInt("showTutorial", 1);
					PlayerPrefs.Save();
				}
				else
				{
					PlayerPrefs.SetInt("showTutorial", 0);
					PlayerPrefs.Save();
				}
			}
			else
			{
				showTutorial	= false;
				PlayerPrefs.SetInt("showTutorial", 0);
				PlayerPrefs.Save();
			}
		}

		//turn the Filmgrain postprocessing effect off and on
		GUI.Label (rightBottomLabelRect, filmGrain ? LocaManager.GetString( "Options.FilmGrain_enabled" ) 
												   : LocaManager.GetString( "Options.FilmGrain_disabled" ), worldSkin.label);

		 // if no image effect support is available, the button is there but does not respond
		if(!NoiseEffect.imageEffectSupoorted)
		{
			// without image effect support the grain is forced off on every pass. The button shows
			// the off style and only plays the click.
			filmGrain	= false;
			CheckForFilmGrain ();
			if (GUI.Button (rightBottomButtonRect, string.Empty, worldSkin.customStyles [7])) 
			{
				//play audio: button click
				aSources[aSources.Length-1].PlayOneShot (audioButtonClick);
			}
		}
		else
		{
			if (GUI.Button (rightBottomButtonRect, string.Empty, filmGrain ? worldSkin.customStyles [6] 
					: worldSkin.customStyles [7])) 
			{
				//play audio: button click
				aSources[aSources.Length-1].PlayOneShot (audioButtonClick);

				filmGrain	= !filmGrain;
				CheckForFilmGrain ();
			}
		}

		if (MainMenuScript.mainMenu)
		{	//OK button
			// in the main menu OK is centred: half the width minus 96 / 2 = 48
			acceptButtonRect	= new Rect	( buttonBarFrame.x			+ buttonBarFrame.width		* 0.5f - buttonBarFrame.height * 0.75f / 2f, 
											  buttonBarFrame.y			                              ,
											  buttonBarFrame.height		* 0.75f					  		,
											  buttonBarFrame.height		* 0.75f 					    );

			if (GUI.Button (acceptButtonRect, string.Empty, worldSkin.customStyles [13])) 
			{
				//play audio: button click
				aSources[aSources.Length-1].PlayOneShot (audioButtonClick);

				// main menu only switches state. Nothing is paused there to resume.
				MainMenuScript.state = MainMenuScript.MenuState.mainMenu;
			}
		}
		else
		{
			//OK button
			if (GUI.Button (acceptButtonRect, string.Empty, worldSkin.customStyles [13])) 
			{
				//play audio: button click
				aSources[aSources.Length-1].PlayOneShot (audioButtonClick);

				//get rid of the options menu
				showOptions = false;

				//allow pause and options buttons again
				GameManager.disableRenderOptionsButton = false;

				// in game OK closes the options and resumes play
				dontDestroyShots	= false;
				GameManager.backPressed						   = false;
				GameManager.gamePaused						   = false;
				GameManager.PauseGame						  (false);

				//restore the options texture
				if (optionsButtonTexture)
				{
					GUI.skin.customStyles[20].normal.background = optionsButtonTexture;
				}
			}

			// the back-to-menu button is drawn only in game
			BackToMainMenu ();
		}
	}

	// <summary>
	// Backs to main menu.
	// in game back button
	// </summary>
	public void BackToMainMenu()
	{
		if (!MainMenuScript.mainMenu)
		{
			if (GUI.Button (backToMainMenu, string.Empty, worldSkin.customStyles [12])) 
			{
				//play audio: button click
				aSources[aSources.Length-1].PlayOneShot (audioButtonClick);

				// from now on DrawOptions returns early until askToLeave is cleared again
				askToLeave = true;

				//restore the options texture
				if (optionsButtonTexture)
				{
					GUI.skin.customStyles[20].normal.background = optionsButtonTexture;
				}
			}
		}
	}

	// set button texture in child script
	public void SetOptionsButtonTexture (Texture2D texture)
	{
		// only stores the texture. The skin is not changed here.
		optionsButtonTexture = texture;
	}

	// if other button texture does not overlap the options texture and removes the title alert
	public void ReferenceToOptionsButtonTexture (Texture2D texture)
	{
		// a missing texture leaves style 20 as it is. GUI.skin may only be used during OnGUI.
		if (texture)
		{
			GUI.skin.customStyles[20].normal.background	= texture;
		}
	}
}
