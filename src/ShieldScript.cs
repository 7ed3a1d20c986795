/*
 * Shield placed as a child of an invader or block invader that absorbs colliding objects tagged
 * Player until its strength runs out. Start tells the parent's behaviour that it is shielded. Each
 * absorbed hit hides the shot, takes it back off the player's shot count and marks it for removal
 * by PlayerShotManager. When strength reaches zero the parent is told the shield is gone, 25
 * points are scored and the shield destroys itself.
 */
using UnityEngine;
using System.Collections;

public class ShieldScript : MonoBehaviour {
	
	int i;
	PlayerShotManager shotManager;
	InvaderBehaviour invaderBehaviour;
    BlockInvaderBehaviour blockBehaviour;
	GameManager gameManager;
	GameObject shield;
	public int shieldStrength;

	void Start () {
		gameManager = (GameManager)FindObjectOfType(typeof(GameManager));
        shotManager = (PlayerShotManager)FindObjectOfType(typeof(PlayerShotManager));
        // Needs a parent; either component may be missing, and each is used only if found.
        invaderBehaviour = gameObject.transform.parent.GetComponent<InvaderBehaviour>();
        blockBehaviour = gameObject.transform.parent.GetComponent<BlockInvaderBehaviour>();
        if(invaderBehaviour) {
            invaderBehaviour.SetShieldStatus(true);
        }
        if(blockBehaviour) {
            blockBehaviour.SetShieldStatus(true);
        }
    }
    
    void OnTriggerEnter(Collider shot) {
        if(shot.transform.tag == "Player") {
            shot.gameObject.SetActive(false);
            // With shieldStrength 3 the third hit breaks the shield; a value of 0 or less breaks
            // it on the first.
            shieldStrength--;
            if(PlayerBehaviour.shotsFired > 0) {
                // The absorbed shot is taken back out of the fired count, never below zero.
                PlayerBehaviour.shotsFired--;
            }
            shotManager.ShotSetter(shot.gameObject);
            if(shieldStrength <= 0) {
                if(invaderBehaviour) {
                    invaderBehaviour.SetShieldStatus(false);
                }
                if(blockBehaviour) {
                    blockBehaviour.SetShieldStatus(false);
                    blockBehaviour.ShieldGotHit(true);
                }
                gameManager.SetScore(25);
                gameManager.SetInvaderScore(25);
                transform.GetComponent<MeshRenderer>().enabled = false;
                if(blockBehaviour) {
                    // The block invader's own BoxCollider is switched back on once the shield is
                    // gone.
                    blockBehaviour.gameObject.GetComponent<BoxCollider>().enabled = true;
                }
                Destroy(gameObject);
            }
        }
    }
    
    IEnumerator OnDelete(){
        yield return new WaitForSeconds(0.5f);
        if(invaderBehaviour) {
            invaderBehaviour.gameObject.GetComponent<BoxCollider>().enabled = true;
        }
        if(blockBehaviour) {
            blockBehaviour.gameObject.GetComponent<BoxCollider>().enabled = true;
        }
        Destroy(gameObject);
    }
}
