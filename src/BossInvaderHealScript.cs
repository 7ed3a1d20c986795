using UnityEngine;

public class BossInvaderHealScript : MonoBehaviour {

	private BossBehaviour bossBehaviour;
	private BossSettings bossLimp;
	public float firstHealAfterSecs = 2f;
	public float healIntervalInSecs = 2.5f;
	private float healTime;
	public GameObject healthParticle;
	private GameObject particle;
	
	private void OnEnable() {
		// Rerunning Start resets the first-heal delay each time the weapon is enabled.
		Start();
	}
		
	private void OnDisable() {
		if(particle != null) {
			Destroy(particle);
		}
	}
	
	// Use this for initialization
	void Start () {
		healTime = firstHealAfterSecs;
		bossBehaviour = transform.root.GetComponentInChildren<BossBehaviour>();
	}
	
	// Update is called once per frame
	void Update () {
		if(GameManager.gamePaused) return;
		
		// The first heal compares against time since level load, later ones against Time.time plus
		// the interval.
		if(bossLimp == null && Time.timeSinceLevelLoad > healTime) {
			healTime = Time.time + healIntervalInSecs;
			bossLimp = bossBehaviour.GetRandomBossLimp();
			// A randomly picked part already at full life is kept in bossLimp, which blocks
			// further heals while it stays set.
			if(bossLimp.lifes < bossLimp.maxLifes) {
				ActivateHeal();
				bossLimp = null;
			}
		} 
	}
	
	private void HealParticle() {
		particle = (GameObject)GameObject.Instantiate(healthParticle);
		particle.transform.parent = bossLimp.weapon.transform;
		particle.transform.localPosition = Vector3.zero;
	}
	
	private void ActivateHeal() {
		if(particle != null) {
			Destroy(particle);
		}
		if(bossLimp.lifes < bossLimp.maxLifes) {
			Debug.Log(gameObject.name + " heals " + bossLimp.limp.name);
			bossLimp.lifes++;
			HealParticle();
		}
	}
}
