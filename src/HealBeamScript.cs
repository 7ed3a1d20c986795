/*
 * Heals damaged invaders from a passing UFO. While the UFO is between the screen edges, Update
 * rebuilds every 1.5 s the list of invaders below their maximum lives, picks one at random and
 * marks it with SetInvaderToHeal. Each frame it stretches and rotates a ray, with start and end
 * particles, from the UFO to that invader. ActivateHeal adds one life when the invader is still
 * hurt and the frame-counted timer has run out, then resets that timer to one second and attaches
 * a heal particle. The beam objects are removed once the UFO passes the right edge or no invader
 * has been chosen.
 */
using UnityEngine;
using System.Collections.Generic;

public class HealBeamScript : MonoBehaviour {

	private InvaderShotManager invaderShotManager ;
	private BlockInvaderBehaviour invaderBehaviour ;
	private GameManager gameManager;
	
	private GameObject invader ;
	private Vector3 ufoPosition;
	private Vector3 invaderPosition;
	Transform healbeam ;
		
	private float distance ;
	private float rotation ;
	private bool blockcreated ;
	
	Collider[] colliders;
	
	public static List<GameObject> healedInvadersList = new List<GameObject>();
	List<GameObject> potentialInvadersToHeal = new List<GameObject>();
	
	public GameObject healthParticle;
	private GameObject particle ;
	private GameObject healParticleFlash;
	public GameObject healthRay ;
	public GameObject startParticle;
	
	private GameObject internStartParticle ;
	private GameObject internEndParticle ;
	private GameObject internHealthRay ;
	
	private bool spawnHealParticle = true ;
	private float timer = 2;	
	


	private float healTime = 1;
	
	bool fullLifes;
	
	public static bool spawnHealUfo = true;
	
	bool healNow = false;
	
	int[] invaderIDs;
	
	int i = 0;
	
	
	GameObject[] particleArray = new GameObject[2];
	void Start()
	{
		
		gameManager = (GameManager) GameObject.FindObjectOfType(typeof(GameManager));
		invaderShotManager = (InvaderShotManager) GameObject.FindObjectOfType(typeof(InvaderShotManager));
		
		invaderIDs = new int[GameManager.invaderList.Count];
		
		
		foreach(GameObject inv in GameManager.invaderList){
			potentialInvadersToHeal.Add(inv);
		}
	}
	
	void Update()
	{
		
		if(GameManager.gamePaused) { GameManager.PauseGame(true); return; }
		
		if(gameObject.transform.position.x > Boundaries.left)
		{
			if(gameObject.transform.position.x < Boundaries.right)
			{
				Debug.Log("healedInvadersList.Count: " + healedInvadersList.Count);
				Debug.Log("GameManager.enemyCount: " + GameManager.enemyCount);
				
				// healTime starts at 1, so the first pick happens once the game clock passes 1 s,
				// and then every 1.5 s after that.
				if(Time.time > healTime)
				{
					healTime = Time.time + 1.5f;
					
					foreach(GameObject invader in GameManager.invaderList) {
						if(invader.GetComponent<BlockInvaderBehaviour>().lifes < invader.GetComponent<BlockInvaderBehaviour>().maxlifes) {
							if(!potentialInvadersToHeal.Contains(invader))
								potentialInvadersToHeal.Add(invader);
						}
						else {
							if(potentialInvadersToHeal.Contains(invader))
								potentialInvadersToHeal.Remove(invader);
						}
					}
					
					// With nobody left to heal, the previous pick is kept and spawnUFO is cleared
					// on the game manager.
					if(potentialInvadersToHeal.Count > 0) {
						int randomIndex = Random.Range(0, potentialInvadersToHeal.Count);
						invader = potentialInvadersToHeal[randomIndex];
					}
					else {
						gameManager.spawnUFO = false;
					}
					if(invader) {
						invaderBehaviour = invader.GetComponent<BlockInvaderBehaviour>();
						invaderBehaviour.SetInvaderToHeal(invader);
					}
					
					if(invader != null) {
						// The catch logs instead when the invader has no Health(Clone) child,
						// because FindChild then returns null and reading .gameObject throws.
						try {
							DestroyParticle();
						}
						catch {
							Debug.Log("No Health Particle");
						}
					}
					
					healNow = true;
				}

				timer -= Time.deltaTime;
			
					
				if(invader != null){
					
					invaderPosition = invader.transform.position;
					ufoPosition = gameObject.transform.position ;
					
					// The particles and the ray are created on the first frames and only moved
					// afterwards; the end particle is handled only once the start particle exists.
					if(!internStartParticle)
					{
						internStartParticle = (GameObject) Instantiate(startParticle);
						internStartParticle.transform.parent = gameObject.transform;
						internStartParticle.name = "ufoParticle" ; 
					}
					else {
						internStartParticle.transform.position = ufoPosition;
						
					
							if(!internEndParticle)
							{
								internEndParticle = (GameObject) Instantiate(startParticle);
								internEndParticle.transform.parent = gameObject.transform;
								internEndParticle.name = "invaderParticle" ;
							}
							else
								internEndParticle.transform.position = invaderPosition;
						}
						
						if(!internHealthRay)
						{
							internHealthRay = (GameObject) Instantiate(healthRay);
							internHealthRay.transform.parent = gameObject.transform;
							internHealthRay.name = "healthRay" ;
						}
						else
								internHealthRay.transform.position = new Vector3(ufoPosition.x, ufoPosition.y - 0.2f, ufoPosition.z);
							
							// Length is measured from 0.5 below the UFO, and the ray's y scale
							// becomes 10.5 × (distance + 0.5); a distance of 2 gives 26.25.
							distance = Vector3.Distance(new Vector3(ufoPosition.x, ufoPosition.y - 0.5f, ufoPosition.z), invaderPosition);

		
							internHealthRay.transform.localScale = new Vector3(1, distance + 0.5f , 0) * 10.5f;
							
		
							// cross.z equals the x of ufoPosition − invaderPosition, so the angle
							// is negated when the UFO is to the right, which turns the ray's local
							// up toward the UFO. A UFO 3 units right of and 2 above the invader
							// gives about −56.3°.
							rotation = Vector3.Angle(ufoPosition - invaderPosition, Vector3.up);
							Vector3 cross = Vector3.Cross(ufoPosition - invaderPosition, Vector3.up);
							
							if (cross.z > 0)
     	  						rotation = -rotation;
							
							internHealthRay.transform.rotation = Quaternion.Euler(0, 0, rotation);
							
						}
						
					}
				}
		
	// Also clears the shared injuredInvadersList on InvaderShotManager.
	if(gameObject.transform.position.x > Boundaries.right || invader == null) {
		Destroy(internStartParticle);
		Destroy(internEndParticle);
		Destroy(internHealthRay);
		InvaderShotManager.injuredInvadersList.Clear();
	}
		
		
	}
	
	void HealParticle()
	{
		particle = (GameObject) Instantiate(healthParticle);
		particle.transform.parent = invader.transform;
		particle.transform.localPosition = Vector3.zero;
	}
	
	void DestroyParticle()
	{
		// Only an invader still below maxlifes loses its Health(Clone) child.
		if(invaderBehaviour.lifes < invaderBehaviour.maxlifes)
			Destroy(invader.transform.FindChild("Health(Clone)").gameObject);
	}
	
	void ActivateHeal()
	{        
		bool test = false;
		
		if(invader != null){
			if(invaderBehaviour.lifes < invaderBehaviour.maxlifes)
			{
				// timer counts down in Update, so a life is added only after the one-second
				// countdown has elapsed.
				if(timer <= 0) {
					test = true;
					invaderBehaviour.lifes += 1;
					Debug.Log("invader: " + invaderBehaviour.name + " lifes: " + invaderBehaviour.lifes);
					timer = 1;
				}
			}
			
			Debug.Log("test: " + test);
			
			if(test) {
					HealParticle();
			}
		}
	}
}
