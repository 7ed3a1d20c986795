/*
 * Boss shooting weapon: while enabled and the game is not paused, it spawns shotPrefab once per
 * cooldown. Each shot is given this component, from which it reads its start position and its
 * straight-down velocity of shotSpeed.
 */
using UnityEngine;

public class BossInvadersShots : MonoBehaviour {

	public GameObject shotPrefab;
	
	public float cooldownBetweenShots = 1f;
	private float nextFire = 0f;
	public float firstFireAfterXSeconds;
	public Vector2 minAndMaxRandomTimer = new Vector2(1f,3f);
	public bool randomizeShots;
	[HideInInspector]
	public bool stopCreatingShots = false;
	public float shotSpeed = 2f;
	private Vector3 moveVector;
	
	
	
	void OnEnable () {
		// Every activation restarts the schedule, so the first shot comes firstFireAfterXSeconds
		// after enabling.
		Start();
	}
	
	// Use this for initialization
	void Start () {
		Debug.Log(gameObject.name + " reporting");
		nextFire = Time.timeSinceLevelLoad + firstFireAfterXSeconds;
		// Shots move straight down at shotSpeed units per second.
		moveVector = new Vector3(0f,-shotSpeed, 0f);
		
		// Re-enabling always clears a stop request from the previous activation.
		if(stopCreatingShots) {
			stopCreatingShots = false;
		}
	}
	
	public Vector3 GetMoveVector() {
		return moveVector;
	}
	
	public Vector3 GetPositionVector() {
		return transform.position;
	}
	
	// Update is called once per frame
	void FixedUpdate () {
		if(GameManager.gamePaused) return;
		// The shot receives biShots right after Instantiate, before its Start runs and reads the
		// direction and position.
		if(!stopCreatingShots && Time.timeSinceLevelLoad > nextFire) {
			if(randomizeShots) {
				// With randomizing on, the wait is the cooldown plus a random value from the
				// range; the defaults give 1 + 1 to 3, so 2 to 4 seconds.
				nextFire = Time.timeSinceLevelLoad + Random.Range(minAndMaxRandomTimer.x, minAndMaxRandomTimer.y) + cooldownBetweenShots;
			} else {
				nextFire = Time.timeSinceLevelLoad + cooldownBetweenShots;
			}
			
			((GameObject)Instantiate(shotPrefab)).GetComponent<BossInvader_FireAndForgetBehaviour>().biShots = this;
		}
		
	}
}
