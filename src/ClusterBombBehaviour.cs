/*
 * Grows the object's uniform scale every physics step until its x scale reaches explosionRadius,
 * then destroys the object a second later; nothing grows while the game is paused.
 */
using UnityEngine;
using System.Collections;

public class ClusterBombBehaviour : MonoBehaviour {
	
	public float explosionRadius = 1.25f;
	float growthFactor = 10;
	
	void FixedUpdate () 
	{
		if (GameManager.gamePaused)
		{
			GameManager.PauseGame(true);
			return;
		}
		if (transform.localScale.x < explosionRadius)
		{
			transform.localScale += 
				new Vector3(growthFactor*Time.fixedDeltaTime, growthFactor*Time.fixedDeltaTime, growthFactor*Time.fixedDeltaTime);
		}
		
		if (transform.localScale.x >= explosionRadius)
		{
			StartCoroutine(Wait());
		}
	}
	
	IEnumerator Wait()
	{
		yield return new WaitForSeconds(1);
		
		Destroy(gameObject);
	}
	
}
