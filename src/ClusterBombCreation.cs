/*
 * Drives one projectile of a cluster that a UFO carries across the screen. The projectile is a
 * bomb, or a cow once the boss has been killed. The parent follows the UFO, and each child picks a
 * drop x and a ground target from its uniqueID in Start. FixedUpdate shows a landing hint, starts
 * the fall when the UFO reaches the drop x, then pushes and tilts the body while counting down a
 * fall time. When that time runs out or a bunker is hit, an explosion prefab is spawned, and
 * either the projectile is destroyed or, if it is the last one, the whole cluster is.
 * DestroyBombsToRightTime clears sibling projectiles when the UFO disappears.
 */
using UnityEngine;

public class ClusterBombCreation : MonoBehaviour {

	private float speed = 0.01f;	
	private Vector3 startPos;
	private Vector3 targetPos;
	private Vector3 direction;
	
	private GameObject droppingMarker;

	private Vector3 droppingPos;
	
	private float distance;
	private float startTime;
	/// <summary>
	/// Margin in world units kept between the drop ranges of neighbouring uniqueIDs.
	/// </summary>
	private float gap = 0.15f;
	
	private bool explosionCreated;
	
	public float setExplosionRadius = 2.5f;
	
	public GameObject bombHint;
	private GameObject bombSpot;
	public GameObject explosionRadius;
	public GameObject bunkerExplosion;
	
	public GameObject plane;
	
	private GameObject targetMarker;
	/// <summary>
	/// Stays true until the freeze position has been captured, so stopPos is taken only once, on
	/// the first step after projectile updates stop.
	/// </summary>
	private bool getStopPos = true ;
	
	private GameObject explosionRadiusObject;
	
	/// <summary>
	/// Selects the drop range and target offset in Start (0, 1 or 2) and this projectile's clean-up
	/// role in DestroyBombsToRightTime; any other value leaves droppingPos and targetPos at zero.
	/// </summary>
	public int uniqueID;
	public string additionalName;
	
	public AudioClip fallingBombSFX;
	public AudioClip fallingCowSFX;
	private AudioSource fallingBomb;
	

	
	/// <summary>
	/// Set once the UFO is in the drop window and kept true until the fall time runs out, so the
	/// fall goes on after the UFO moves past.
	/// </summary>
	private bool dropBomb = false;

	
	private bool sfxIsPlaying = false;
	

	private bool falling;
	

	private float bombsLeft;
	
	
	private float timer;

	private GameObject ufo;
	
	private Vector3 stopPos;
	
	/// <summary>
	/// True once the boss has been killed; it switches the falling sound, and the tag used to count
	/// siblings changes from Bomb to Cow.
	/// </summary>
	private bool throwCows = false;

	
	void Start()
	{
		// The boss flag decides which set stays. Before the kill, Cow-tagged children deactivate,
		// and Bomb-tagged ones get an audio source and a hidden landing hint; after the kill the
		// roles swap. The rest of Start still runs on deactivated objects, but Unity does not call
		// their FixedUpdate.
		if(SaveManager.LoadFromPlayerPrefs().bossKilled == 0){
			
			if(gameObject.tag == "Cow"){
				gameObject.SetActive(false);
			}
			else {
				
				fallingBomb = gameObject.AddComponent<AudioSource>(); 
				fallingBomb.rolloffMode = AudioRolloffMode.Linear;
				fallingBomb.playOnAwake = true;
				
				bombSpot = Instantiate(bombHint) as GameObject ;
				bombSpot.SetActive(false);
			}
		}
		else {
			if(gameObject.tag == "Bomb"){
				gameObject.SetActive(false);
			}
			else{
				
				throwCows = true;
				
				fallingBomb = gameObject.AddComponent<AudioSource>(); 
				fallingBomb.rolloffMode = AudioRolloffMode.Linear;
				fallingBomb.playOnAwake = true;
				
				bombSpot = Instantiate(bombHint) as GameObject ;
				bombSpot.SetActive(false);
			}
		}
		

		
		rigidbody.isKinematic = false;
		
		ufo = GameObject.FindGameObjectWithTag("BombWeapon");
		
		
		// The fall time starts from h = 2y/9.81 using the parent's height. Squaring and then
		// taking the root makes h non-negative, and 0.2575 s is added; for example, y = 4.905
		// gives h = 1 and timer = 1.2575 s.
		float h = (gameObject.transform.parent.position.y * 2) / 9.81f;
		float hSquared = h*h;
		float absoluteH = Mathf.Sqrt(hSquared);
		
		timer = absoluteH + 0.2575f;
		
		explosionRadiusObject = gameObject.transform.GetChild(0).gameObject;
		
		// Uniform scale for the first child; for example, 2.5 gives it a localScale of (2.5, 2.5,
		// 2.5).
		explosionRadiusObject.transform.localScale = new Vector3(setExplosionRadius, setExplosionRadius, setExplosionRadius);	
		
		// Each ID spawns at the top edge in its own x range, with the target 2.5, 3.0 or 3.5 units
		// further right at bottom + 0.55 and z −1. With left −8 and right 8, ID 0 picks x in [−8,
		// −6], ID 1 in [−5.85, 1.85] and ID 2 in [2.3, 7.4].
		switch (uniqueID) {
		case 0: 
			droppingPos = new Vector3(Random.Range((int)Boundaries.left, (int)Boundaries.left + (int)Boundaries.right/4f), Boundaries.top , 0);
			targetPos = new Vector3(droppingPos.x + 2.5f, Boundaries.bottom + 0.55f, -1);
			break;
		
		case 1: 
			droppingPos = new Vector3(Random.Range((int)Boundaries.left + (int)Boundaries.right/4f + gap, Boundaries.right/4 - gap), Boundaries.top , 0);
			targetPos = new Vector3(droppingPos.x + 3.0f, Boundaries.bottom + 0.55f, -1); 
			break;
			
		case 2: 
			droppingPos = new Vector3(Random.Range((Boundaries.right/4 + gap * 2), (int)Boundaries.right - gap * 4), Boundaries.top , 0);
			targetPos = new Vector3(droppingPos.x + 3.5f, Boundaries.bottom + 0.55f, -1); 
			break;
		}
	}
	
	void FixedUpdate()
	{
		if(GameManager.gamePaused) { GameManager.PauseGame(true); return; }
			       
		// The UFO is looked up again every step, so its removal is noticed here and sends control
		// to the else branch.
		ufo = GameObject.FindGameObjectWithTag("BombWeapon");
		
		if(ufo != null)
		{
		    // While the UFO exists, the parent rides with it at a fixed height of 6.25.
		    gameObject.transform.parent.position = new Vector3(ufo.transform.position.x, 6.25f, ufo.transform.position.z); 
			
			// The hint at targetPos appears once the UFO is past 0.5 units left of the left edge;
			// the check on bombSpot skips this after the hint has been destroyed on impact.
			if(ufo.transform.position.x > Boundaries.left - 0.5f) {
				if(bombSpot) {
					bombSpot.transform.position = targetPos ;
					bombSpot.SetActive(true);
				}
			}
			
			// The fall starts only when the UFO's x lies in the 0.1-unit window just left of
			// droppingPos.x.
			if(ufo.transform.position.x > droppingPos.x - 0.1f) {
				if(ufo.transform.position.x < droppingPos.x)
					dropBomb = true;
			}
		}
		else
		{
			// Without a UFO, the cluster drifts right at 1 unit per second and the projectiles
			// that have not dropped are cleared.
			gameObject.transform.parent.position += new Vector3(1.0f * Time.fixedDeltaTime, 0, 0);
			DestroyBombsToRightTime(false);
		}		
			
		
	    if(dropBomb) {

			if(throwCows){
				// sfxIsPlaying makes the falling sound start once per drop rather than on every
				// physics step.
				if(!sfxIsPlaying){
					fallingBomb.PlayOneShot(fallingCowSFX);
					sfxIsPlaying = true;			
				}
			} else {
				if(!sfxIsPlaying){
					fallingBomb.PlayOneShot(fallingBombSFX);
					sfxIsPlaying = true;			
				}
			}
			
			
			if(!GameManager.stopUpdatingProjectiles){
				falling = true;
				
				// Each step adds a downward force of 9.81 plus a small rightward push, for example
				// 8 × 0.02 = 0.16 at a 0.02 s step.
				rigidbody.AddForce(new Vector3(8 * Time.fixedDeltaTime, -9.81f, 0));
				
				Vector3 startPosi = new Vector3(-90, 0,0);
                // Eases the rotation toward Euler (90, 0, 0), since −startPosi flips the −90; at a
                // 0.02 s step it covers 3% of the remaining angle.
                Quaternion target = Quaternion.Lerp(gameObject.transform.rotation, Quaternion.Euler(-startPosi), 1.5f * Time.fixedDeltaTime);
                gameObject.transform.rotation = target;
				
				timer -= Time.fixedDeltaTime;
				
				if(timer <= 0){
					dropBomb = false;
					falling = false;
					
					GameObject obj = (GameObject) Instantiate(explosionRadius) ;
					obj.transform.position = transform.position + Vector3.up * 0.55f;
					explosionCreated = true ;
				
					Destroy(bombSpot);

					// The tag count still includes this projectile, because it is still active
					// here. More than one means siblings remain, so only this one goes; exactly
					// one means it is the last, so the parent and the whole cluster are removed.
					if(throwCows)
						bombsLeft = GameObject.FindGameObjectsWithTag("Cow").Length;
					else
						bombsLeft = GameObject.FindGameObjectsWithTag("Bomb").Length;
				
					if(bombsLeft > 1)
						Destroy(gameObject);
					else if(bombsLeft == 1)
						Destroy(transform.parent.gameObject);
				}
			}
			else{
				
				// When projectile updates are stopped, the position at that moment is stored once,
				// and the projectile is frozen there and destroyed.
				if(getStopPos) {
					getStopPos = false;
					stopPos = transform.position;
				}
				
				if(gameObject){
				StopProjectile(stopPos);
				
				}
				
			
			
			}
		}
		
		// Runs every step after the branches above; this branch acts only on a falling projectile
		// of ID 0 or 1 whose UFO has gone.
		DestroyBombsToRightTime(true);

		
	}
	
	void OnTriggerEnter( Collider col) {
			
		// A bunker hit ends the fall early with the same steps as the timer path, but spawns
		// bunkerExplosion instead.
		if(col.tag == "Bunker") 
		{
			dropBomb = false;
			falling = false;
			
			GameObject obj = (GameObject) Instantiate(bunkerExplosion) ;
			obj.transform.position = transform.position + Vector3.up * 0.55f;
			explosionCreated = true ;
			
			Destroy(bombSpot);

			if(throwCows)
				bombsLeft = GameObject.FindGameObjectsWithTag("Cow").Length;
			else
				bombsLeft = GameObject.FindGameObjectsWithTag("Bomb").Length ;
			
			if(bombsLeft > 1)
				Destroy(gameObject);
			else if(bombsLeft == 1)
				Destroy(transform.parent.gameObject);
		}
	}
	
	/// <summary>
	/// With ufoIsAlive true, this clears siblings that were already falling when the UFO vanished.
	/// With false, it clears bombs that never dropped. The last index found stands for the third
	/// bomb, so two left are cleared as well as three.
	/// </summary>
	void DestroyBombsToRightTime(bool ufoIsAlive)
	{	
		if(ufoIsAlive) {
			switch (uniqueID) 
			{
			case 0:	
				if(ufo == null && falling) {
					
					GameObject[] arrayBomb;
					if(throwCows) 
						arrayBomb = GameObject.FindGameObjectsWithTag("Cow");
					else
						arrayBomb = GameObject.FindGameObjectsWithTag("Bomb");
					
				 
				
					// At least two must be found so that the indices used below exist; which
					// sibling each index holds follows the order the tag search returns.
					if(arrayBomb.Length > 1){
						
						if(throwCows){
							Debug.Log("Name[0]: " + arrayBomb[0].name);
							Debug.Log("Name[last]: " + arrayBomb[arrayBomb.Length - 1].name);
							
							Destroy(arrayBomb[0].gameObject);
							Destroy(arrayBomb[arrayBomb.Length - 1].gameObject);
						}
						else {
							Debug.Log("Name[0]: " + arrayBomb[0].name);
							Debug.Log("Name[1]: " + arrayBomb[1].name);
							
							Destroy(arrayBomb[0].gameObject);
							Destroy(arrayBomb[1].gameObject);
						}												
						falling = false;
					}			
				}
				break; 
				
			case 1: 
				
				if(ufo == null && falling) {
					
					
					GameObject[] arrayBomb;
					if(throwCows)
						arrayBomb = GameObject.FindGameObjectsWithTag("Cow");
					else
						arrayBomb = GameObject.FindGameObjectsWithTag("Bomb");
					
				 
				
					if(arrayBomb.Length > 1){
						Debug.Log("Name[1]: " + arrayBomb[1].name);
						Destroy(arrayBomb[1].gameObject);
						falling = false;
					}			
				}
				break; 
				
			}
		}
		else {
			switch (uniqueID) 
			{
			case 0:	
				
				if(!falling) {
					GameObject[] arrayBomb;
					if(throwCows)
						arrayBomb = GameObject.FindGameObjectsWithTag("Cow");
					else
						arrayBomb = GameObject.FindGameObjectsWithTag("Bomb");
					
				 
				
					if(arrayBomb.Length > 1){
						
						Destroy(arrayBomb[0].gameObject);
						Destroy(arrayBomb[1].gameObject);
						Destroy(arrayBomb[arrayBomb.Length - 1].gameObject);
											
						falling = false;
					}			
				}
				
				break; 
				
			case 1: 
				
				if(!falling) {				
					
					GameObject[] arrayBomb;
					if(throwCows)
						arrayBomb = GameObject.FindGameObjectsWithTag("Cow");
					else
						arrayBomb = GameObject.FindGameObjectsWithTag("Bomb");
					
					if (arrayBomb.Length > 1)
					{
						if(throwCows){
							Destroy(arrayBomb[0].gameObject);
							Destroy(arrayBomb[arrayBomb.Length - 1].gameObject);
						}
						else {
							Destroy(arrayBomb[0].gameObject);
							Destroy(arrayBomb[1].gameObject);
						}
						
						falling = false;
					}			
				}
				break; 
				
			case 2: 
				
				if(!falling) {
					
					GameObject[] arrayBomb;
					if(throwCows)
						arrayBomb = GameObject.FindGameObjectsWithTag("Cow");
					else
						arrayBomb = GameObject.FindGameObjectsWithTag("Bomb");
				
					// ID 2 acts only when exactly one tagged object is left, and removes that
					// object's parent, taking the cluster with it.
					if(arrayBomb.Length == 1) {
						
						Destroy(arrayBomb[0].transform.parent.gameObject);
						
						falling = false;
				}
				}
				break; 
				
			}
		}
	}

	void StopProjectile( Vector3 holdOnThisPos)
	{
		// Making the body kinematic stops physics from moving it before it is pinned at the stored
		// position and destroyed.
		rigidbody.isKinematic = true;
		transform.position = holdOnThisPos;
		
		Destroy(gameObject);
	}
}
