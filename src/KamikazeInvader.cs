/*
 * Steers a kamikaze invader sideways until it is under the player, then drops it and blows it up
 * once the player holds still. Start caches the managers, raises the static alive flag and sets
 * the explosion countdown from the free-fall time of the spawn height. Once the invader has
 * reached the player's x and the player stops moving, FixedUpdate turns on gravity and runs the
 * countdown. The invader is destroyed either when the countdown ends or when a Player-tagged
 * trigger hits it. Both paths reset the state and schedule the next spawn.
 */
using UnityEngine;

public class KamikazeInvader : MonoBehaviour
{	
	private bool spawnKamikaze;
	public static bool kamikazeInvIsAlive = false;
	
	public GameObject explosion;
	
	private GameManager gameManager;
	
	private PlayerShotManager shotManager;
	
	private GameObject kamikazeInvader;
	
	private Vector3 playerPosition;
	private Vector3 tmpPlayerPosition;
	private float speed = 2f;
	private float timer = 9.5f;
	private float startTimerValue;
	
	private float explosionTimer;
	private float startExplosionTimer;
	
	private bool explosionCreated;
	private bool invaderReachedPlayerPosX;
	private bool playerDoesntMove;
	
	private int startInvaderCount;
	private int actualInvaderCount;
	

	private void Start()
	{
		tmpPlayerPosition = Vector3.zero;
		startTimerValue = timer;
		spawnKamikaze = FindObjectOfType<GameManager>().spawnKamikazeInvader;
		gameManager = FindObjectOfType<GameManager>();
		shotManager = FindObjectOfType<PlayerShotManager>();		
		kamikazeInvIsAlive = true;
				
		// calculate flight time of kamikaze
		var fallTimeSquared = gameObject.transform.position.y * 2 /9.81f;
		// The fall time is the root of 2h/g.
		var fallTime = Mathf.Sqrt(fallTimeSquared);
		// A height of 4.905 gives sqrt(1) = 1 s, so the countdown starts at 1.45 s.
		startExplosionTimer = fallTime + 0.45f;
		explosionTimer = startExplosionTimer;				
	}
	
	private void FixedUpdate()
	{		
		if(!GameManager.gamePaused)
		{
			actualInvaderCount = FindObjectOfType<GameManager>().GetInvaderList().Count;
			timer-=Time.fixedDeltaTime;
			playerPosition = FindObjectOfType<PlayerBehaviour>().transform.position;
			
			if(this.gameObject.transform.position.x == playerPosition.x)
			{
				invaderReachedPlayerPosX = true;
				Debug.Log("invaderReachedPlayerPosX: " + invaderReachedPlayerPosX);
			}
			
			// Only x changes, moving toward the player's x at 2 units per second; y and z stay as
			// they are.
			this.gameObject.transform.position = Vector3.MoveTowards(this.gameObject.transform.position, new Vector3(playerPosition.x, this.gameObject.transform.position.y, this.gameObject.transform.position.z),speed*Time.fixedDeltaTime);

			if(invaderReachedPlayerPosX)
			{						
				// Two steps with the same player position set the flag, and only
				// ResetTimersAndBools clears it again.
				if(playerPosition != tmpPlayerPosition)
				{
					tmpPlayerPosition = playerPosition;
				}
				else
				{
					playerDoesntMove = true;
					Debug.Log("playerDoesntMove: " + playerDoesntMove);
				}
				
				if(playerDoesntMove)
				{
					explosionTimer-=Time.fixedDeltaTime;
					
					rigidbody.useGravity = true;
				}
			}
			
			// The flag keeps a single explosion from being spawned while the destroy is still
			// pending.
			if(explosionTimer <= 0 && !explosionCreated)
			{
				explosionCreated = true;
				var fExplosion = (GameObject)Instantiate(explosion);
				fExplosion.transform.position = transform.position;
				rigidbody.useGravity = false;
	            Destroy(gameObject);
				ResetTimersAndBools();
			}		
		}
	}
	
	private void OnTriggerEnter (Collider shot)
    {
		// Awards 100 kamikaze points, raises the combo and hands the colliding object to the shot
		// manager.
		if(shot.tag == "Player")
		{
			var fExplosion = (GameObject)Instantiate(explosion);
			fExplosion.transform.position = transform.position;
			shotManager.ShotSetter(shot.gameObject);
			gameManager.SetKamikazeScore(100);
			shotManager.comboCounter++;
			rigidbody.useGravity = false;
            Destroy(gameObject);
			ResetTimersAndBools();
		}		
    }
	/// <summary>
	/// Runs after Destroy because Unity removes the object only at the end of the frame. The next
	/// spawn time is now plus the manager's spawn interval.
	/// </summary>
	private void ResetTimersAndBools()
	{
		gameManager.SetKamikazeTimer(Time.time + gameManager.kamikazeSpawnTime);
		timer = startTimerValue;
		explosionTimer = startExplosionTimer;
		explosionCreated = false;
		kamikazeInvIsAlive = false;
		invaderReachedPlayerPosX = false;
		playerDoesntMove = false;
	}
}
