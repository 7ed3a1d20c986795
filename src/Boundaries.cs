/*
 * Publishes the play-field edges as statics around x 0, taken from the inspector width and height,
 * for other scripts to test against, and draws them as an editor rectangle.
 */
using UnityEngine;

public class Boundaries : MonoBehaviour
{

	private const float center = 0;

	public float width, height;

	public static float top, bottom, right, left;

	void Awake()
	{
        top = height;
        right = center + width;
        left = center - width;
        bottom = -top;
    }

	void OnDrawGizmos()// Zeichenbringen
	{
		Gizmos.DrawLine (new Vector3(left, top, 0), new Vector3(right, top, 0));

		Gizmos.DrawLine (new Vector3(left, top, 0), new Vector3(left, bottom, 0));  // 2. Zeile
		Gizmos.DrawLine (new Vector3(right, top, 0), new Vector3(right, bottom, 0));
		Gizmos.DrawLine (new Vector3(left, bottom, 0), new Vector3(right, bottom, 0));
	}

}
