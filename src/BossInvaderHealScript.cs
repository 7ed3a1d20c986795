/*
 * Boss heal weapon: while enabled and the game is not paused, it picks a random boss part at each
 * heal time and gives it one life if it is below its maximum, showing a particle on that part's
 * weapon.
 */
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
		Start();
	}
		
	private void OnDisable() {
		if(particle != null) {
			Destroy(particle);
		}
	}
	
	// Use this for initialization
	void Start () {
		// The value is compared with Time.timeSinceLevelLoad, so it is a time since the level
		// loaded, not a delay after enabling; enabled at 10 seconds with the default 2, it heals
		// on the first unpaused Update.
		healTime = firstHealAfterSecs;
		bossBehaviour = transform.root.GetComponentInChildren<BossBehaviour>();
	}
	
	// Update is called once per frame
	void Update () {
		if(GameManager.gamePaused) return;
		
		// bossLimp is always cleared after a pick, so this only waits for the heal time; for
		// example, a pick at 5 seconds with a 2.5-second interval allows the next one at 7.5.
		if(bossLimp == null && Time.timeSinceLevelLoad > healTime) {
			healTime = Time.timeSinceLevelLoad + healIntervalInSecs;
			bossLimp = bossBehaviour.GetRandomBossLimp();
			// A randomly picked part already at full life is skipped until the next heal time.
			if(bossLimp.lifes < bossLimp.maxLifes) {
				ActivateHeal();
			}
			bossLimp = null;
		} 
	}
	
	private void HealParticle() {
		particle = (GameObject)GameObject.Instantiate(healthParticle);
		particle.transform.parent = bossLimp.weapon.transform;
		particle.transform.localPosition = Vector3.zero;
	}
	
	private void ActivateHeal() {
		// Removing the previous particle keeps at most one heal effect on screen.
		if(particle != null) {
			Destroy(particle);
		}
		if(bossLimp.lifes < bossLimp.maxLifes) {
			Debug.Log(gameObject.name + " heals " + bossLimp.limp.name);
			// This raises BossSettings.lifes, while BossBehaviour's removal check reads the lives
			// on the part's BossHitzones component.
			bossLimp.lifes++;
			HealParticle();
		}
	}
}
