/*
 * Moves a slow-bubble projectile at constant speed toward a target taken from
 * BossInvaderSlowBubble, facing it, and on arrival spawns the bubble prefab there and destroys
 * itself.
 */
using UnityEngine;

public class BossInvaderSlowBallMovement : MonoBehaviour {

	private BossInvaderSlowBubble biSlowBubble;
	private Vector3 targetPos;
	private float speed;
	private bool hasToCreateBubble = true;
	
	public GameObject slowBubblePrefab;
	
	// Use this for initialization
	void Start () {
		biSlowBubble = (BossInvaderSlowBubble)FindObjectOfType(typeof(BossInvaderSlowBubble));
		// The target and speed come from the first BossInvaderSlowBubble found and are fixed at
		// spawn.
		targetPos = biSlowBubble.GetTargetPosition();
		speed = biSlowBubble.speed;
	}
	
	// Update is called once per frame
	void Update () {
		transform.position = Vector3.MoveTowards(transform.position, targetPos, speed * Time.deltaTime);
		transform.LookAt(targetPos, Vector3.up);
		
		// MoveTowards lands exactly on the target, so this equality test is reached.
		if(transform.position == targetPos && hasToCreateBubble) {
			Instantiate(slowBubblePrefab, targetPos, Quaternion.identity);
			Destroy(this.gameObject);
		}
	}
}
