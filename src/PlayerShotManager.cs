/*
 * Records itself as the static instance and sets shots to travel upward at GameManager's shoot
 * speed.
 */
using UnityEngine;

public class PlayerShotManager : ShotManager {
    
    static PlayerShotManager instance;
    
    private void Start () {
		instance = this;
        moveVector = new Vector3(0f, gameManager.GetShootSpeed(), 0f);
	}
    
    public static PlayerShotManager GetInstance() {
        return instance;
    }
}
