/*
 * Turns a one-finger touch or a left mouse drag into swipe callbacks. The press position is stored
 * when the touch begins or the button goes down, and on release the distance along each axis
 * decides which delegates fire. The delegates are static, so listeners assigned by other scripts
 * are shared by every instance. Update chooses touch or mouse handling from MainMenuScript.mobile
 * each frame.
 */
using UnityEngine;

public class Gestures : MonoBehaviour
{
    public delegate void SwipeCallback();

    public static SwipeCallback backwardDelegate;
    public static SwipeCallback forwardDelegate;
    public static SwipeCallback upwardDelegate;
    public static SwipeCallback downwardDelegate;

    /// <summary>
    /// Kept from the press frame to the release frame, and overwritten only by the next press.
    /// </summary>
    private Vector2 startPosition;
    private float startTime;

    void SwipeGesture() {
        if (Input.touchCount > 0) {
            if (Input.GetTouch (0).phase == TouchPhase.Began) {
                startPosition = Input.GetTouch (0).position;
            }
        }

        if (Input.touchCount > 0) {
            if (Input.GetTouch (0).phase == TouchPhase.Ended) {
                Vector2 endPosition = Input.GetTouch(0).position;
                Vector2 delta = endPosition - startPosition;
                
                // The square root of the square is the absolute value: a drag from x=100 to x=450
                // gives 350, which clears the 300 threshold.
                float distanceX = Mathf.Sqrt (Mathf.Pow (delta.x, 2));
                float distanceY = Mathf.Sqrt (Mathf.Pow (delta.y, 2));
                
                // The axes are checked independently, so a diagonal swipe longer than 300 on both
                // axes fires two callbacks.
                if (forwardDelegate != null && startPosition.x < endPosition.x && distanceX > 300) {
                    forwardDelegate();
                }
                if (backwardDelegate != null && startPosition.x > endPosition.x && distanceX > 300) {
                    backwardDelegate();
                }
				if (downwardDelegate != null&& startPosition.y > endPosition.y && distanceY > 300) {
					downwardDelegate();
				}
				if (upwardDelegate != null && startPosition.y < endPosition.y && distanceY > 300) {
					upwardDelegate();
				}
            }
        }
    }

    void Update () {
        if(MainMenuScript.mobile)
        {
            SwipeGesture();
        }
        else //PC
        {
            if( Input.GetMouseButtonUp(0) ) {
                Vector2 endPosition = (Vector2)Input.mousePosition;
                Vector2 delta = endPosition - startPosition;
                // Only horizontal distance is measured here, so the mouse can trigger forward and
                // backward but never up or down.
                float distance = Mathf.Sqrt(Mathf.Pow(delta.x,2));

                if(startPosition.x < endPosition.x && distance > 300)
                {
                    forwardDelegate();
                }
                if(startPosition.x > endPosition.x && distance > 300)
                {
                    backwardDelegate();
                }
            }
            if( Input.GetMouseButtonDown(0) ) {
                startPosition = (Vector2)Input.mousePosition;
            }
        }
    }
}
