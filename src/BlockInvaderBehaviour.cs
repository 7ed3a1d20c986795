/*
 * Runs one block invader in a formation that shares its movement through static fields. Each
 * invader moves sideways at the shared speed; when one reaches a side boundary it sets the static
 * hit flag. The first LateUpdate of the frame then reverses the direction for every invader and
 * starts a descent of linespacing units, during which all of them move straight down. An invader
 * reaching the bottom ends the game. Player shots take a life; a kill scores points and speeds up
 * the whole formation, while a non-lethal hit plays a grow-and-shrink pulse. An invader given a
 * target through SetInvaderToHeal gains a life every 3.5 seconds until it is at full lives.
 */
using System.Collections.Generic;
using UnityEngine;

public class BlockInvaderBehaviour : MonoBehaviour {

	public int lifes = 1;
	public int id;
	public int maxlifes;
	public int scoreValue = 50;
	public GameObject hitParticleInvader;
	public GameObject healParticle;
	GameObject particle; 
	GameObject invaderHittedParticle;
	private static PlayerShotManager shotManager;
	private static GameManager gameManager;
	static private float movementSpeed;
	private float lineBreakHight;
	public float linespacing = 1f;
	static private bool hit;
	static private bool updatedThisFrame;
	static private float descendingDelta;
	static private bool isRight = true;
	public static int hitShotCounter;

	public float scaleSpeed = 20f;
	public float scaleFactor = 0.005f;
	private bool scaleBig = true;
	
	private bool shieldGotHit;
	private bool isPlaying;
	private bool shield;
	private bool hittedButNotKilled;
	private Vector3 initialScale;
	public GameObject explosion;    
	public GameObject shieldExplosion;
	public AudioClip shieldExplosionSound;
	public AudioClip invaderExplosionSound;
	public Texture2D hpBarTexture;

	private List<GameObject> invaderListToHeal = new List<GameObject>();

	private GameObject invaderToHeal;

	private bool spawnHealParticle = true;
	
	private float timer = 3.5f;
	
	private bool initialSpawnUfoStatus;

	void Start () {
		// Static counter, so every invader's Start resets it to zero for the whole formation.
		hitShotCounter = 0;
        // This overrides any value set in the Inspector; healing stops at 5 lives.
        maxlifes = 5;
        
		// The managers are static and found only while still null, so the search runs only for the
		// first invader to start.
		if (shotManager == null) {
			shotManager = (PlayerShotManager)FindObjectOfType(typeof(PlayerShotManager));
		}
		if (gameManager == null) {
			gameManager = (GameManager)FindObjectOfType(typeof(GameManager));
		}
		
		initialSpawnUfoStatus = gameManager.spawnUFO;
		
		// Static and recomputed by every invader's Start; for example, an invaderSpeed of 5 gives
		// 5 / 100 * 60 = 3 units per second.
		movementSpeed = gameManager.invaderSpeed/100f*60f;
		initialScale = gameObject.transform.localScale;

	}

	void Update () {
		// Because Unity runs every Update before any LateUpdate, clearing the flag here lets only
		// the first LateUpdate of the frame apply direction changes and the descent countdown.
		updatedThisFrame = false;
		if (GameManager.gamePaused) return;

		// While a descent is pending, invaders only move down and never sideways, so the whole row
		// drops together.
		if (descendingDelta > 0) {
			transform.Translate(0, -movementSpeed * Time.deltaTime, 0);
			
			// Game over comes 1.5 invader heights plus the fake border above the bottom;
			// Destroy(this) removes only this component, so the invader stays visible but stops
			// moving.
			if (transform.position.y <= Boundaries.bottom + (transform.localScale.y * 1.5f) + gameManager.GetFakeBorder()) {
				gameManager.GameOver();
				Destroy(this);
			}
		} else {
			float direction = isRight ? movementSpeed : -movementSpeed;
			transform.Translate(new Vector3(direction * Time.deltaTime, 0f,0f));

			float limit = 0f;

			if (isRight) {
				// The limit keeps the invader's edge, not its centre, inside the boundary; for
				// example, with a right boundary of 8 and a width of 1, the limit is 7.5.
				limit = Boundaries.right - transform.localScale.x / 2;
				if (transform.position.x >= limit) {
					OnHitBorder(limit);
				}
			} else {
				limit = Boundaries.left + transform.localScale.x / 2;
				if (transform.position.x <= limit ) {
					OnHitBorder(limit);
				}
			}
		}
		
		// The AudioSource is added first because PlayInvaderSound only plays through an existing
		// source; isPlaying is never cleared in this class, so the sound plays once per invader.
		if(shieldGotHit && !isPlaying) {
			isPlaying = true;
			AudioSource source = gameObject.AddComponent<AudioSource>();
			source.rolloffMode = AudioRolloffMode.Linear;
			PlayInvaderSound(gameObject, shieldExplosionSound, AudioListener.volume,false);
		}
		
		if(hittedButNotKilled) {
			VisualFeedbackInvaderHitted(scaleSpeed,scaleFactor);
		}
		
		// The heal particle is spawned once; each time the 3.5 second timer expires one life is
		// added, so going from 3 to 5 lives takes about 7 seconds. At full lives the particle is
		// removed and invaderToHeal is cleared, so SetInvaderToHeal can accept a new target.
		if(invaderToHeal != null) {	
			timer = timer - Time.deltaTime;
			if(spawnHealParticle) {
				HealParticle();
				spawnHealParticle = false;
			}
			if(lifes < maxlifes) {
				if(timer <= 0) {
					lifes = lifes + 1;
					timer = 3.5f;
				}
			} else {
				Destroy(particle);
				invaderToHeal = null;
				spawnHealParticle = true;
			}
			
		}
	}
	
	/// <summary>
	/// Clamping x to the limit keeps the invader from drifting past the border in the frame before
	/// the shared direction flips.
	/// </summary>
	private void OnHitBorder(float _limit) {
		hit = true;
		Vector3 pos = transform.position;
		pos.x = _limit;
		transform.position = pos;
	}
		
	void LateUpdate () {
		
		if (GameManager.gamePaused) return;

		// The descent counter falls by the same movementSpeed times deltaTime that Update moves
		// each invader down, so it tracks the remaining distance. It is clamped at zero and
		// refilled after the decrement, so a new turn starts with the full linespacing.
		if (!updatedThisFrame) {
			descendingDelta -= Time.deltaTime * movementSpeed;
			descendingDelta = Mathf.Max(0, descendingDelta);
 
			if (hit) {
				Debug.Log("change dir and descend");

				isRight = !isRight;
				descendingDelta = linespacing;
				hit = false;
			}
		}
		updatedThisFrame = true;
	}
	
	private void OnGUI() {
		
		// GUI coordinates have their origin at the top left, so the screen y is flipped with
		// Screen.height, and the display sits 50 pixels above the invader.
		Vector3 invaderBarPos = Camera.main.WorldToScreenPoint(this.transform.position);
		Vector2 guiPos = GUIUtility.ScreenToGUIPoint(invaderBarPos);
		
		float offsetFactor = 5f;
		
		if(OptionsScript.hpDisplaySwitch > 0 && !StoryStateMachine.displayDialogs) {
			// The bar is 5 pixels wide per life and centred on the invader; for example, 4 lives
			// give a 20-pixel bar starting 10 pixels left of its centre.
			if(OptionsScript.hpDisplaySwitch == 1) {
				//bar
				Rect barPosition = new Rect(guiPos.x-lifes*offsetFactor/2, Screen.height - guiPos.y - 50, lifes*offsetFactor, 5);
				GUI.DrawTexture(barPosition, hpBarTexture, ScaleMode.StretchToFill);
			}
			if(OptionsScript.hpDisplaySwitch == 2) {
				//numbers
				Rect labelPosition = new Rect(guiPos.x, Screen.height - guiPos.y - 50, 50, 32);
				GUI.skin.label.fontSize = 20;
				GUI.skin.label.fontStyle = FontStyle.Bold;
				GUI.Label(labelPosition, lifes.ToString());
			}
		}
	}
	
	void OnTriggerEnter(Collider shot) {
		// A shot that was deactivated earlier in this frame is ignored, so a single shot cannot
		// damage two invaders.
		if (!shot.gameObject.activeInHierarchy) {
			Debug.Log ("shot is already dead, maybe hit something else this frame?");
			return;
		}
							
		// Shielded invaders take no damage here, and SetShieldStatus also turns off their
		// collider.
		if(shot.tag == "Player" && !shield) {
			lifes--;
			
			shotManager.ShotSetter(shot.gameObject);
			
			if(lifes <= 0) {
				hitShotCounter = hitShotCounter + 1;
				GameManager.RemoveInvaderFromBaseInvaderList(gameObject);
				
				if(InvaderShotManager.injuredInvadersList.Contains(gameObject)) {   
					InvaderShotManager.injuredInvadersList.Remove(gameObject);
				}
				
				GameObject newExplosion = (GameObject)GameObject.Instantiate(explosion);
				PlayInvaderSound(newExplosion, invaderExplosionSound, AudioListener.volume,false);
				newExplosion.transform.position = transform.position;
				gameManager.SetInvaderScore(scoreValue);
				gameManager.SetScore(scoreValue);
				
				GameManager.enemyCount--;

				float speedUpFactor = gameManager.GetSpeedUpFactor();
				
				// The increase is 1.5 times the speed-up factor and lands in the static speed, so
				// every invader speeds up; for example, a factor of 0.2 adds 0.3 units per second.
				movementSpeed = movementSpeed + speedUpFactor+(speedUpFactor/2);
				
				if(newExplosion)
				{
					Destroy(newExplosion, 0.5f);
					Destroy(this.gameObject);
				}
				
			} else {		//PLAYER SHOT HITS INVADER BUT DOESNT KILL IT,INVADER BECOMES BIGGER!
				Debug.Log("hittedButNotKilled: " + hittedButNotKilled);
				hittedButNotKilled = true;
				Debug.Log("hittedButNotKilled2: " + hittedButNotKilled);
				
				PlayerBehaviour.shotsFired = PlayerBehaviour.shotsFired - 1;
				invaderHittedParticle = (GameObject)GameObject.Instantiate(hitParticleInvader);
				
			}
		}
	}
	
	/// <summary>
	/// Sound plays only through an AudioSource already on the target, so the explosion prefab needs
	/// one. When loop is false, PlayOneShot is used, so overlapping plays do not cut each other
	/// off.
	/// </summary>
	private void PlayInvaderSound(GameObject attachSoundToGameObj, AudioClip clip, float volume, bool loop) {
		if (attachSoundToGameObj) {
			AudioSource source = attachSoundToGameObj.GetComponent<AudioSource>();
					
			if (source) { //If there is AudioSource on this object
				source.rolloffMode = AudioRolloffMode.Linear;
				source.clip = clip; //Sets the clip
				source.volume = volume; //Sets the volume
				if (!loop) {
					source.PlayOneShot(clip); //Plays the sound once
				} else {
					source.Play(); //Plays the sound
				}
			} else {
				Debug.LogWarning("There is no AudioSource Attached to this Gameobject: ", attachSoundToGameObj);
			}
		} else {
			Debug.LogWarning("The GameObject that is used for playing sound, does not exists");
		}
	}
	
	public Vector3 GetInvaderPosition() {
		return transform.position;
	}
	
	/// <summary>
	/// Only a true argument spawns the shield explosion; the matching sound plays in Update through
	/// shieldGotHit.
	/// </summary>
	public void ShieldGotHit(bool extShieldGotHit) {
		shieldGotHit = extShieldGotHit;
		if(shieldGotHit) {
			GameObject newExplosion = (GameObject)GameObject.Instantiate(shieldExplosion);
			newExplosion.transform.position = transform.position;
		}
	}
	
	public void SetShieldStatus(bool shieldStatus) {
		Debug.Log("set shield status: " + shield + " -> " + shieldStatus);
		shield = shieldStatus;
		// With the collider disabled, shots no longer trigger OnTriggerEnter on a shielded
		// invader.
		transform.gameObject.GetComponent<BoxCollider>().enabled = !shieldStatus;
	}
	
	/// <summary>
	/// The invader scale eases toward initialScale plus scaleFactor, turns back once it has reached
	/// 90 percent of that growth, and snaps back when it is within 10 percent. For example, from 1
	/// with a factor of 0.005, it grows until x is at least 1.0045 and shrinks until x is at most
	/// 1.0005. A lerp step of deltaTime * 20 closes about a third of the gap per frame at 60 fps.
	/// </summary>
	private void VisualFeedbackInvaderHitted(float speed, float scaleFactor) {
		if (invaderHittedParticle)
			invaderHittedParticle.transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z-0.35f);
		
		if(scaleBig) {
			gameObject.transform.localScale = Vector3.Lerp(gameObject.transform.localScale, new Vector3(initialScale.x+scaleFactor,initialScale.y+scaleFactor,initialScale.z+scaleFactor), Time.deltaTime * speed );
			
			Debug.Log("Scale Big..");
		} else {
			Debug.Log("Scaling small..");
			gameObject.transform.localScale = Vector3.Lerp(gameObject.transform.localScale, initialScale, Time.deltaTime * speed);
			
			Debug.Log("invaderScale2: " + transform.localScale.ToString("F4"));
			Debug.Log("normalSize: " + (initialScale.x+(scaleFactor*0.1f)));
			if(gameObject.transform.localScale.x <= initialScale.x+(scaleFactor*0.1f)) {
				gameObject.transform.localScale = initialScale;
				Debug.Log("hittedButNotKilled set to false");
				hittedButNotKilled = false;
				scaleBig = true;
				if(invaderHittedParticle)
				{
					DestroyImmediate(invaderHittedParticle);
				}
			} 
		}
		Debug.Log("maxScale: " + (initialScale.x+scaleFactor).ToString("F4"));
		Debug.Log("this.gameObject.transform.localScale.x: " + gameObject.transform.localScale.x.ToString("F4"));
		if(gameObject.transform.localScale.x >= initialScale.x+(scaleFactor*0.9f)) {
			if(invaderHittedParticle)
			{
				DestroyImmediate(invaderHittedParticle);
			}
			scaleBig = false;
			Debug.Log("scaleBigStatus: " + scaleBig);
		}
		
		
	}
	
	public void AddHealedInvaderToList(GameObject inv) {
		// A duplicate is not added, so each invader appears in the list at most once.
		if(!invaderListToHeal.Contains(inv)) {
			invaderListToHeal.Add(inv);
		}
	}
	
	public void SetInvaderToHeal(GameObject inv) {
		// A new target is accepted only while no heal is in progress; later calls are ignored
		// until the current heal finishes.
		if(invaderToHeal == null) {
			invaderToHeal = inv;
			
			Debug.Log("ID: " + id);
		}
	}
	
	/// <summary>
	/// Parenting the particle to the healed invader at its local origin keeps the effect on it
	/// while it moves.
	/// </summary>
	private void HealParticle() {
		particle = (GameObject)GameObject.Instantiate(healParticle);
		particle.transform.parent = invaderToHeal.transform;
		particle.transform.localPosition = Vector3.zero;
	}
}
