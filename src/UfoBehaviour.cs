/*
 * Drives a UFO that, on creation, attaches one weapon picked at random from those enabled by
 * GameManager flags, then drifts right each physics step while the game is not paused. It leaves
 * when it passes 1.75 times Boundaries.right or when an object tagged Player hits it, which also
 * spawns an explosion and awards score. Either way DeInit clears the static ufoIsAlive flag and
 * sets the next spawn time on GameManager before destroying the object.
 */
using UnityEngine;
using System.Collections.Generic;

public class UfoBehaviour : MonoBehaviour
{
	private PlayerShotManager shotManager;
	private GameManager gameManager;

	public static bool ufoIsAlive = false;

	public GameObject deathRay;
	public GameObject healBeam;
	public GameObject bombs;
	public GameObject smoke;
	GameObject weapon;

	float startTime;
	int randomIndex;
	public GameObject explosion;
	List<GameObject> activatedUfoWeapons = new List<GameObject>();

	void Awake()
	{
		gameManager = (GameManager)FindObjectOfType(typeof(GameManager));
		shotManager = (PlayerShotManager)FindObjectOfType(typeof(PlayerShotManager));

		CheckForActivatedWeapons();
		if (CheckForActivatedWeapons().Count > 0 )
		{
			randomIndex = Random.Range (0, activatedUfoWeapons.Count);
			Debug.Log(CheckForActivatedWeapons()[randomIndex].name);
			weapon = (GameObject)Instantiate(CheckForActivatedWeapons()[randomIndex]);
			weapon.transform.parent = transform;
		}

		ufoIsAlive = true;
	}

	/// <summary>
	/// Appends to the same field list on each call without clearing it, so every call grows the
	/// list and returns that same instance.
	/// </summary>
	List<GameObject> CheckForActivatedWeapons()
	{
		if (gameManager.UFOBombs)
		{
			activatedUfoWeapons.Add(bombs);
		}
		if (gameManager.UFODeathray)
		{
			activatedUfoWeapons.Add(deathRay);
		}
		if (gameManager.UFOHeal)
		{
			activatedUfoWeapons.Add(healBeam);
		}
		if (gameManager.UFOSmoke)
		{
			activatedUfoWeapons.Add(smoke);
		}
		return activatedUfoWeapons;
	}
	
	void FixedUpdate()
	{
		if(!GameManager.gamePaused) {
			// Moves 2 units per second along x, whatever the physics step length.
			transform.position += new Vector3 (2, 0,0) * Time.fixedDeltaTime;
			if (transform.position.x > Boundaries.right*1.75f)
			{
				DeInit();
			}
		}
	}

	void DeInit()
	{
		ufoIsAlive = false; 
		// The next UFO is scheduled UFOspawnTime seconds from now.
		gameManager.SetUfoTimer(Time.time + gameManager.UFOspawnTime);
		Destroy(this.gameObject);
	}

	void OnTriggerEnter(Collider shot)
	{
		if (shot.tag == "Player")
		{
			PlayerBehaviour.shotsFired--;
			GameObject clone = (GameObject)Instantiate(explosion);
			clone.transform.position = this.transform.position;
			shotManager.ShotSetter(shot.gameObject);
			gameManager.SetUfoScore(100);
			gameManager.SetScore(100);
			shotManager.comboCounter++;
			DeInit();
		}
	}
}
