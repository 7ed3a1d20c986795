using UnityEngine;
using System.Collections.Generic;

public class GameManager : MonoBehaviour
{
	private OptionsScript optionScript; // Reference to options
	private ReturnObject returnObject;
	private int value;
	private bool continuedGame;
	private int[] highscores;
	private int totalInvaderLifes;
	private int initialEnemyCount;


	public Texture2D gfx_white;

	private int initialLifes;

	private bool playerIsAlive = true;

	private int bossKilled;

	public GameObject lifeIcons; // model for creating duplicates for showing the players lifes
	public int lifes = 3; // player's lifes

	public int score = 0; // The global score, hm.......

	private int rank;

	private float playerMaxSpeed; // saves the actual value of PlayerBehaviours maxPlayerMovementSpeed
	public float playerMovementSpeed; // read in PlayerBehaviour
	public int shootSpeed; // read in PlayerBehaviour, speed of shot

	public float shotTimer; // Wait shotTimer time normalized to framerate, before player can shoot again (0.25f)
	public bool disableInvaderShots; // Boolean value with which to enable/disable the shooting behaviour of alien-class objects

	// Invader shot timer and invader speed
	public float invaderShotTimer;
	public float invaderSpeed;
	public float speedUpFactor;

	// UFO configuration
	public GameObject Ufo; // Ufo prefab placeholder, drag the Ufo prefab in here to spawn it
	public float UFOspawnTime = 5f; // if there are aliens in the scene, there will be another UFO spawned after these seconds
	private float nextSpawn = 5f;
	
	public GameObject kamikazeInvader;
	public float kamikazeSpawnTime = 10f;
	private float kamikazeNextSpawnTime = 10f;
	private GameObject kamikazeInv;
	
	public GameObject firework; 

	public Texture2D gfx_tutorial; // image with tutorial hints 

	public AudioClip audioFirework;
	public AudioClip audioScoreSound;
	private bool scoreSoundPlayed;

	private int counter = 1;

	public float startUpTime = 3f; // Wait startUpTime seconds normalized to framerate, before game gets started

	// Some global flags

	public static bool gameState = false;
	public static bool disableOptionsView = false;

	// holds actual gamePaused settings
	private static bool m_gamePaused = false; 
	public static bool gamePaused {
		get { return m_gamePaused;}
		set {m_gamePaused = value;}
	}

	// public bools for enemy ufo and kamikaze abilities via options sliders
	public bool UFOHeal;
	public bool UFOSmoke;
	public bool UFODeathray;
	public bool UFOBombs;
	public bool spawnUFO = true;

	private float rectOffset = 3f;

	public bool spawnKamikazeInvader; // bool if spawns or not

	public static int enemyCount = 0; // done by letting each alien add itself to our invaderList!
	public static List<GameObject> invaderList = new List<GameObject>();
	private List<int> highscoreToCalcActualRank = new List<int>();
	private bool getRankUpdate = true;

	public float fakeBorder; // used for setting a fake height border beneath, that's taken by the player position

	public static bool isGameOver = false;
	public static bool inOptions = false;

	// static bool for determine the input back pressed from options script
	public static bool backPressed = false;

	
	public static bool stopUpdatingProjectiles = false;

	public static bool disableRenderOptionsButton = false;
	public static bool youLeave = false;
	public static bool cameFromOptions = false;

	private bool soundHasStarted = false; // checks if sound had already started

	private int surviveBonusPerLevel; // survivalBonus per level
	private int tmpSurvivalBonus;

	private int surviveBonusConverted;

	private PlayerBehaviour player; // player

	// Reference to score
	private int myScore;

	// Score screen
	private bool showScoreScreen;
	
	// Individual scores
	private int firedShots;
	private int missedShots;

	private int ufoScore;
	private int kamikazeScore;
	private int invaderScore;
	private int loadedLevel;

	private int hitPercentage;

	private int scoreThisLevel;

	private int hitPercentageBonus;

	private bool addedPercentageBonus = false;
	private bool addedSurvivalScore = false;
	private bool addedBossScore = false;

	// original for Modern UI:
	private float scoreDisplayTimer = 2f; // Time to wait for starting the score display

	private float timer = 0.25f; // Timer because of recognition issues (else the option menu (for e.g toggleButton) gets opened in the same frame as it was closed first!

	// Sounds
	public AudioClip gameLoopSound;
	private AudioSource[] aSources; // necessary, cuz AddComponent is done dynmically not statically, so just don't try it out!
	private AudioSource fireworkSFX;
	private AudioSource showScoreSFX;

	// Rects
	Rect optionButtonRect;
	Rect comboCounterRect; 
	Rect scoreDisplayRect;
	Rect rankDisplayRect;
	
	Rect mainDisplay;
	Rect levelDisplay;
	Rect leftColumn;
	Rect rightColumn;

	Rect invaderScoreNameDisplay;
	Rect invaderScoreDisplay;

	Rect ufoScoreNameDisplay;
	Rect ufoScoreDisplay;

	Rect hitPercentageNameDisplay;
	Rect survivePercantageNameDisplay;

	Rect survivePercentageDisplay;

	Rect surviveBonusConvertedName;
	Rect surviveBonusConvertedDisplay;

	Rect hitPercentageDisplay;

	Rect percentageBonusNameDisplay;
	Rect percentageBonusDisplay;

	Rect lineOne;

	Rect scoreThisLevelDisplay;

	Rect scoreAllTimeNameDisplay;
	Rect scoreAllTimeDisplay;

	Rect lineTwo;
	Rect lineThree;

	Rect okButton;

	GameObject boss;

	private float loseScreenTimer;

	[HideInInspector]
	public GameObject lifeIconsInstance; // gets used to SetLifeIcons

	private Highscore hScript; // reference to highscore script

	private int index; // needed for calculation 

	private bool calcRanking;

	private void Start() // Initialization / set defalt values
	{
		// Set flags on start
		disableOptionsView = false;

		audio.volume = (AudioListener.volume / 100) * 40f;
		stopUpdatingProjectiles = false;

		// Holding all Audiosources
		aSources = this.gameObject.GetComponents<AudioSource>();
		Debug.Log("Length: " + aSources.Length);

		LoadState(); // Get note about if last save exists

		// setting up  the life icons
		lifeIconsInstance = (GameObject) Instantiate(lifeIcons); // Create a duplicate of the main hearth element
		ResizeLifeIcons(1f);
		SetLifeIcons();

		player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerBehaviour>();

		disableRenderOptionsButton = false;
		optionScript = this.gameObject.GetComponent<OptionsScript>();
		optionScript.CheckForFilmGrain();

		MainMenuScript.mainMenu = false;

		// From level 11 upward, the number shown is one less than the scene index.
		if(Application.loadedLevel >= 11){ // get old value and save it for displaying it correctly in GameOverScreen
			loadedLevel = Application.loadedLevel - 1;
		}
		else{
			loadedLevel = Application.loadedLevel;
		}

		// refactored for new mySQL database!
		hScript = (Highscore) FindObjectOfType(typeof(Highscore));
		int level = Application.loadedLevel;
		if(hScript)
			hScript.GetHighscoreTable(level.ToString(), score.ToString(), surviveBonusPerLevel.ToString());
		else
			Debug.Log("No HighscoreScript attached to Scene!");

		// Clear the invader list and recreate it
		CreateInvaderList();
		// Level 22 is skipped here and gets a fixed total of lives instead of counting the aliens
		// and shields in the scene.
		GetInvaderTotalLifes(22);

		// Set game values
		enemyCount = invaderList.Count; // No more assigning to count var and then setting to enemyCount, just take enemyCount!
		// enemyCount goes down as invaders die. This keeps the starting count for calculations
		// that have to divide by the original number.
		initialEnemyCount = enemyCount; // We need a copy of this value when removing each invader, else each invader gets divided by enemyCount and result of (e.g. 11) is no division by 11 !!!!

		UfoBehaviour.ufoIsAlive = false;

		// Set playerMovement ability and give access to the max speed to pass to the PlayerBehaviour class to link it together
		playerMaxSpeed = playerMovementSpeed;

		optionButtonRect =  new Rect(UIManager.scaledScreenWidth - 128, 0, 128, 128);
		scoreDisplayRect = new Rect(UIManager.scaledScreenWidth * 0.4f, UIManager.scaledScreenHeight * 0.02f, UIManager.scaledScreenWidth * 0.2f, UIManager.scaledScreenWidth * 0.05f);
		rankDisplayRect = new Rect(UIManager.scaledScreenWidth * 0.4f, UIManager.scaledScreenHeight * 0.055f, UIManager.scaledScreenWidth * 0.2f, UIManager.scaledScreenWidth * 0.05f);
		comboCounterRect = new Rect(scoreDisplayRect.xMax, 0, UIManager.scaledScreenWidth * 0.05f, scoreDisplayRect.height);

		float offset = 35f;
		mainDisplay = new Rect(UIManager.scaledScreenWidth * 0.5f - 315, UIManager.scaledScreenHeight * 0.01f, UIManager.scaledScreenHeight * 0.8f , UIManager.scaledScreenHeight * 0.8f);
		levelDisplay = new Rect(mainDisplay.x + mainDisplay.width*0.25f, mainDisplay.y + mainDisplay.height*0.05f, mainDisplay.width*0.5f, mainDisplay.height*0.1f );
		leftColumn = new Rect(mainDisplay.x + offset*2, levelDisplay.yMax, mainDisplay.width*0.5f - offset*2, mainDisplay.height - levelDisplay.height - offset*2);
		rightColumn = new Rect(leftColumn.xMax, levelDisplay.yMax, leftColumn.width, leftColumn.height);

		invaderScoreNameDisplay = new Rect(leftColumn.x, leftColumn.y, leftColumn.width, mainDisplay.height*0.1f);
		invaderScoreDisplay = new Rect(rightColumn.x, rightColumn.y, rightColumn.width, mainDisplay.height*0.1f);

		ufoScoreNameDisplay = new Rect(leftColumn.x, invaderScoreNameDisplay.yMax, leftColumn.width, mainDisplay.height*0.1f);
		ufoScoreDisplay = new Rect(rightColumn.x, invaderScoreDisplay.yMax, rightColumn.width, mainDisplay.height*0.1f);

		hitPercentageNameDisplay = new Rect(leftColumn.x, ufoScoreNameDisplay.yMax, leftColumn.width, mainDisplay.height*0.1f);
		hitPercentageDisplay = new Rect(rightColumn.x, ufoScoreDisplay.yMax, rightColumn.width, mainDisplay.height*0.1f);

		percentageBonusNameDisplay = new Rect(leftColumn.x, hitPercentageNameDisplay.yMax, leftColumn.width, mainDisplay.height*0.1f);
		percentageBonusDisplay = new Rect(rightColumn.x, hitPercentageDisplay.yMax, rightColumn.width, mainDisplay.height*0.1f);

		surviveBonusConvertedName = new Rect(leftColumn.x, percentageBonusNameDisplay.yMax, leftColumn.width, mainDisplay.height*0.1f);
		surviveBonusConvertedDisplay = new Rect(rightColumn.x, percentageBonusDisplay.yMax,rightColumn.width, mainDisplay.height*0.1f);

		lineOne = new Rect(leftColumn.x, surviveBonusConvertedDisplay.yMax, leftColumn.width + rightColumn.width, 2f);

		scoreThisLevelDisplay = new Rect(rightColumn.x, lineOne.yMax + mainDisplay.height*0.05f, rightColumn.width, mainDisplay.height*0.1f);

		scoreAllTimeNameDisplay = new Rect(leftColumn.x, scoreThisLevelDisplay.yMax + mainDisplay.height*0.03f, leftColumn.width, mainDisplay.height*0.1f);
		scoreAllTimeDisplay = new Rect(rightColumn.x, scoreThisLevelDisplay.yMax + mainDisplay.height*0.03f, rightColumn.width, mainDisplay.height*0.1f);

		lineTwo = new Rect(leftColumn.x, scoreThisLevelDisplay.yMax + rectOffset, lineOne.width, 2f);
		lineThree = new Rect(leftColumn.x, lineTwo.yMax + 6f, lineOne.width, 2f);

		Debug.Log("lineTwo " + lineTwo.yMin + " " + lineTwo.yMax);

		okButton = new Rect(mainDisplay.x + mainDisplay.width*0.5f - 48, mainDisplay.yMax + UIManager.scaledScreenHeight*0f, 96, 96);

	}

	private void LoadState() {

		returnObject = SaveManager.LoadFromPlayerPrefs();
	
		score = returnObject.score;
		Debug.Log("loaded score: " + score);


		lifes = returnObject.life;
		initialLifes = lifes;

		surviveBonusPerLevel = returnObject.survivalBonus;
		bossKilled = returnObject.bossKilled;
		Debug.Log ("surviveBonusPerLevel: " + surviveBonusPerLevel);
		Debug.Log ("bossKilled?: " + bossKilled);

	}

	private void CreateInvaderList() {
		
		invaderList.Clear(); // Clear the array
		
		// Grab all invaders
		GameObject[] invaders = GameObject.FindGameObjectsWithTag("Alien");
		
		if(invaders.Length > 0) { // If there are any invaders remaining, add them to the invader array
			
			foreach(GameObject invader in invaders) {
				
				invaderList.Add(invader);	
			}
		}
	}
	
	private void Update()
	{
		if(!StoryStateMachine.displayDialogs){
			if(!soundHasStarted){
				soundHasStarted = true;
				SetLifeIcons();
			}
		}



		if(StoryStateMachine.displayDialogs){
			SetLifeIconsInvisible();
		}
		

			if(Time.timeScale != 0){
				// each 15th update and no more enemies
				if(counter % 15 == 0) { 
					if(enemyCount <= 0 && !UfoBehaviour.ufoIsAlive) {

						if(audio.volume > 0){
							// This loop runs inside one frame, so the music stops at once rather
							// than fading out.
							while(audio.volume > 0){
								audio.volume -= 0.000001f;
							}
						}

						// Play firework sound only if the player is alive at the time the aliens are dead!
						if(fireworkSFX == null && playerIsAlive){

							fireworkSFX = this.gameObject.AddComponent<AudioSource>();
							fireworkSFX.rolloffMode = AudioRolloffMode.Linear;

							if(!fireworkSFX.isPlaying){ // It is better to only play it once or we have to cope with the hairy bug, that the audio automatically fades out after a few seconds, we dont want that!
								fireworkSFX.clip = audioFirework;
								fireworkSFX.loop = true;
								fireworkSFX.Play();
							}

				
			
						}
						

						// Spawn fireworks for cool game-effect
						GameObject gObject = (GameObject) Instantiate(firework);
						gObject.transform.position = new Vector3(Random.Range(Boundaries.left, Boundaries.right), Random.Range(0f, Boundaries.top), 0f);
					}
				}
				counter++;

				if(counter > 1500)
					counter = 1;
				
				// spawn Ufo
				if(spawnUFO && enemyCount > 0 && !UfoBehaviour.ufoIsAlive && Time.time > nextSpawn) {
					
					// Needed if player kills the ufo itsself without a collision with either a bomb shot or the speed bullet!
					GameObject ufoBombs = GameObject.FindGameObjectWithTag("UfoBombs");
					if(ufoBombs)
						Destroy(ufoBombs);

					UfoSpawner();
				}

				// spawn kamikazeInvader
				if(spawnKamikazeInvader && !kamikazeInv && enemyCount > 0 && !KamikazeInvader.kamikazeInvIsAlive && Time.time > kamikazeNextSpawnTime){
					KamikazeInvaderSpawner();
				}
			}

		if(!gamePaused)
		{
			if(cameFromOptions)
			{
				timer -= Time.deltaTime;
				
				if(timer <= 0)
				{
					timer = 0.25f;
				}
			}
		}

		if(!StoryStateMachine.displayDialogs){
			// Escape outside the options opens the leave question. Inside the options it only sets
			// backPressed, and OnGUI closes the menu.
			if(Input.GetKeyDown(KeyCode.Escape)) // no delay, because we will check back if we press the escape key, we use this for having a back button, the options menu is drawn!
			{
				backPressed = true;
				
				if(!inOptions){
					Debug.Log("Escape wurde gedrückt, aber wir sind nicht im OptionsView");
					youLeave = true;
					disableRenderOptionsButton = true; // do not show the options button in main menu too!
				}
				else{
					youLeave = false;
					Debug.Log("Escape wurde gedrückt, aber wir sind IM OptionsView");
				}
			}

		}

		// Detect input for the Options Button
		if(Input.GetMouseButtonUp(0))
		{
			// Mouse y counts up from the bottom while GUI rects count down from the top, so y is
			// flipped before the hit test.
			if(optionButtonRect.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y)) && !StoryStateMachine.displayDialogs)
			{

				Options();
			}
		}

		// Touches
		if(Application.platform == RuntimePlatform.Android && Application.platform == RuntimePlatform.IPhonePlayer)
		{
			if(optionButtonRect.Contains(Input.touches[0].position) && !StoryStateMachine.displayDialogs)
			{
				Options();
			}
		}

		// The rank is calculated once, on the first frame when highscore loading is done.
		if(hScript && getRankUpdate){ // call once!
			if(hScript.GetLoadingRanksRdy()){
				CalculateRank();
				getRankUpdate = false;
			}
		}

		if(lifes != initialLifes){
			initialLifes = lifes;
		}

	}

	public void GameOver()
	{
		isGameOver = true;
		gamePaused = true;
		disableRenderOptionsButton = true;

		// Save the actual level and score, so on continue, the player can play again from that level 
		SaveManager.SaveActualLevelToPlayerPrefs(Application.loadedLevel);
		SaveManager.SaveScoreToPlayerPrefs(score);
	}

	private void Options()
	{
		// Pause the game if we open the options
		gamePaused = true;
		optionScript.showOptions = true;
	}

	private void UfoSpawner() {
		
		// Spawning is skipped while the game is paused or frozen, even when the timer has expired.
		if(Time.timeScale == 0 || gamePaused) { // If there is no game -> EXIT
			
			return;
		}
		
		// Instantiate the ufo
		GameObject ufo = (GameObject) Instantiate(Ufo);
		ufo.transform.position = new Vector3((Boundaries.left * 1.75f), Boundaries.top - ufo.collider.transform.localScale.y / 2, 0f);
	}

	private void KamikazeInvaderSpawner(){
		kamikazeInv = (GameObject) Instantiate(kamikazeInvader); // has to be done constantly, else the other invaders own behaviours will destroy it
		kamikazeInv.transform.position = new Vector3((Boundaries.left * 1.75f), Boundaries.top - kamikazeInv.collider.transform.localScale.y / 2, 0f);
	}

	/// <summary>
	/// Static, so invaders can remove themselves without a reference to this manager.
	/// </summary>
	public static void RemoveInvaderFromBaseInvaderList(GameObject invaderObj) { // the victim we want to remove from the list is either the shooter or the target
		
		if(invaderList.Count > 0 && invaderList.Contains(invaderObj)){
			invaderList.Remove(invaderObj);
		}

	}

	private void NextLevel() {


		// Score and lives are saved with the next level's index before the survival bonus is
		// changed. The bonus is stored separately below.
		SaveManager.SaveToPlayerPrefs(score, lifes, (Application.loadedLevel +1));


		Debug.Log("actual level " + Application.loadedLevel);
		Debug.Log("surviveBonus: " + surviveBonusPerLevel);

		// On level 21 the survival bonus is capped at 100. Example: 95 or more becomes 100, and 90
		// becomes 95.
		if(Application.loadedLevel == 21){
			if(surviveBonusPerLevel >= 95){
				surviveBonusPerLevel = 100;
			}
			else{
				surviveBonusPerLevel += 5;
			}
		}
		else{
			surviveBonusPerLevel += 5;
		}


		// Level 22 is the last one. The bonus goes back to 0 and scene 25 is loaded instead of the
		// next index.
		if(Application.loadedLevel == 22){
			surviveBonusPerLevel = 0; // all levels played - reset and start over
			SaveManager.SaveSurvivalBonusToPlayerPrefs(surviveBonusPerLevel);

			// The hit counter is static and survives the scene load, so it is reset before
			// leaving.
			InvaderBehaviour.hitShotCounter = 0;

			Application.LoadLevel(25);
		}
		else{
			SaveManager.SaveSurvivalBonusToPlayerPrefs(surviveBonusPerLevel);

			InvaderBehaviour.hitShotCounter = 0;

			Application.LoadLevel((Application.loadedLevel +1)); // Load the next level
		}
	}

	// lives:
	private void SetLifeIconsInvisible()
	{
		lifeIconsInstance.transform.GetChild(0).gameObject.SetActive(false);
		lifeIconsInstance.transform.GetChild(1).gameObject.SetActive(false);
		lifeIconsInstance.transform.GetChild(2).gameObject.SetActive(false);
	}

	/// <summary>
	/// Three child icons stand for 1 to 3 lives. At 0 lives the player is destroyed, level and
	/// score are saved, and the game is over. Values above 3 change nothing.
	/// </summary>
	public void SetLifeIcons()
	{
		Debug.Log("Lifes: " + lifes);

		switch(lifes)
		{
		case 0:
			lifeIconsInstance.transform.GetChild(0).gameObject.SetActive(false); // if the player has no health left, dont display any life icons
			lifeIconsInstance.transform.GetChild(1).gameObject.SetActive(false);
			lifeIconsInstance.transform.GetChild(2).gameObject.SetActive(false);

			// The player is looked up by the object name "player", not by its tag as in Start.
			GameObject gObject = GameObject.Find("player");

			if(gObject)
			{
				playerIsAlive = false;
				disableRenderOptionsButton = true; // disable pressing the option button
				DestroyPlayer(gObject);

				Debug.Log("player destroyed");
			}

			GameOver();
			break;
			
		case 1:
			lifeIconsInstance.transform.GetChild(0).gameObject.SetActive(true);
			lifeIconsInstance.transform.GetChild(1).gameObject.SetActive(false);
			lifeIconsInstance.transform.GetChild(2).gameObject.SetActive(false);
			break;
			
		case 2:
			lifeIconsInstance.transform.GetChild(0).gameObject.SetActive(true);
			lifeIconsInstance.transform.GetChild(1).gameObject.SetActive(true);
			lifeIconsInstance.transform.GetChild(2).gameObject.SetActive(false);
			break;
			
		case 3:
			lifeIconsInstance.transform.GetChild(0).gameObject.SetActive(true);
			lifeIconsInstance.transform.GetChild(1).gameObject.SetActive(true);
			lifeIconsInstance.transform.GetChild(2).gameObject.SetActive(true);
			break;
		}
	}
	
	private void ResizeLifeIcons(float size)
	{
		lifeIconsInstance.transform.GetChild(0).localScale = Vector3.one * size;
		lifeIconsInstance.transform.GetChild(1).localScale = Vector3.one * size;
		lifeIconsInstance.transform.GetChild(2).localScale = Vector3.one * size;
	}

	private void ScoreDisplay()
	{
		// Each bonus goes into the score only once behind its own flag, because ScoreDisplay is
		// redrawn on every GUI pass while the summary stays open.
		if(!addedPercentageBonus){
			addedPercentageBonus = true;
			Debug.Log("hitPercentageBonus: " + hitPercentageBonus);
			Debug.Log("(int)hitPercentageBonus: " + hitPercentageBonus);
			score += hitPercentageBonus;
		}

		if(!addedSurvivalScore){
			addedSurvivalScore = true;
			score += surviveBonusConverted;
		}

		// The boss score is added only on level 22, where the summary shows the boss row in place
		// of the invader row.
		if(!addedBossScore && Application.loadedLevel == 22){
			addedBossScore = true;
			Debug.Log("boss score: " + RootBossBehaviour._bossScore);
			score += RootBossBehaviour._bossScore;
		}

		GUI.skin = OptionsScript.worldSkin;
		
		GUIStyle nameDisplayStyle = OptionsScript.worldSkin.customStyles[31];
		GUIStyle valueDisplayStyle = OptionsScript.worldSkin.customStyles[32];

		GUIStyle tmpLevelDisplay = new GUIStyle();
	tmpLevelDisplay.fontSize = nameDisplayStyle.fontSize;
	tmpLevelDisplay.alignment = TextAnchor.MiddleCenter;
	tmpLevelDisplay.normal.textColor = Color.white;
		
		GUI.Box(mainDisplay, string.Empty, OptionsScript.worldSkin.customStyles[14]);
	GUI.Box(levelDisplay, "Level " + loadedLevel, tmpLevelDisplay);
		
		if(Application.loadedLevel == 22){
			GUI.Box(invaderScoreNameDisplay, LocaManager.GetString("ScoreScreen.Boss"), nameDisplayStyle);
			GUI.Box(invaderScoreDisplay, RootBossBehaviour._bossScore.ToString(), valueDisplayStyle);
			
			// The boss-killed flag is written only while the stored value is still 0, so later
			// redraws don't write it again.
			ReturnObject tmpObj = SaveManager.LoadFromPlayerPrefs();
			if(tmpObj.bossKilled == 0){
				SaveManager.SaveBossKilledStatusToPlayerPrefs(1);
			}
		}
		else{
			GUI.Box(invaderScoreNameDisplay, LocaManager.GetString("ScoreScreen.Invader"), nameDisplayStyle);
			GUI.Box(invaderScoreDisplay, invaderScore.ToString(), valueDisplayStyle);
		}
		
		// Without UFO points the hit, bonus and survival rows move up one slot to close the gap,
		// and the line and level score follow them.
		if(ufoScore > 0){
			GUI.Box(ufoScoreNameDisplay, LocaManager.GetString("ScoreScreen.UFO"), nameDisplayStyle);
			GUI.Box(ufoScoreDisplay, ufoScore.ToString(), valueDisplayStyle);
			
			if(surviveBonusConverted > 0){
				lineOne = new Rect(leftColumn.x, surviveBonusConvertedDisplay.yMax + rectOffset, leftColumn.width + rightColumn.width, 2f);
			}
		}
		else{
			hitPercentageNameDisplay = new Rect(leftColumn.x, invaderScoreNameDisplay.yMax, leftColumn.width, mainDisplay.height*0.1f);
			hitPercentageDisplay = new Rect(rightColumn.x, invaderScoreDisplay.yMax, rightColumn.width, mainDisplay.height*0.1f);
			
			percentageBonusNameDisplay = new Rect(leftColumn.x, hitPercentageNameDisplay.yMax, leftColumn.width, mainDisplay.height*0.1f);
			percentageBonusDisplay = new Rect(rightColumn.x, hitPercentageDisplay.yMax, rightColumn.width, mainDisplay.height*0.1f);
			
			surviveBonusConvertedName = new Rect(leftColumn.x, percentageBonusNameDisplay.yMax, leftColumn.width, mainDisplay.height*0.1f);
			surviveBonusConvertedDisplay = new Rect(rightColumn.x, percentageBonusDisplay.yMax,rightColumn.width, mainDisplay.height*0.1f);
			
			lineOne = new Rect(leftColumn.x, surviveBonusConvertedDisplay.yMax, leftColumn.width + rightColumn.width, 2f);
			
			scoreThisLevelDisplay = new Rect(rightColumn.x, lineOne.yMax + mainDisplay.height*0.05f, rightColumn.width, mainDisplay.height*0.1f);
		}
		
		GUI.Box(hitPercentageNameDisplay, LocaManager.GetString("ScoreScreen.HitPercentage"), nameDisplayStyle);
		GUI.Box(hitPercentageDisplay, hitPercentage.ToString() + "%", valueDisplayStyle);
		
		// Without a survival bonus the bonus row takes that row's place, and the separator and
		// level score move up with it.
		if(surviveBonusConverted > 0){
			GUI.Box(surviveBonusConvertedName, LocaManager.GetString("ScoreScreen.SurvivalBonus"), nameDisplayStyle);
			GUI.Box(surviveBonusConvertedDisplay, surviveBonusConverted.ToString(), valueDisplayStyle);
		}
		else{
			percentageBonusNameDisplay = new Rect(leftColumn.x, hitPercentageNameDisplay.yMax, leftColumn.width, mainDisplay.height*0.1f);
			percentageBonusDisplay = new Rect(rightColumn.x, hitPercentageDisplay.yMax, rightColumn.width, mainDisplay.height*0.1f);
			
			lineOne = new Rect(leftColumn.x, percentageBonusNameDisplay.yMax + rectOffset, leftColumn.width + rightColumn.width, 2f);
			
			scoreThisLevelDisplay = new Rect(rightColumn.x, lineOne.yMax + mainDisplay.height*0.05f, rightColumn.width, mainDisplay.height*0.1f);
		}
		
		GUI.Box(percentageBonusNameDisplay, LocaManager.GetString("ScoreScreen.Bonus"), nameDisplayStyle);
		GUI.Box(percentageBonusDisplay, hitPercentageBonus.ToString("F0"), valueDisplayStyle);
		
		GUI.Box(scoreThisLevelDisplay, scoreThisLevel.ToString(), valueDisplayStyle);
		
		GUI.Box(scoreAllTimeNameDisplay, LocaManager.GetString("ScoreScreen.Total"), nameDisplayStyle);
		GUI.Box(scoreAllTimeDisplay, score.ToString(), valueDisplayStyle);
		
		if(gfx_white){
			Debug.Log("lineOne: yMin: " + lineOne.yMin + "yMax: " + lineOne.yMax + "xMin: " + lineOne.xMin + "xMax: " + lineOne.xMax);
			GUI.DrawTexture(lineOne, gfx_white, ScaleMode.StretchToFill, true, 0);
			GUI.DrawTexture(lineTwo, gfx_white, ScaleMode.StretchToFill, true, 0);
			GUI.DrawTexture(lineThree, gfx_white, ScaleMode.StretchToFill, true, 0);
		}
		else{
			Debug.Log("No gfx_white texture assigned!");
		}



		// Rank is recalculated with the final score including the bonuses before NextLevel saves
		// and loads the next scene.
		if(GUI.Button(okButton, string.Empty, OptionsScript.worldSkin.customStyles[13])){
			CalculateRank();
			NextLevel();
		}
	}

	// Gui to draw
	private void OnGUI()
	{		
		GUI.skin = OptionsScript.worldSkin;
		GUI.matrix = UIManager.fontScaleMatrix;

		if(!StoryStateMachine.displayDialogs){
			if(!disableRenderOptionsButton){
				if(GUI.Button(optionButtonRect, string.Empty, OptionsScript.worldSkin.customStyles[20]))
				{
					optionScript.showOptions = true;
					disableRenderOptionsButton = true;
					gamePaused = true;
					backPressed = true;
				}
			}
		}

		GUI.Box(scoreDisplayRect, LocaManager.GetString("GUI.Score") + ": " + score.ToString(), GUI.skin.label); // I18N

		if(rank > 0)
			GUI.Box(rankDisplayRect, LocaManager.GetString("GUI.Rank") + ": " + rank.ToString(), GUI.skin.label);

		Debug.Log("disableOptionsView: " + disableOptionsView);

		if(optionScript.showOptions)
		{
			inOptions = true;
			youLeave = false; // so other else ifs are going to do their call to the functions
			optionScript.DrawOptions();
		}
		else{
			inOptions = false;
		}

		// OnGUI runs several times per frame, so this block and its score formulas are recomputed
		// on every call until the level changes. scoreDisplayTimer is also decreased on each call.
		if(enemyCount <= 0 && !UfoBehaviour.ufoIsAlive && playerIsAlive && !isGameOver) { // If there are no more aliens and player is still alive = We win the game!
			
			PlayerWinsGame(); // Trigger win condition

			disableRenderOptionsButton = true; // player has won, no need to pause
			stopUpdatingProjectiles = true;

			if(player && player.allowPlayerMovement){
				player.AllowPlayerMoveAndFire(false); // disables fire bullets etc and movement
			}



			spawnUFO = false; // no more UFO spawns -> enemyCount <= 0
			
			// Calculate percentage bonus stuff
			if(PlayerBehaviour.shotsFired > 0){
				// Missed shots are the shots fired minus the hits counted by
				// BlockInvaderBehaviour. More hits than shots gives a negative value and a rate
				// above 100, which the clamp below catches.
				float missedFire = PlayerBehaviour.shotsFired - BlockInvaderBehaviour.hitShotCounter;
				// Hit rate as a percentage: total invader and shield lives divided by those lives
				// plus missed shots. Example: 200 lives and 50 missed shots gives m = 1.25 and 100
				// / 1.25 = 80%. If totalInvaderLifes is 0 this divides by zero.
				float m = (totalInvaderLifes + missedFire) / totalInvaderLifes;
				float realPercentage = 100 / m; // get percent out of m

				// Clamped to 1..100, so even a level with no hits shows at least 1% and a bonus of
				// 10.
				if(realPercentage < 1f) // min percent if no shot hit..
					realPercentage = 1f;

				if(realPercentage > 100f) 
					realPercentage = 100f;

				hitPercentage = (int) realPercentage;
			}
			
			// The hit bonus is ten points per percent, so a perfect 100% gives 1000.
			hitPercentageBonus = hitPercentage*10; // 10 x more for hitting (If the player shot perfectly => 100% => Hitbonus of 1000 points * surviveBonus..)


			if(Application.loadedLevel == 22){
				// The boss level bases the survival bonus on the boss score, with the same
				// truncation as the invader formula.
				surviveBonusConverted = RootBossBehaviour._bossScore / 100 *  returnObject.survivalBonus;
				scoreThisLevel = RootBossBehaviour._bossScore + ufoScore + surviveBonusConverted + hitPercentageBonus;

				gamePaused = true;
			}
			else{
				// Calculate level score
				surviveBonusConverted = (invaderScore / 100) * returnObject.survivalBonus;
				scoreThisLevel = invaderScore + ufoScore + surviveBonusConverted + hitPercentageBonus;

			}

			scoreDisplayTimer -= Time.deltaTime;

			if(!scoreSoundPlayed){

				if(showScoreSFX == null){
					Debug.Log("Playing score sound");
					showScoreSFX = this.gameObject.AddComponent<AudioSource>();

					showScoreSFX.rolloffMode = AudioRolloffMode.Linear;
					showScoreSFX.PlayOneShot(audioScoreSound);

					scoreSoundPlayed = true;
				}
			}
			else if(showScoreSFX && !showScoreSFX.isPlaying){
				Debug.Log("Destroying showScoreSFX AudioSource!");
				Destroy(showScoreSFX, 3.0f);
			}

			if(scoreDisplayTimer <= 0) // Let all UI elements move in when game has been won
			{
				ScoreDisplay();
			}

		}
		
		// The leave question has priority. Otherwise Escape closes an open options menu and
		// resumes the game.
		if(youLeave && !cameFromOptions || OptionsScript.askToLeave){
			gamePaused = true;
			optionScript.DrawAreYouSureQuestion();
		}
		else if(Input.GetKeyDown(KeyCode.Escape)){
			if(inOptions){
				optionScript.ReferenceToOptionsButtonTexture(optionScript.optionsTexture); // Reference to the Button again, not very pretty but works, i need the references to the textures (see optionsScript)!!!!!!! :(

				gamePaused = false; 
				PauseGame(false);
				backPressed = false;
				disableRenderOptionsButton = false;
				optionScript.showOptions = false;
				inOptions = false;
			}
		}
		GUI.matrix = Matrix4x4.identity;

	}
	
	private void DestroyPlayer(GameObject player)
	{
		Destroy(player); // Destroy last player life
	}
	
	public float GetSpeedUpFactor(){
		
		return speedUpFactor;
	}
	
	public float GetPlayerMaxSpeed(){
		
		return playerMaxSpeed;
	}
	
	public float GetPlayerSpeed() {
		
		return playerMovementSpeed;
	}
	
	public float GetShotTimer() {
		
		return shotTimer;	
	}
	
	public float GetInvaderSpeed() {
		
		return invaderSpeed;	
	}
	
	public float GetFakeBorder() {
		
		return fakeBorder;	
	}
	
	public float GetInvaderShotTimer() {
		
		return invaderShotTimer;	
	}
	
	public int GetShootSpeed() {
		
		return shootSpeed;	
	}
	
	/// <summary>
	/// Rebuilds the list from the scene on every call, so the result reflects the invaders that
	/// exist right now.
	/// </summary>
	public List<GameObject> GetInvaderList() { // This function gets called by the invaders when they want to know if they are allowed to shoot or not
		
		CreateInvaderList();
		
		return invaderList;
	}
	
	public Rect GetOptionsButtonRect() {
		
		return optionButtonRect;
	}
	
	public void SetPlayerSpeed(float newMovementSpeed) {
		
		playerMovementSpeed = newMovementSpeed;
	}
	
	public void SetUfoTimer(float time) {
		
		nextSpawn = time;
	}

	public void SetKamikazeTimer(float time){
		kamikazeNextSpawnTime = time;
	}
	
	/// <summary>
	/// Adds to the score instead of replacing it, then recalculates the rank.
	/// </summary>
	public void SetScore(int externalScore) {
		
		score += externalScore;

		CalculateRank();
	}
	
	public void SetUfoScore(int externalUFOScore) {
		
		ufoScore += externalUFOScore;
	}
	
	public void SetKamikazeScore(int externalKamikazeScore) {
		
		kamikazeScore += externalKamikazeScore;
	}
	
	public void SetInvaderScore(int externalInvaderScore) {
		
		invaderScore += externalInvaderScore;

	}
	
	/// <summary>
	/// Ranks come from Highscore's static arrays once loading has finished. Before that, this
	/// method changes nothing.
	/// </summary>
	public void CalculateRank() { 


		if(hScript){
			if(hScript.GetLoadingRanksRdy()){
				if(Highscore.ranks.Length > 0){

					// The first call takes the last entry of ranks as the starting rank, then scans as
					// every call does.
					if(rank == 0){
						Debug.Log("Highscore.ranks: " + Highscore.ranks[Highscore.ranks.Length-1]);
						rank = Highscore.ranks[Highscore.ranks.Length-1]; // get last, because it has rank #10 per default
					}
					{ // count up loop through the list and save each rank->score assignment, take the one that is representing the score as in the list!
							Debug.Log("index: " + index);
							// Scans from the last index that matched, so the rank only rises as
							// the score grows.
							for(int i = index; i < Highscore.ranks.Length; i++){
								if(Highscore.rankingScore[i] < score){
									index = i;
									Debug.Log("i / index: " + i);
									// ranks is read from the opposite end to rankingScore, so the
									// two arrays have to be ordered in opposite directions.
									rank = Highscore.ranks[Highscore.ranks.Length-1-i]; // save one place below the current index according to the rankingScore array!
								}
							}

					}
				}
				else{ // get standard rankings for each level here!
					// With no rank data, level 1 shows no rank (0 hides the label) and every other
					// level shows rank 1.
					if(Application.loadedLevel == 1){ // No more highscore entries
						rank = 0;
					}
					else{
						rank = 1;
					}
				}
			}
			else{
				Debug.Log("Cant update rank, not connected to mysql database yet!");
			}
		}
	}
	
	/// <summary>
	/// Only the time scale is changed here. The gamePaused flag is set separately.
	/// </summary>
	public static void PauseGame(bool pause)
	{
		if(pause)
		{
			Time.timeScale = 0;
		}
		else if(Time.timeScale != 1)
		{
			Time.timeScale = 1;
		}
	}
	
	/// <summary>
	/// The time scale is reset so the win screen timers and fireworks keep running.
	/// </summary>
	public static void PlayerWinsGame() // This method gets called on winning the game
	{
		
		PauseGame(false);
		
		gamePaused = false;
	}

	// Invader totals lifes, counted at start of game!
	public void GetInvaderTotalLifes(int ignoreLevel){
		if(Application.loadedLevel != ignoreLevel){
			
			GameObject[] arrAliens = GameObject.FindGameObjectsWithTag("Alien");
			GameObject[] arrShields = GameObject.FindGameObjectsWithTag("Shield");
			
			if(arrAliens.Length > 0) { // If there are any invaders remaining, add them to the invader array
				
				foreach(GameObject a in arrAliens) {
					// Every object tagged "Alien" must carry a BlockInvaderBehaviour, or this line
					// throws.
					totalInvaderLifes += a.GetComponent<BlockInvaderBehaviour>().lifes;
				}
			}
			// Shields add bonus life points, too!
			if(arrShields.Length > 0){
				foreach(GameObject s in arrShields){
					totalInvaderLifes += s.GetComponent<ShieldScript>().shieldStrength;
				}
			}
			Debug.Log("totalInvaderLifes " + totalInvaderLifes);
		}
		else{
			// Hardcoded total for the boss level, taken from the breakdown given in the existing
			// comment.
			totalInvaderLifes = 262; // hardcode for boss level! - boss + 22*3 gattei + 4*19 shields (1 barrier) + 6*5 + 6*8 = 262
		}
	}
}
