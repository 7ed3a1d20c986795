/*
 * Shows a continue prompt with a countdown of maxTime seconds. Update turns time since the scene
 * loaded into whole seconds left, which OnGUI uses to pick and hide the countdown frame. Timing
 * out or pressing decline loads the "highscore" scene, while accept rewrites the saved progress
 * and reloads the saved level.
 */
using UnityEngine;

public class ContinueScript : MonoBehaviour 
{
	public Texture2D gfx_continue;
	public Texture2D gfx_countdown;
	
	public float maxTime = 10f;
	public int continuePunishment = 1000;
	
	private float time;
	
	private Rect backgroundRect;
	private Rect continueRect;
	private Rect declineButtonRect;
	private Rect acceptButtonRect;
	private Rect countdownRect;
	private Rect textBoxRect;
	
	private AudioSource mainSource;
	
	private float xPos;
	private int timer;	
	
	
	void Start () 
	{
		// timeSinceLevelLoad follows the time scale, so setting it to 1 keeps the countdown moving
		// in real seconds.
		Time.timeScale = 1f;
		
		mainSource = gameObject.GetComponent<AudioSource>();
		mainSource.volume = 0.4f;
		
		DefineRects();
	
	}
	
	void DefineRects()
	{
		backgroundRect = new Rect( Screen.width * .25f , Screen.height * .4f , Screen.width * .5f , Screen.height * .55f );
		
		continueRect = new Rect( backgroundRect.x , backgroundRect.y , backgroundRect.width , backgroundRect.height * .4f );
		
		declineButtonRect = new Rect( backgroundRect.x + backgroundRect.width * .2f , continueRect.yMax , backgroundRect.width * .1f , backgroundRect.width * .1f );
		
		acceptButtonRect = new Rect( backgroundRect.x + backgroundRect.width * .7f , continueRect.yMax , backgroundRect.width * .1f , backgroundRect.width * .1f );
		
		// Centres a square, as tall as the buttons, in the gap between the two buttons.
		countdownRect = new Rect( declineButtonRect.xMax + ( acceptButtonRect.x - declineButtonRect.xMax ) /2f - acceptButtonRect.height /2f ,  acceptButtonRect.y , acceptButtonRect.height , acceptButtonRect.height );
	
	}
	
	
	void Update () 
	{
		time = maxTime - Time.timeSinceLevelLoad;
		timer = Mathf.FloorToInt(time);
		
		
		if (timer >= 0)
		{
			// Selects a tenth-wide strip of gfx_countdown; with maxTime 10, after 3.4 s time is
			// 6.6, timer is 6 and the strip starts at 0.6.
			xPos = 0f + .1f * timer;
		}
		else
		{
			GameOver();
		}
			
	}
	
	void GameOver()
	{
		Application.LoadLevel("highscore");
	}
	
	void OnContinue()
	{
		ReturnObject SavedInfo = SaveManager.LoadFromPlayerPrefs();
		
		// Keeps the saved score and level, stores 3 as the middle value, and clears the survival
		// bonus before reloading.
		SaveManager.SaveToPlayerPrefs(SavedInfo.score , 3 , SavedInfo.level );
		SaveManager.SaveSurvivalBonusToPlayerPrefs(0);
		
		Application.LoadLevel(SavedInfo.level);
	}
		
	void OnGUI()
	{
		GUI.skin = OptionsScript.worldSkin;
		
		if (timer >= 0)
		{
			GUI.DrawTextureWithTexCoords( countdownRect , gfx_countdown , new Rect( xPos , 0f , .1f , 1f ) );
		}
		
		GUI.DrawTexture( continueRect , gfx_continue );
		
		if ( GUI.Button ( declineButtonRect , string.Empty , OptionsScript.worldSkin.customStyles[28] ) )
		{
			GameOver();
		}
		
		if ( GUI.Button ( acceptButtonRect , string.Empty , GUI.skin.customStyles[13] ) )
		{
			OnContinue();
		}
	}
	
}
