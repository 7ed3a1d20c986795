/*
 * Drives the player's tank each frame: it reads keyboard, tilt or touch input, moves the tank
 * within Boundaries, fires through PlayerShotManager and runs the engine and electric sounds.
 * Start caches the managers and lays out the touch rectangles that Update tests and OnGUI draws.
 * Fire and Update share nextFire and showEnergyBall, so a shot is only possible once the
 * energy-ball child is shown again after the shot timer runs out. OnTriggerEnter handles hits: it
 * spends a life through GameManager, animates the matching life icon, makes the collider solid for
 * 2 seconds and, while lives remain, re-centres the tank.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerBehaviour : MonoBehaviour {
    
    PlayerShotManager shotManager;
    InvaderShotManager invaderShotManager;
    GameManager gameManager;
    /// <summary>
    /// Time.time before which no new shot is allowed; Fire sets it and Update compares against it
    /// to hide or show the energy ball.
    /// </summary>
    float nextFire;
    /// <summary>
    /// Per-frame x step, rebuilt in every unpaused Update from deltaTime and the player speed, and
    /// zero while allowPlayerMovement is false.
    /// </summary>
    Vector3 moveVector;
	public AudioClip engineSound;
    public AudioClip sound_Shoot;
    public AudioClip explosionSound;
    Rect leftButton;
    Rect rightButton;
    Rect fireButtonTop;
    Rect fireButtonBottom;
    Rect optionsButton;
    int shotCounter;
    public GameObject explosion;
    public GameObject lifeIconExplosion;
    public AudioClip electricTankClip;
    /// <summary>
    /// Shared counter: reset in Start, raised per shot, and lowered by ShieldScript when a shield
    /// absorbs a shot.
    /// </summary>
    public static int shotsFired = 0;
    public bool allowPlayerMovement = true;
	
    /// <summary>
    /// Filled once in Update from the first three children of gameManager.lifeIconsInstance;
    /// PlayLifeIconExplode indexes it by the remaining life count.
    /// </summary>
    Transform[] lifeIcon = new Transform[3];
    
    /// <summary>
    /// Hands the exploding icon's position from PlayLifeIconExplode to the WaitFor coroutine.
    /// </summary>
    Vector3 position;
    public static bool activatePlayer;
    /// <summary>
    /// First child of child 1; Update shows it only when the next shot is ready.
    /// </summary>
    Transform energyBall;
    
    private void Awake() {
        if(Application.loadedLevel == 16) {
            transform.GetChild(3).gameObject.SetActive(false);
        }
    }
    
    private void Start() {
        // Child 0 is read as the smoke particle; the same child index is hidden on death and
        // during a reset.
        smokeParticle = transform.GetChild(0);
        if(smokeParticle) {
            pSys = smokeParticle.GetComponent<ParticleSystem>();
        }
        // shotsFired is static, so it is cleared here for each new player instance.
        shotsFired = 0;
        allowFiring = true;
        invaderShotManager = (InvaderShotManager)FindObjectOfType(typeof(InvaderShotManager));
        shotManager = (PlayerShotManager)FindObjectOfType(typeof(PlayerShotManager));
        gameManager = (GameManager)FindObjectOfType(typeof(GameManager));

        // Touch areas use GUI coordinates with the origin at top-left. fireButtonTop is a strip as
        // tall as 10% of the screen width, and fireButtonBottom starts below it and spans 68% of
        // the height. On a 1000x600 screen the fire area covers y 100..508, and the move buttons
        // cover y 510..600, split at x=500.
        fireButtonTop = new Rect(0, 0, Screen.width * 0.9f, Screen.width * 0.1f);
        fireButtonBottom = new Rect(0, fireButtonTop.yMax, Screen.width, Screen.height * 0.68f);
        leftButton = new Rect(0, Screen.height * 0.85f, Screen.width * 0.5f, Screen.height * 0.15f);
        rightButton = new Rect(Screen.width * 0.5f, Screen.height * 0.85f, Screen.width * 0.5f, Screen.height * 0.15f);

        buttonWidth = Screen.width * 0.1f;
        // Square areas of side buttonWidth in the bottom corners of fireButtonBottom; in the
        // 1000x600 example both are 100x100 at y 408..508.
        fireButtonLeft = new Rect(0, fireButtonBottom.yMax - buttonWidth, buttonWidth, buttonWidth);
        fireButtonRight = new Rect(Screen.width - buttonWidth, fireButtonBottom.yMax - buttonWidth, buttonWidth, buttonWidth);

        Transform ball = gameObject.transform.GetChild(1);
        if(ball) {
            energyBall = ball.transform.GetChild(0);
        }
        // The tank starts with the ghost child hidden and no electric loop playing.
        SwitchTankElectroGostOnOff(false);
		// A dedicated source for the engine loop, separate from the audio component used for
		// one-shot effects.
		aSource = gameObject.AddComponent<AudioSource>();
		aSource.rolloffMode = AudioRolloffMode.Linear;
    }

    //Methods for Movement
    void MoveLeft() {
        // The boundary is checked before the step, so the tank can end up to one moveVector past
        // Boundaries.left; at the limit only the animation stops.
        if(transform.position.x > Boundaries.left) {
				// Engine pitch rises by 0.02 per moving frame until it reaches 0.5 plus the step
				// size; for a step of 0.08 it stops near 0.58.
				float audioLimit = 0.5f + moveVector.x;
				if(aSource.pitch < audioLimit) {
					aSource.pitch += 0.02f;
				}
				transform.position -= moveVector;
                animation.Play("TankMoveLeft");
        } else {
            animation.Stop("TankMoveLeft");
        }
    }
    
    void MoveRight() {
        // Mirror of MoveLeft for the right boundary, with the same pitch rise.
        if(transform.position.x < Boundaries.right) {
				float audioLimit = 0.5f + moveVector.x;
				if(aSource.pitch < audioLimit) {
					aSource.pitch += 0.02f;
				}
				transform.position += moveVector;
                animation.Play("TankMoveRight");
        } else {
            animation.Stop("TankMoveRight");
        }
    }
    void MoveAccelerator() {
        float h = Input.acceleration.x;
        // Tilt under 0.05 either way is a dead zone; beyond it only the sign picks a direction, so
        // every tilt moves the tank at the same speed.
        if(h > 0.05f || h < -0.05f) {
            h = 0;
            if(Mathf.Sign(Input.acceleration.x) == -1) {
                MoveLeft();
            } else {
                MoveRight();
            }

        }
    }

    //Method for firering torpedos
    void Fire() {
        // All three must hold: firing allowed, at least 0.1 s past nextFire, and the energy ball
        // shown. With a shot timer of 0.5 at t=10, nextFire becomes 10.5 and the next shot can
        // come after 10.6.
        if (allowFiring && Time.time > (nextFire + 0.1f) && showEnergyBall) {
            shotsFired++;
            nextFire = Time.time + gameManager.GetShotTimer();
            // The shot spawns at the tank position; PlayerShotManager moves it and removes it
            // later.
            shotManager.ShotCreation(transform.position);
			animation.Play("TankAttack_01");
			shotCounter++;
			audio.PlayOneShot(sound_Shoot);

        }
    }

    void Update() {
        // Nothing runs while paused, including the energy-ball and ghost checks below.
        if(GameManager.gamePaused == false) {
            if(StoryStateMachine.displayDialogs == false) {
				// Restarts the engine loop whenever it has stopped and no dialog is shown,
				// resetting pitch to the 0.5 base that movement raises.
				if(aSource != null && aSource.isPlaying == false) {
					aSource.clip = engineSound;
					aSource.volume = AudioListener.volume;
					aSource.loop = true;
					aSource.pitch = 0.5f;
					aSource.Play();
				}
                // A null lifeIcon[0] means the icons are not cached yet; once they are, this block
                // does nothing.
                if (gameManager.lifeIconsInstance != null && lifeIcon[0] == null) {
                    for (int i = 0; i < lifeIcon.Length; i++) {
                        lifeIcon[i] = gameManager.lifeIconsInstance.transform.GetChild(i);
                        lifeIcon[i].localScale = Vector3.one;
                    }
                }
            }
           
			if(allowPlayerMovement){
				// Scaling by deltaTime keeps distance per second constant whatever the frame rate.
				moveVector = new Vector3(Time.deltaTime * gameManager.GetPlayerSpeed(), 0, 0);
			} else {
				moveVector = Vector3.zero;
			}
			
           
            // Input is ignored while timeScale is zero.
            if (Time.timeScale != 0) {
                //Mobile Controls
                if (OptionsScript.tiltOption && MainMenuScript.mobile) {
                    // A zero step means movement is blocked, so tilt is not read.
                    if (moveVector != Vector3.zero) {
                        MoveAccelerator();
                    }
                    //Fire action allowed at any position on the screen
                    //Fire Torpedo if screen is touched however its the fastest way I found to hit the ufo 
                    foreach (Touch touch in Input.touches) {
                        // Every touch that is not ending fires; Fire's own time check stops
                        // several touches in one frame from firing more than once.
                        if (touch.phase != TouchPhase.Canceled && touch.phase != TouchPhase.Ended) {
                            Fire();
                        }
                    }
                }

                //Desktop Buttons for Debug
                if(!MainMenuScript.mobile) {            
                //A and D for Left/Right
                if (Input.GetKey(KeyCode.A)) {
                    MoveLeft();
                } else {
                    animation.Stop("TankMoveLeft");
                }
                if (Input.GetKey(KeyCode.D)) {
                    MoveRight();
                } else {
                    animation.Stop("TankMoveRight");
                }
                if (Input.GetKey(KeyCode.Space)) {
                    Fire();
                } else {
                    animation.Stop("TankAttack_01");
                }
            }
			// Pitch decays by 0.02 per frame back toward 0.5 whenever the per-frame step is at
			// most 0.1.
			if(moveVector.x <= 0.1f) {
				if(aSource.pitch > 0.5f) {
					aSource.pitch -= 0.02f;
				}
			}
                //Otherwise button controls
                if (!OptionsScript.tiltOption && StoryStateMachine.displayDialogs == false) {
                    foreach (Touch touch in Input.touches) {
                        if (touch.phase != TouchPhase.Canceled && touch.phase != TouchPhase.Ended) {

                            // Touch positions have their origin at bottom-left while the Rects use
                            // top-left, so y is flipped: on a 600-high screen a touch at y=50 is
                            // tested as y=550, inside the move buttons.
                            if (fireButtonLeft.Contains(new Vector2(touch.position.x, Screen.height - touch.position.y)) ||
                                fireButtonRight.Contains(new Vector2(touch.position.x, Screen.height - touch.position.y)) ||
                                fireButtonBottom.Contains(new Vector2(touch.position.x, Screen.height - touch.position.y))) {

                                Fire();
                            }

                            // Move buttons act only while movement is allowed; several touches can
                            // move and fire in the same frame.
                            if (moveVector != Vector3.zero) {
                                if (leftButton.Contains(new Vector2(touch.position.x, Screen.height - touch.position.y))) {

                                    MoveLeft();
                                }

                                if (rightButton.Contains(new Vector2(touch.position.x, Screen.height - touch.position.y))) {

                                    MoveRight();
                                }
                            }
                        }
                    }
                }
            }
			
			// Hides the energy ball until nextFire passes and shows it afterwards. showEnergyBall
			// mirrors this, so Fire is blocked while the ball is hidden, and both are changed only
			// when the energyBall child exists.
			if(Time.time < nextFire) {
				if (energyBall) {
					showEnergyBall = false;
					energyBall.gameObject.SetActive(false);
				}
			} else {
				StartCoroutine(WaitForNextShot());
				if (energyBall) {
					energyBall.gameObject.SetActive(true);
					showEnergyBall = true;
				}
			}
			
			// Looks up the bomb sphere by name every frame and turns the ghost effect off once
			// none exists.
			if(!GameObject.Find("BombSphere(Clone)")) {
				SwitchTankElectroGostOnOff(false);
			}
        }
    }
    
    public Vector3 GetPlayerPosition(){
        return transform.position;
    }

    public void SwitchTankElectroGostOnOff(bool on) {
        // If the tank_ghost_01 child is missing, nothing happens, audio included.
        Transform obj = transform.FindChild("tank_ghost_01");
        if(obj != null) {
            if(on) {
                obj.gameObject.SetActive(true);
                // playElectricClip stops repeated calls from adding a second looping source.
                if(!playElectricClip) {
                    playElectricClip = true;
                    electricTankSource = gameObject.AddComponent<AudioSource>();
                    electricTankSource.rolloffMode = AudioRolloffMode.Linear;
                    electricTankSource.loop = true;
                    electricTankSource.clip = electricTankClip;
                    electricTankSource.Play();
                }
            } else {
                obj.gameObject.SetActive(false);
                if(electricTankSource) {
                    electricTankSource.Stop();
                    playElectricClip = false;
                    // The source is removed outright, so the next switch-on builds a new one.
                    DestroyImmediate(electricTankSource);
                }
            }
        }
    }

    private void OnTriggerEnter(Collider shot) {
        // Enemy weapons cost a life only while the mesh collider is a trigger; Invincibility
        // clears that flag for 2 seconds after each hit.
        if(shot.tag == "EnemyWeapon" && GetComponent<MeshCollider>().isTrigger) {
            Debug.Log("got hitted by enemy");
            Debug.Log("lifes before: " + gameManager.lifes);
            StartCoroutine(Invincibility());
            GameObject tmpObj = (GameObject)Instantiate(explosion);
            audio.PlayOneShot(explosionSound);
            // The explosion is placed 0.5 units lower in z than the tank.
            tmpObj.transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z - 0.5f);
            // Marks the shot so that InvaderShotManager's next UpdateShots removes it from its
            // list.
            invaderShotManager.ShotSetter(shot.gameObject);
            // Lives fall before the icon animation so that PlayLifeIconExplode gets the remaining
            // count: from 3 lives it becomes 2, and lifeIcon[2] explodes.
            gameManager.lifes -= 1;
            Debug.Log("lifes: " + gameManager.lifes);
            PlayLifeIconExplode();
            if(gameManager.lifes > 0) {
                StartCoroutine(ResetPlayerPosition());
            }
            // Out of lives: firing stops and children 0 to 3 are hidden, and no reset coroutine
            // runs.
            if(gameManager.lifes <= 0) {
                allowFiring = false;
                gameObject.transform.GetChild(0).gameObject.SetActive(false);
                gameObject.transform.GetChild(1).gameObject.SetActive(false);
                gameObject.transform.GetChild(2).gameObject.SetActive(false);
                gameObject.transform.GetChild(3).gameObject.SetActive(false);
            }
            // Objects named ufo_weapon_01 are not destroyed here.
            if(shot.gameObject.name != "ufo_weapon_01") {
            	Destroy(shot.gameObject);
			}
        }
        
        // Touching an object tagged Alien or Shield ends the game at once, whatever the collider
        // state.
        if(shot.tag == "Alien" || shot.tag == "Shield") {
            gameManager.GameOver();
        }
    }

    private void PlayLifeIconExplode() {
        float scaleFactor = 1.5f;
        // The remaining life count picks the icon: for 2, 1 or 0 that icon is scaled up by 1.5 and
        // its position is stored for WaitFor, and any other count does nothing. lifeIcon must
        // already have been filled by Update.
        switch (gameManager.lifes) {
            case 0:
                Debug.Log("Case 0");
                lifeIcon[0].localScale = new Vector3(scaleFactor, scaleFactor, scaleFactor);
                position = lifeIcon[0].position;
                StartCoroutine(WaitFor());
                break;
            case 1:
                Debug.Log("Case 1");
                lifeIcon[1].localScale = new Vector3(scaleFactor, scaleFactor, scaleFactor);
                position = lifeIcon[1].position;
                StartCoroutine(WaitFor());
                break;
            case 2:
                Debug.Log("Case 2");
                lifeIcon[2].localScale = new Vector3(scaleFactor, scaleFactor, scaleFactor);
                position = lifeIcon[2].position;
                StartCoroutine(WaitFor());
                break;
        }
    }

    IEnumerator WaitForNextShot() {
        yield return new WaitForSeconds(0.2f);
    }

    IEnumerator WaitFor() {
        Debug.Log("waiting...");
        // After 0.65 s the GameManager redraws the icons, and the explosion effect appears where
        // the scaled icon was.
        yield return new WaitForSeconds(0.65f);
        gameManager.SetLifeIcons();
        Instantiate(lifeIconExplosion, position, Quaternion.identity);
        Debug.Log("waited for 1.5sec...");
    }
    
    IEnumerator Invincibility() {
        // For 2 seconds the collider is solid instead of a trigger. A trigger hitter still enters
        // it, so OnTriggerEnter takes no life while it is solid.
        GetComponent<MeshCollider>().isTrigger = false;
        yield return new WaitForSeconds(2);
        GetComponent<MeshCollider>().isTrigger = true;
    }
    
    IEnumerator ResetPlayerPosition() {
        Debug.Log("reset player...");
        // The flag can be read through GetResettingPlayerStatus for the length of the 0.8 s wait.
        ressetingPlayerPos = true;
        allowFiring = false;
        gameObject.transform.GetChild(0).gameObject.SetActive(false);
        gameObject.transform.GetChild(1).gameObject.SetActive(false);
        gameObject.transform.GetChild(2).gameObject.SetActive(false);
        gameObject.transform.GetChild(3).gameObject.SetActive(false);
        
        yield return new WaitForSeconds(0.8f);
        // Centres the tank on x and z and keeps its height.
        transform.position = new Vector3(0,transform.position.y,0);
        // Children 0, 1 and 3 come back, while child 2 stays hidden.
        gameObject.transform.GetChild(0).gameObject.SetActive(true);
        gameObject.transform.GetChild(1).gameObject.SetActive(true);
        gameObject.transform.GetChild(3).gameObject.SetActive(true);
        ressetingPlayerPos = false;
        allowFiring = allowPlayerMovement; // a won level has taken both away
        Debug.Log("Player resetted");
        
    }

    void OnGUI() {
        // The buttons are drawn only as overlays, while the tutorial flag is 1, play is active
        // with enemies left and no ufo is alive. Their return values are ignored because Update
        // reads the touches itself.
        if (GameManager.isGameOver == false && GameManager.gamePaused == false 
            && GameManager.backPressed == false && PlayerPrefs.GetInt("showTutorial") == 1 
            && GameManager.enemyCount > 0 && !UfoBehaviour.ufoIsAlive) {
            GUI.Button(leftButton, string.Empty, gradientStyleLeft);
            GUI.Button(rightButton, string.Empty, gradientStyleRight);
            GUI.Button(fireButtonBottom, string.Empty, gradientBottomUp);
        }
    }
    
    public bool GetResettingPlayerStatus(){
        return ressetingPlayerPos;
    }

    public void AllowPlayerMoveAndFire(bool allowed){
        // Sets both allowPlayerMovement and allowFiring to the given value.
        if(allowed) {
            if(allowPlayerMovement == false) {
                allowPlayerMovement = true;
            }
            if(allowFiring == false) {
                allowFiring = true;
            }
        } else {
            if(allowPlayerMovement == true) {
                allowPlayerMovement = false;
            }
            if(allowFiring == true) {
                allowFiring = false;
            }
        }
    }
	
	Transform smokeParticle;
	ParticleSystem pSys;
	public GUIStyle gradientStyleLeft;
	public GUIStyle gradientStyleRight;
	public GUIStyle gradientBottomUp;
    Rect fireButtonLeft;
    Rect fireButtonRight;
	float buttonWidth;
	/// <summary>
	/// showEnergyBall gates Fire; ressetingPlayerPos is true only during ResetPlayerPosition's
	/// wait.
	/// </summary>
	bool showEnergyBall, ressetingPlayerPos;
    /// <summary>
    /// Start sets this to true; it is cleared on death, during a reset and through
    /// AllowPlayerMoveAndFire.
    /// </summary>
    public bool allowFiring = false;
	/// <summary>
	/// aSource carries the engine loop; electricTankSource exists only while the ghost effect is
	/// on.
	/// </summary>
	AudioSource aSource, electricTankSource;
    bool playElectricClip = false;

}
