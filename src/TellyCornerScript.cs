/*
 * Draws four corner frames over the screen on each GUI pass; each is a square whose side is
 * cornerLengthInScreenPercentage of the screen width, cut from one quarter of a shared texture.
 */
using UnityEngine;

public class TellyCornerScript : MonoBehaviour {
	public Texture2D gfx_tellycorners;
	private float width;
	private Rect topLeft, bottomLeft, topRight, bottomRight;
	public float cornerLengthInScreenPercentage = 20.0f;
	// Use this for initialization
	void Start () {
		width = Screen.width*0.05f;
	}
	
	void OnGUI()
	{
		
		// Recomputed on every GUI call so it follows resolution changes; the value set in Start is
		// replaced here before it is ever read.
		width = Screen.width*cornerLengthInScreenPercentage/100.0f;

		topLeft = new Rect(0,0,width,width);
		topRight = new Rect(Screen.width-width,0,width,width);
		
		bottomLeft = new Rect(0,Screen.height-width,width,width);
		bottomRight = new Rect(Screen.width-width,
		                       Screen.height-width,
		                       width,width);
		
		// A high depth draws these corners behind GUI from scripts with a lower depth.
		GUI.depth = 99;
		
		
		GUI.DrawTextureWithTexCoords(bottomLeft, gfx_tellycorners, new Rect(0,0,.5f,.5f));
		GUI.DrawTextureWithTexCoords(bottomRight, gfx_tellycorners, new Rect(.5f,0,.5f,.5f));
		GUI.DrawTextureWithTexCoords(topLeft, gfx_tellycorners, new Rect(0,.5f,.5f,.5f));
		GUI.DrawTextureWithTexCoords(topRight, gfx_tellycorners, new Rect(.5f,.5f,.5f,.5f));
	}
	
}
