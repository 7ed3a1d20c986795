/*
 * Drives an electric field that grows to maxScale and slows the player while the player's position
 * is inside its box collider. Speed is cut to a quarter of the maximum read at Start, so 4 becomes
 * 1. It is restored when the player leaves, or when the field is destroyed existanceTime seconds
 * after reaching full size.
 */
using UnityEngine;
using System.Collections;

public class ElectorBombBehaviour : MonoBehaviour {

	private PlayerBehaviour player ;
	private GameManager game ;
	
	private float formerSpeed ;

	private Bounds boxBounds;
	
	public float growthFactor = 1; 
	public float maxScale = 1 ;
	
	public float existanceTime = 9.0f ;
	
	void Start()
	{
		player = (PlayerBehaviour) GameObject.FindObjectOfType(typeof(PlayerBehaviour));
		game = (GameManager) GameObject.FindObjectOfType(typeof(GameManager));
			
		formerSpeed = game.GetPlayerMaxSpeed();
	}
	
	void Update()
	{
		if(GameManager.gamePaused) { GameManager.PauseGame(true); return; }
		
		boxBounds = GetComponent<BoxCollider>().bounds;
		
		// Growth is scaled by the frame time, so the field grows at the same rate at any frame rate.
		if(transform.localScale.x < maxScale)
			transform.localScale += new Vector3(growthFactor * Time.deltaTime, growthFactor * Time.deltaTime, growthFactor * Time.deltaTime);
		
		// Each frame at full size starts another Wait; the first one, started when growth reached
		// maxScale, is the one that destroys the field.
		if(transform.localScale.x >= maxScale)
			StartCoroutine(Wait());
		
		if(player) {
			Debug.Log("found player..");
			if(boxBounds.Contains(player.transform.position)){
				Debug.Log("Inside Bounds");
				
				game.SetPlayerSpeed(formerSpeed/4);
				
				if(game.lifes > 0) {
						
					if(!player.GetResettingPlayerStatus()){
						player.SwitchTankElectroGostOnOff(true);
					}
				}
				else {
					
					player.SwitchTankElectroGostOnOff(false);	
				}
				
			}
			else {
					game.SetPlayerSpeed(game.GetPlayerMaxSpeed());
					player.SwitchTankElectroGostOnOff(false);	
			}		
		}
	}
	
	IEnumerator Wait() { 
       	yield return new WaitForSeconds (existanceTime); 
		game.SetPlayerSpeed(game.GetPlayerMaxSpeed());
		Destroy(gameObject);
	}
}
