/*
 * Boss death-ray weapon: on enabling, it collects its children, plays its audio and turns the
 * children on; on disabling, it stops the audio and turns them and the flash particle off. A
 * sibling smoke object is kept at the bottom boundary under the beam.
 */
using System.Collections.Generic;
using UnityEngine;

public class BossInvaderDeathRay : MonoBehaviour {

	[HideInInspector]
	public bool activedFromBoss;
	private float failTimer;
	private GameObject particle;
	private	GameObject smoke;
	
	private List<Transform> childList = new List<Transform>();
	
	private void OnEnable() {
		// Calling Start from OnEnable repeats the child lookup and beam start on each activation,
		// not only the first.
		Start();
	}
		
	private void OnDisable() {
		DisableBeam();
	}
	
	// Use this for initialization
	private void Start () {
		// The smoke is found by name under this object's parent, so that parent must have a child
		// called particle_smoke.
		smoke = transform.parent.FindChild("particle_smoke").gameObject;
		// GetComponentInChildren returns this object's own Transform, and iterating a Transform
		// yields its direct children.
		var myChildObjects = this.GetComponentInChildren<Transform>();
		foreach (Transform child in myChildObjects) {
			childList.Add(child);
			if(child.name == "particle_flash") {
				particle = child.gameObject;
			}
		}
		
		EnableBeam();
    }
		
	private void ActivateParticle() {
		particle.SetActive(true);
	}
	
	private void SwitchStatus(bool status) {
		foreach(Transform temp in childList) {
			temp.gameObject.SetActive(status);
		}
	}
	
	private void DisableBeam() {
		this.audio.Stop();
		SwitchStatus(false);
		particle.SetActive(false);
	}
	
	private void EnableBeam() {
		this.audio.Play();
		SwitchStatus(true);
	}
	
	// Update is called once per frame
	private void Update () {
		// The smoke follows the beam's x and z while staying on the bottom boundary.
		smoke.transform.position = new Vector3(transform.position.x, Boundaries.bottom, transform.position.z);
	}
	
	
}
