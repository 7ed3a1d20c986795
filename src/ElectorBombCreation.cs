/*
 * Carries an electro bomb under the UFO and drops it once. Start picks a drop x in the left half
 * of the screen and a fall time. FixedUpdate makes the parent follow the UFO and starts the fall
 * in a gap-wide window past that x. During the fall the body is pushed down and tilted until the
 * timer ends; then an electroFence is spawned at the bomb and the parent is destroyed.
 */
using UnityEngine;

public class ElectorBombCreation : MonoBehaviour {

	private float speed = 0.1f;	
	private Vector3 startPos;
	private Vector3 targetPos;
	
	private float gap = 0.15f;
	
	private Vector3 droppingPos;
	
	private float distance;
	private float startTime;
	
	/// <summary>
	/// Static, so one value is shared by every instance of this class; the first instance to reach
	/// its window starts the fall for all of them.
	/// </summary>
	public static bool dropBomb = false;
	private bool explosionCreated;
	
	public GameObject electroFence;
	private GameObject electroFenceInstantiate ;
	
	private bool getStopPos = true ;
	
	private float timer ;
	
	private GameObject ufo;
	
	private Vector3 stopPos;
	
	void Start()
	{
		ufo = GameObject.FindGameObjectWithTag("BombWeapon");
		
		float h = (gameObject.transform.parent.position.y * 2) / 9.81f;
		float hSquared = h*h;
		float absoluteH = Mathf.Sqrt(hSquared);
		
		// The fall time is |2y/9.81| + 0.3 s, so a parent at y 4.905 gives 1.3 s.
		timer = absoluteH + 0.3f;
		
		rigidbody.isKinematic = false;
		
		// x lies in [left + 0.15, right/2 − 0.15], for example [−7.85, 3.85] for left −8 and right
		// 8.
		droppingPos = new Vector3(Random.Range(Boundaries.left + gap, Boundaries.right - Boundaries.right/2 - gap), gameObject.transform.position.y , 0);
		
		Debug.Log("droppingPos_X: " + droppingPos.x);	
	}
	
	void FixedUpdate()
	{
		if(GameManager.gamePaused) { GameManager.PauseGame(true); return; }
			
		
		
		if(ufo != null)
		{
		    gameObject.transform.parent.position = new Vector3(ufo.transform.position.x, 5.75f, ufo.transform.position.z); 
			
			if(gameObject.transform.parent.position.x > droppingPos.x){
				if(gameObject.transform.parent.position.x < droppingPos.x + gap)
					dropBomb = true;
			}
		}
		else
			gameObject.transform.parent.position += new Vector3(1.0f * Time.fixedDeltaTime, 0, 0);	
			
		
	    if(dropBomb)
		{
			if(!GameManager.stopUpdatingProjectiles){
				
			rigidbody.AddForce(new Vector3(8 * Time.fixedDeltaTime, -9.81f, 0));
			
			Vector3 startPosi = new Vector3(-90, 0,0);
            Quaternion target = Quaternion.Lerp(gameObject.transform.rotation, Quaternion.Euler(-startPosi), 1.5f * Time.fixedDeltaTime);
            gameObject.transform.rotation = target;
			
			
			timer -= Time.fixedDeltaTime;
			
			if(timer <= 0){		
				dropBomb = false;
				
				GameObject obj = (GameObject) Instantiate(electroFence) ;
				obj.transform.position = transform.position ;
			
				explosionCreated = true ;
						
				Destroy(transform.parent.gameObject);
				}
			}
			else {
				
			if(getStopPos) {
				getStopPos = false;
				stopPos = transform.position;
			}
				if(gameObject){
				dropBomb = false;
				StopProjectile(stopPos);
				
				}
			}
		
		}
		// ufo is looked up only in Start, so this triggers once that UFO object is destroyed while
		// nothing is dropping.
		if(!dropBomb && ufo == null)
		{
			Destroy(transform.parent.gameObject);
		}
		
	}

	
	void StopProjectile( Vector3 holdOnThisPos)
	{
		rigidbody.isKinematic = true;
		transform.position = holdOnThisPos;
		
		Destroy(gameObject);
	}
	
	void OnDrawGizmos()
	{
		Gizmos.DrawWireSphere(targetPos, 0.5f);
	}
	
}
