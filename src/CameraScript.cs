/*
 * Places the main camera at one of two child markers, tagged GameView and BriefingView, depending
 * on whether the story state machine is ready to start. In scenes without a StoryStateMachine the
 * camera stays at the origin.
 */
using UnityEngine;

public class CameraScript : MonoBehaviour
{

    Vector3 gameView;
    Vector3 briefingView;

    StoryStateMachine storyMachine;

	// Use this for initialization
	void Start ()
    {
        storyMachine = (StoryStateMachine)FindObjectOfType(typeof(StoryStateMachine));

        if (storyMachine == null)
        {
            Camera.main.transform.position = Vector3.zero;
        }
        else
        {
            Camera.main.transform.position = gameView;
        }

        // The true argument includes inactive children, so markers on disabled objects still
        // count.
        Transform[] all_transforms = this.gameObject.GetComponentsInChildren<Transform>(true);
        foreach (Transform trans in all_transforms)
        {
            if (trans.tag == "GameView")
            {
                gameView = trans.transform.position;
            }
            if (trans.tag == "BriefingView")
            {
                briefingView = trans.transform.position;
            }
        }  
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (storyMachine == null)
        {
            // With no state machine, the position set in Start is left as it is.
            return;
        }

        if (storyMachine.readyToStartUp)
        {
            Camera.main.transform.position = gameView;
        }
        else
        {
            Camera.main.transform.position = briefingView;
        }
	}
}
