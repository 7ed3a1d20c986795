/*
 * Destroys its own game object each frame check once the required particle system is no longer
 * alive.
 */
using UnityEngine;

[RequireComponent (typeof(ParticleSystem))]
public class ParticleOneShot : MonoBehaviour
{
	private ParticleSystem	ps;
	void Start ()
	{
		ps	= GetComponent<ParticleSystem> ();
	}

	void Update ()
	{
		if (ps && !ps.IsAlive())
		{
			Destroy(this.gameObject);
		}
	}
}
