/*
 * At start, moves a bomb hint under the object tagged BombWeapon and either kind of ufo bomb under
 * the object tagged ManagerObject; other tags keep their parent.
 */
using UnityEngine;

public class SetParentTransform : MonoBehaviour {
	
	void Start () {
	    if(gameObject.tag == "BombHint") {
            transform.parent = GameObject.FindGameObjectWithTag("BombWeapon").transform;
        }
        if(gameObject.tag == "UfoBombs") {
			transform.parent = GameObject.FindGameObjectWithTag("ManagerObject").transform;
		}
        if(gameObject.tag == "UfoElectroBombs") {
            transform.parent = GameObject.FindGameObjectWithTag("ManagerObject").transform;
        }
    }
}
