/*
 * A bunker piece that is destroyed by anything entering its trigger, handing enemy shots back to
 * InvaderShotManager and player shots or aliens to PlayerShotManager.
 */
using UnityEngine;

public class Bunker : MonoBehaviour
{

	PlayerShotManager psm;
	InvaderShotManager ism;

	void Start()
	{
		this.psm = (PlayerShotManager)FindObjectOfType(typeof(PlayerShotManager));
		this.ism = (InvaderShotManager)FindObjectOfType(typeof(InvaderShotManager));
	}

	void OnTriggerEnter(Collider shot)// trifft der Schuss auf etwas drauf
	{
		if ((shot.tag == "EnemyWeapon") || (shot.tag == "Player") || (shot.tag == "Alien"))
		{
			if (shot.tag == "EnemyWeapon")
			{
				this.ism.ShotSetter(shot.gameObject);
			}
			else
			{
				this.psm.ShotSetter(shot.gameObject);
			}
		}

		// This runs on every entry, shot or not, so any bunker hit resets the player's combo.
		this.psm.comboCounter = 0;
		Destroy (this.gameObject);

	}
}
