/*
 * Boss weapon that drops numberOfBombs bombs from its own position each time it is enabled,
 * keeping BossBehaviour.weaponIsDone false until the volley ends and then turning itself off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossInvaderBombs : MonoBehaviour {

	public GameObject bombPrefab;
	public int numberOfBombs = 3;
	public float timeBetweenBombs = 1f;
	public float bombFallingSpeed = 1f;
	
	private void OnEnable() {
		BossBehaviour.weaponIsDone = false;
		StartCoroutine(BombDropOut());
	}
	
	IEnumerator BombDropOut() {
		for(int i = 0; i < numberOfBombs; i++) {
			Instantiate(bombPrefab, transform.position, Quaternion.identity);
			// The wait also follows the last bomb, so a volley lasts numberOfBombs times
			// timeBetweenBombs; with the defaults that is 3 seconds.
			yield return new WaitForSeconds(timeBetweenBombs);
		}
		
		BossBehaviour.weaponIsDone = true;
		gameObject.SetActive(false);
	}
	
	
}
