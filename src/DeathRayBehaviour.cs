/*
 * Runs a UFO death ray that fires in cycles. After a 0.4 s preload, Update sets firing, keeps the
 * flash particle system playing and counts down a one-second beam timer. When that timer runs out,
 * BeamFailure turns the beam, sound, smoke and children off for 1.5 s and then back on, and the
 * preload set in DisableBeam holds off firing for that same span. Start caches the parent's first
 * two children as flash and smoke, and this object's direct children for SwitchStatus.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DeathRayBehaviour : MonoBehaviour {
	private float failTimer;
	
	public GameObject chargeParticle; 
	
	List<Transform> childList = new List<Transform>();
	private GameObject particle;
	private GameObject weaponObject;
	private Transform parentObject;
	private ParticleSystem particleFlash;
	private ParticleSystem particleSmoke;
	

	
	private float preLoadDeathRay = 0.4f;
	private float timer = 1.0f;
	private bool firing = false ;
		
	void Start()
	{
		parentObject = gameObject.transform.parent;
		particleFlash = parentObject.GetChild(0).GetComponent<ParticleSystem>();
		particleSmoke = parentObject.GetChild(1).GetComponent<ParticleSystem>();
		
		Debug.Log(parentObject.name);
		
		// Enumerating a Transform yields only its direct children, so only those are collected and
		// searched by name.
		foreach (Transform child in transform.GetComponentInChildren<Transform>()) {
			childList.Add(child);
			
			if(child.name == "particle_flash")
				particle = child.gameObject;
			
			if(child.name == "ufo_weapon_01")
				weaponObject = child.gameObject;
			
			Debug.Log(child.name);
		}
	}
	
	void ActivateParticle()
	{
		particle.SetActive(true);
	}
	
	void SwitchStatus(bool status){
		foreach (Transform child in childList) {
			child.gameObject.SetActive(status);
		}

	}
	
	void DisableBeam()
	{
		firing = false;
		// The preload counts down through the 1.5 s failure wait, so the flash comes back with the
		// beam and not during the wait.
		preLoadDeathRay = 1.5f;

		audio.Stop();
		particleFlash.Stop();
		particleSmoke.enableEmission = false;
		parentObject.GetChild(0).gameObject.SetActive(false);
		SwitchStatus(false);
		particle.SetActive(false);
	}
 
	void EnableBeam()
	{
		timer = 1.0f;
		particleSmoke.enableEmission = true;
		audio.Play();
		SwitchStatus(true);
	}
	
	
	IEnumerator BeamFailure()
	{
		DisableBeam();
       	yield return new WaitForSeconds(1.5f);
		EnableBeam();
	}
	
	void Update()
	{
		if(GameManager.gamePaused) { GameManager.PauseGame(true); return; }
		
		if(weaponObject) {
			// Pins the weapon child to this object's origin every frame.
			weaponObject.transform.localPosition = Vector3.zero;
			weaponObject.transform.localRotation = Quaternion.identity;
		}

		preLoadDeathRay -= Time.deltaTime;
				
		if(preLoadDeathRay <= 0)    
			firing = true ;
		
		if(firing) {
			timer -= Time.deltaTime;
			
			parentObject.GetChild(0).gameObject.SetActive(true);
			particleFlash.Play();
			
			// failTimer blocks another BeamFailure for 2 s after one starts.
			if(timer <= 0 && Time.time > failTimer) {
				StartCoroutine(BeamFailure());
				failTimer = Time.time + 2f;
			}
		}
	}

}
