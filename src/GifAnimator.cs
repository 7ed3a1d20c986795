/*
 * Cycles the renderer's main texture through pictureArray at eight textures per second, wrapping
 * around: at 1.3 s with three textures, 10.4 % 3 = 1.4 selects index 1.
 */
using UnityEngine;

public class GifAnimator : MonoBehaviour {
	
	//ter kann 2 texturen in den Array Rein ziehen und die laufen dann...
	public Texture2D[] pictureArray= new Texture2D[0];
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		//motion speed...
		int aniSpeed = 8;
		//pictureArray.Length calculates the number of textures... 
		float pingpong = Time.time*aniSpeed % (pictureArray.Length);
		
		//changes "MainTexture" by the actual position of pingpong variable...
		renderer.material.mainTexture = pictureArray[(int) pingpong];
	}
}
