/*
 * Fires invader shots on a randomized timer, taking the shooter from the game manager's invader
 * list and preferring invaders that have lost lives. FixedUpdate refreshes the list each step and
 * creates a shot at the shooter's position once level time passes nextFire. It then schedules the
 * next shot and moves existing shots through the base class.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class InvaderShotManager : ShotManager 
{
	private float nextFire;
	private bool create;
	public static List<GameObject> invaderList = new List<GameObject>();
	/// <summary>
	/// Static and never cleared here, so an invader stays listed once it has been seen below its
	/// max lives.
	/// </summary>
	public static List<GameObject> injuredInvadersList = new List<GameObject>();
	public static GameObject nextInvaderForShooting;

	
	private void Start () 
	{
		invaderList = gameManager.GetInvaderList();
		nextFire = 5f;
		moveVector = new Vector3(0, -2, 0);
	}
	 			
	public GameObject GetRandomInvader()
	{
		invaderList = gameManager.GetInvaderList();
		GameObject iInvader = null;
		if(invaderList != null)
		{
			if(invaderList.Count != 0)
			{
				foreach(var currentInvader in invaderList)
				{
					if(currentInvader.GetComponent<BlockInvaderBehaviour>().lifes < currentInvader.GetComponent<BlockInvaderBehaviour>().maxlifes)
					{
						if(!injuredInvadersList.Contains(currentInvader))
						{
							injuredInvadersList.Add(currentInvader);
						}

					}
				}
				// If any injured invader is listed, the pick comes only from the injured list;
				// otherwise any invader can be chosen.
				if(injuredInvadersList.Count != 0)
				{
					var randomArrayIndex = UnityEngine.Random.Range(0, injuredInvadersList.Count);
					iInvader = injuredInvadersList[randomArrayIndex];
					return iInvader;
				}
				else
				{
					var randomIndex = UnityEngine.Random.Range(0, invaderList.Count);
					iInvader = invaderList[randomIndex];
					return iInvader;
				}					
			}
			else
			{
				return iInvader;
			} 
		}
		else
		{
			Debug.LogWarning("INVADER LIST COUNT == 0");
			return iInvader;
		} 
	}

	/// <summary>
	/// Expects a non-empty list: Range(0, 0) gives 0, and index 0 of an empty list throws.
	/// </summary>
	public GameObject GetRandomInvaderForShooting()
	{
		GameObject iInvader;
		var iRandomIndex = UnityEngine.Random.Range(0, invaderList.Count);
		iInvader = invaderList[iRandomIndex];
		return iInvader;
	}
	protected override void FixedUpdate()
	{
		// A pause outside the options menu removes idle shots unless the options flag keeps them,
		// and any pause skips firing and shot movement.
		if(GameManager.gamePaused && !GameManager.inOptions && !OptionsScript.dontDestroyShots)
		{
			DestroyAllUnusedShots();
			return;
		}
		else if(GameManager.gamePaused)
		{
			return;
		}

		if(GameManager.enemyCount == 0 && !UfoBehaviour.ufoIsAlive)
		{
			return;
		}

		invaderList = gameManager.GetInvaderList();

		if(invaderList.Count != 0)
		{
			if(gameManager.disableInvaderShots == false && Time.timeSinceLevelLoad > nextFire && invaderList.Count > 0)
			{
				var shooter = GetRandomInvader();
				if(shooter)
				{
					try
					{
						ShotCreation(shooter.transform.position);
					}
					catch(UnityException e)
					{				
						Debug.LogException(e, this);
					}
				}				
				// The next shot comes 1 to 1.5 seconds plus the manager's timer later; for
				// example, timer 2 at time 10 gives 13 to 13.5.
				nextFire = Time.timeSinceLevelLoad + UnityEngine.Random.Range(1, 1.5f) + gameManager.GetInvaderShotTimer();
				create = true;
			}
		}
		else
		{
			Debug.Log("invaderList count: " + invaderList.Count);
		}

		UpdateShots();
	}
}
