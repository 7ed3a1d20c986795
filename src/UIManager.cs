/*
 * Computes shared screen metrics in static fields: the larger screen dimension as width, a uniform
 * scale against a 1024x768 reference, the screen size in reference units and a matrix that applies
 * that scale. Awake sets them once. Update recomputes all but the midpoint while Interactive is
 * true and the stored size differs from the screen.
 */
using UnityEngine;

public class UIManager : MonoBehaviour
{
	public bool Interactive = true;
	public static float screenWidth; // will store the width of the screen
	public static float screenHeight; // will store the height of the screen

	public static float fontScaleFactor; // makes sure the fonts will be scaled correctly (defaut 1 : 1024x768)
	public static float scaledScreenWidth;
	public static float scaledScreenHeight;
	public static Vector2 screenMidPoint;

	public bool hideInputField = true;
	public static Matrix4x4 fontScaleMatrix;

	void Awake()
	{
		// The larger dimension always becomes the width, so the metrics stay landscape however the
		// device is held.
		if (Screen.width > Screen.height)
		{
			screenWidth = Screen.width;
			screenHeight = Screen.height;
		}
		else
		{
			screenWidth = Screen.height;
			screenHeight = Screen.width;
		}

		// Takes the smaller ratio so 1024x768 content fits on both axes; at 1920x1080 that is
		// min(1.40625, 1.875) = 1.40625, giving a scaled size of about 1365.33 x 768.
		fontScaleFactor = screenHeight/768f <= screenWidth/1024f ? screenHeight/768f : screenWidth/1024f;
		scaledScreenWidth = screenWidth/fontScaleFactor;
		scaledScreenHeight = screenHeight/fontScaleFactor;
		fontScaleMatrix = Matrix4x4.TRS (Vector3.zero, Quaternion.identity, new Vector3 (fontScaleFactor, fontScaleFactor, 1f));

		screenMidPoint = new Vector2(screenWidth/2, screenHeight/2);
		TouchScreenKeyboard.hideInput = hideInputField;
	}

	void Update()
	{
		if((Screen.width != screenWidth || Screen.height != screenHeight) && Interactive == true)
		{
			if (Screen.width > Screen.height)
			{
				screenWidth = Screen.width;
				screenHeight = Screen.height;
			}
			else
			{
				screenWidth = Screen.height;
				screenHeight = Screen.width;
			}
			
			fontScaleFactor = screenHeight/768f <= screenWidth/1024f ? screenHeight/768f : screenWidth/1024f;
			scaledScreenWidth = screenWidth/fontScaleFactor;
			scaledScreenHeight = screenHeight/fontScaleFactor;
			fontScaleMatrix = Matrix4x4.TRS (Vector3.zero, Quaternion.identity, new Vector3 (fontScaleFactor, fontScaleFactor, 1f));
		}
	}
}
