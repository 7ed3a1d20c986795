/*
 * Spawns a small tile particle at the first contact point whenever this shot collides with an
 * object tagged Obstacle or Bunker.
 */
using UnityEngine;

public class InvaderShot : MonoBehaviour
{			
	public GameObject smallTileParticle;
	
	private void Start()
	{
	
	}
	
	private void Update()
	{
		
	}
	
	private void OnCollisionEnter (Collision obstacle)
	{
		if(obstacle.transform.tag == "Obstacle" || obstacle.transform.tag == "Bunker")
		{
			var iSmallTileParticle = (GameObject) Instantiate(smallTileParticle);
			iSmallTileParticle.transform.position = obstacle.contacts[0].point;
		}
	}
}
