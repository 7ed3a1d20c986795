/*
 * Base for shot managers: ShotCreation instantiates shotPrefab into shotList, and every
 * FixedUpdate moves each shot by moveVector, which subclasses set. A shot is destroyed when a
 * collision handler has passed it to ShotSetter, or when it leaves the band from -8 to 8 on y.
 * comboCounter counts shots removed by hits and drops to 0 when one flies out of range.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShotManager : MonoBehaviour{
	protected GameManager gameManager;
	protected GameObject shotComparator;
	protected int shotCount;
	private const float shotRange = 8f;
	protected Vector3 moveVector;
	
	[HideInInspector]
	public int comboCounter = 0;
	
	public GameObject shotPrefab;
	protected int index;
	public List<GameObject> shotList = new List<GameObject>();

	void Awake(){
		// GameManager must sit on the same GameObject.
		gameManager = GetComponent<GameManager>();
	}
	
    public void ShotSetter(GameObject collisionObject){
        shotComparator = collisionObject;
    }
	
	public void ShotCreation(Vector3 _position){
		GameObject shot = (GameObject)Instantiate(shotPrefab);
		shot.transform.position = _position;
		// The shotCount suffix gives each shot a unique name within this manager.
		shot.name += shotCount;
		shotCount++;
		shotList.Add(shot);
	}

    protected virtual void FixedUpdate() {
        // While paused outside the options screen, all shots are removed unless dontDestroyShots
        // is set; otherwise a pause just freezes them.
        if(GameManager.gamePaused && !GameManager.inOptions && OptionsScript.dontDestroyShots == false){
            DestroyAllUnusedShots();
            return;
        }
        
        if(GameManager.gamePaused){ 
            return;
        }
		UpdateShots();
	}

    protected void UpdateShots() {
        // Runs backwards so that RemoveAt does not shift shots not yet visited. With moveVector.y
        // at 10 and a 0.02 s step, a shot moves 0.2 per step and is removed once it passes y=8.
        for(int i = shotList.Count - 1; i >= 0; i--) {
            if(shotList[i] == shotComparator) {
                DestroyShot(i);
                comboCounter++;
                continue;
            }
            float shotPosition = shotList[i].transform.position.y;
            if(shotPosition < -shotRange || shotPosition > shotRange) {
                DestroyShot(i);
                comboCounter = 0;
                continue;
            }
            shotList[i].transform.position += Time.fixedDeltaTime * moveVector;
        }
    }
    
    protected void DestroyShot(int index) {
        Destroy(shotList[index]);
        shotList.RemoveAt(index);
    }
    
     protected void DestroyAllUnusedShots(){
         Debug.Log("Invader shots get removed!");
         if(shotList.Count > 0 ){
             // Destroys the objects and empties the list, so UpdateShots reads none of them.
             for(int i = 0; i < shotList.Count; i++){
                    Destroy(shotList[i]);
             }
             shotList.Clear();
         }
    }
}
