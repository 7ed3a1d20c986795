using UnityEngine;

public class BossInvader_FireAndForgetBehaviour : MonoBehaviour {
	
	
	[HideInInspector]
	public BossInvadersShots biShots;
	private Vector3 moveVector;
	private float shotRange = 10f;
	
	// Use this for initialization
	void Start () {
		// Direction and start position are taken from the BossInvadersShots that fired it.
		moveVector = biShots.GetMoveVector();
		transform.position = biShots.GetPositionVector();
	}
	
	// Update is called once per frame
	void FixedUpdate () {
		// Shots are removed once more than 10 units above or below the origin in y.
		if(gameObject.transform.position.y < -shotRange || gameObject.transform.position.y > shotRange) {
			Destroy(gameObject);
		}
		
		gameObject.transform.position = gameObject.transform.position + Time.fixedDeltaTime*moveVector;
	}
}
