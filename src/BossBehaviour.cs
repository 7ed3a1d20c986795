/*
 * Controls a boss made of parts, each described by a BossSettings entry with its limb, hit zone,
 * weapon, lives, score and animation. The boss moves back and forth between the side boundaries
 * and, whenever the static weaponIsDone flag allows and the activation time has passed, shows a
 * randomly chosen part's weapon. Weapons clear the flag while they attack and set it again when
 * done. Parts whose hit zone has run out of lives are scored and marked, then removed at the start
 * of the next Update, and the boss object is destroyed once no parts remain.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public sealed class BossSettings
{
	public GameObject limp;
	public GameObject hitZone;
	public GameObject weapon;
	public int maxLifes;
	public int lifes;
	public int scoreValue;
	public bool markedForDeletion;
	public AnimationClip animationClip;
	
}

public class BossBehaviour : MonoBehaviour {

	private GameManager gameManager;
	public float movementSpeed;
	private bool moveRight = true;
	public float activationTime = 1f;
	public float activationTimeHelper;
	public float activationReductionTime = 1f;
	private int randomWeapon;
	private BossInvaderDeathRay deathRay;
	public static bool bossAlive = true;
	/// <summary>
	/// Shared with the weapon scripts: BossInvaderBombs sets it false when enabled and true when
	/// its volley ends.
	/// </summary>
	public static bool weaponIsDone = true;
	private GameObject previousBossWeapon;
	private BossInvaderHealScript healScript;
	private BossInvaderSlowBubble slowBubble;
	private BossInvadersShots normalShots;
	private string animationClipString;

	public List<BossSettings> settingsList = new List<BossSettings>();

	// Use this for initialization
	void Start () {
		activationTimeHelper = activationTime;
		// Static, so a volley cut off by leaving the level must not block the boss of the next load.
		weaponIsDone = true;
		gameManager = (GameManager)FindObjectOfType(typeof(GameManager));
		// Turns off regular invader shooting while the boss fight runs.
		gameManager.GetComponent<InvaderShotManager>().enabled = false;
		
		//Boss-Idle Animation
		animation.Stop();
		animation.Play("boss_01_idle_01");
	}
	
	void MoveLeft() {
		transform.Translate(new Vector3(-movementSpeed * Time.fixedDeltaTime, 0f,0f));
	}
	
	void MoveRight() {
		transform.Translate(new Vector3(movementSpeed * Time.fixedDeltaTime, 0f,0f));
	}
	
	/// <summary>
	/// Picks uniformly among the remaining parts; the integer Random.Range excludes its upper
	/// bound, so an empty list would throw.
	/// </summary>
	public BossSettings GetRandomBossLimp() {
		int length = settingsList.Count;
		return settingsList[UnityEngine.Random.Range(0,length)];
	}
	
	// Update is called once per frame
	void Update () {
		// Runs before the pause check, so marked parts are removed even while the game is paused.
		CheckForDeletion();
		if(GameManager.gamePaused) return;
		
		if(settingsList.Count <= 0) {
			GameObject.Destroy(gameObject);
			return;
		}
				
		if(moveRight) {
			// The boss turns around when its edge, not its centre, reaches a side boundary.
			if(transform.position.x + transform.localScale.x/2f < Boundaries.right) {
				MoveRight();
			} else {
				moveRight = false;
			}
		} else {
			if(transform.position.x - transform.localScale.x/2f > Boundaries.left) {
				MoveLeft();
			} else {
				moveRight = true;
			}
		}
		
		// New weapons start at least activationTime seconds apart, and only after the previous
		// weapon has reported done.
		if(Time.time > activationTimeHelper && weaponIsDone) {
			activationTimeHelper = Time.time + activationTime; 
			randomWeapon = UnityEngine.Random.Range(0,settingsList.Count);
			ChooseRandomInvaderWeapon();
		}
		
		RemoveItems();
	}
	
	private void RemoveItems() {
		// Parts are only marked here, so each is scored once: the next Update's CheckForDeletion
		// removes it before this loop runs again.
		for(int i = settingsList.Count-1; i >= 0; i--) {
			if(settingsList[i].hitZone.GetComponent<BossHitzones>().lifes <= 0) {
				gameManager.SetInvaderScore(settingsList[i].scoreValue);
				gameManager.SetScore(settingsList[i].scoreValue);
				settingsList[i].markedForDeletion = true;
			}
		}
		
	}
	
	/// <summary>
	/// Iterates backward so RemoveAt does not skip the entry after a removed one.
	/// </summary>
	private void CheckForDeletion() {
		for(int i = settingsList.Count-1; i >= 0; i--) {
			if(settingsList[i].markedForDeletion) {
				// A weapon's coroutine dies with its part, so the part's turn ends here.
				if(settingsList[i].weapon == previousBossWeapon) weaponIsDone = true;
				Destroy(settingsList[i].hitZone);
				Destroy(settingsList[i].limp);
				Destroy(settingsList[i].weapon);
				settingsList.RemoveAt(i);
			}
		}
	}


	private void ChooseRandomInvaderWeapon() {
		//disable previous weapon
		if(previousBossWeapon != null) {
			// The previous weapon is hidden before a new one is chosen, so only one weapon is
			// active at a time.
			previousBossWeapon.SetActive(false);
		}
		
		GameObject randomBossWeapon = settingsList[randomWeapon].weapon;
		
		//new different weapon?
		if(previousBossWeapon != randomBossWeapon || settingsList.Count <= 1) {
			// A new part blends in its own animation clip at full weight.
			animationClipString = settingsList[randomWeapon].animationClip.name;
			animation.Blend(animationClipString,1f);
			StartCoroutine(WaitForOpenEyes());
			// Activating the weapon runs its OnEnable, which starts that weapon's attack.
			settingsList[randomWeapon].weapon.SetActive(true);
		} else {
			// If the same weapon comes up while more than one part remains, the choice is rolled
			// again recursively until a different weapon is drawn.
			randomWeapon = UnityEngine.Random.Range(0,settingsList.Count);
			ChooseRandomInvaderWeapon();
			return;
		}
		
		previousBossWeapon = randomBossWeapon;
	}
	
	/// <summary>
	/// Only waits half a second; StartCoroutine returns at this first yield, so nothing in
	/// ChooseRandomInvaderWeapon is delayed by it.
	/// </summary>
	private IEnumerator WaitForOpenEyes() {
         yield return new WaitForSeconds(0.5f);
     }
	
}
