/*
 * Drops a boss bomb straight down, spinning, to the bottom boundary; on landing it leaves an
 * explosion object with a trigger collider and destroys itself.
 */
using UnityEngine;

public class BombBehaviour : MonoBehaviour {

	private Vector3 targetPos;
	private float speed;
	private BossInvaderBombs biBombs;
	private bool explosionCreated;
	public GameObject particleExplosion;
	public bool hitTankDirectly;
	
	private GameObject TempBombObject;
	
	// Use this for initialization
	void Start () {
		biBombs = (BossInvaderBombs)FindObjectOfType(typeof(BossInvaderBombs));
		// The target is fixed at spawn: the same x, the bottom boundary and z 0, so the bomb never
		// tracks the player.
		targetPos = new Vector3(transform.position.x, Boundaries.bottom, 0f);
		speed = biBombs.bombFallingSpeed;
	}
	
	// Update is called once per frame
	void FixedUpdate () {
		// Rotates at 90 degrees per second around the x axis.
		transform.Rotate(new Vector3(1,0,0), Time.fixedDeltaTime*-90f);
		transform.position = Vector3.MoveTowards(transform.position, targetPos, speed*Time.fixedDeltaTime);
		// Exact equality works because MoveTowards returns the target itself once it is within one
		// step.
		if(transform.position == targetPos && !explosionCreated) {
			TempBombObject = (GameObject)Instantiate(particleExplosion, transform.position, Quaternion.identity);
			// The Rigidbody lets the 4 by 2 by 2 trigger box raise trigger events with static
			// colliders.
			TempBombObject.AddComponent<BoxCollider>();
			TempBombObject.AddComponent<Rigidbody>();
			TempBombObject.GetComponent<BoxCollider>().size = new Vector3(4f,2f,2f);
			TempBombObject.GetComponent<BoxCollider>().isTrigger = true;
			explosionCreated = true;
			Destroy(gameObject);
		}
	}
	
}
