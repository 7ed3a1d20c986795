/*
 * Two instances, tagged LeftTrigger and RightTrigger on objects named TravelCountTriggerLeft and
 * TravelCountTriggerRight, count entries of Alien-tagged colliders and read and write each other's
 * fields. Each side counts to 3, then hands counting to the other side and raises its speed-up
 * flag. The next entry on the opposite side uses up that flag and tells RootBossBehaviour to
 * change its shot behaviour. The left trigger also counts entries against
 * RootBossBehaviour.maxTravelCount to mark the start and end of a fast move.
 */
using UnityEngine;

public class TravelTrigger : MonoBehaviour {

    string myTag = string.Empty;
    int travelCounter = 0;
    bool fastMoveEnd = false;
    bool fastMoveStart = false;
    int leftCounter;
    int rightCounter;
    bool speedUpFromRight;
    bool speedUpFromLeft;
    bool countRight = false;
    bool countLeft = true;

    RootBossBehaviour rootBossBehaviour;
    TravelTrigger rightTrigger;
    TravelTrigger leftTrigger;

    void Start()
    {
        myTag = this.gameObject.transform.tag;
        rootBossBehaviour = (RootBossBehaviour)FindObjectOfType(typeof(RootBossBehaviour));
        rightTrigger = GameObject.Find("TravelCountTriggerRight").GetComponent<TravelTrigger>();
        leftTrigger = GameObject.Find("TravelCountTriggerLeft").GetComponent<TravelTrigger>();
    }

    void Update()
    {
        /// Balance trigger collisions /////////////////////////////////////////////////////////////////////////////////////////////////////
        if (leftTrigger.leftCounter == 0 && rightTrigger.rightCounter == 0 )
        {
            Debug.Log("1# Change to normal mode?");
            rootBossBehaviour.SetChangeShotBehaviour(false);
        }

        if (leftTrigger.leftCounter == 0 && rightTrigger.rightCounter == 0)
        {
            Debug.Log("2# Change to normal mode?");
            rootBossBehaviour.SetChangeShotBehaviour(false);
        }
        //////////////////////////////////////////////////////////////////////////////////////////////////////////////
    }

    void OnTriggerEnter(Collider other)
    {
        switch(myTag)
        {
            case "LeftTrigger":
                if (other.gameObject.transform.tag == "Alien")
                {
                    rightTrigger = GameObject.Find("TravelCountTriggerRight").GetComponent<TravelTrigger>();

                    if (rightTrigger.speedUpFromRight)
                    {
                        rootBossBehaviour.SetChangeShotBehaviour(true);

                    }

                    rightTrigger.speedUpFromRight = false;

                    // countLeft starts true, so left entries 1 to 3 count up. At 3, counting
                    // stops, and each later left entry resets the counter to 0 until the right
                    // side re-enables it.
                    if (countLeft && leftCounter < 3)
                    {
                        leftCounter += 1;
                        Debug.Log("leftCounter: " + leftCounter);
                    }
                    else
                    {
                        leftCounter = 0;
                        Debug.Log("leftCounter: " + leftCounter);
                    }

                    if (leftCounter == 3)
                    {
                        Debug.Log("leftCounter: " + leftCounter);
                        speedUpFromLeft = true;
                        // Right counting starts only here; countRight is false until the left side
                        // has reached 3.
                        rightTrigger.countRight = true;
                        countLeft = false;
                        RootBossBehaviour.stopCascadeShooting = false;
                    }

                    // Counts every Alien entry on this side, including those that reset
                    // leftCounter; reaching maxTravelCount exactly sets fastMoveStart.
                    travelCounter += 1;
                    if (travelCounter == RootBossBehaviour.maxTravelCount)
                    {
                        fastMoveStart = true;
                    }
                }
                break;
            case "RightTrigger":
                if ( other.gameObject.transform.tag == "Alien") // damit kein Schuss triggert
                {
                    if (leftTrigger.speedUpFromLeft)
                    {
                        rootBossBehaviour.SetChangeShotBehaviour(true);
                    }

                    leftTrigger.speedUpFromLeft = false;

                    // Mirrors the left side, except that countRight is only ever set true. After
                    // the first handover the right side counts whenever its counter is below 3,
                    // and it resets on the entry after 3.
                    if (countRight && rightCounter < 3) 
                    {
                        rightCounter += 1;
                        Debug.Log("rightCounter: " + rightCounter);
                    }
                    else
                    {
                        rightCounter = 0;
                        Debug.Log("rightCounter: " + rightCounter);
                    }

                    if (rightCounter == 3)
                    {
                        Debug.Log("rightCounter: " + rightCounter);
                        speedUpFromRight = true;
                        // Hands counting back to the left side and clears RootBossBehaviour's
                        // cascade stop flag.
                        leftTrigger.countLeft = true;
                        RootBossBehaviour.stopCascadeShooting = false;
                    }

                    // Travel count
                    if (leftTrigger.travelCounter == RootBossBehaviour.maxTravelCount)
                    {
                        // Reads the left trigger's travel counter, so the fast move ends on any
                        // right entry while that counter equals maxTravelCount. The fastMoveStart
                        // cleared here belongs to this right instance.
                        fastMoveEnd = true;
                        Debug.Log("fastMoveEnd: " + fastMoveEnd);
                        fastMoveStart = false;
                    }
                }
                break;
        }
    }

    public bool ActivateFastMoveFromRight()
    {
        return speedUpFromRight;
    }

    public bool ActivateFastMoveFromLeft()
    {
        return speedUpFromLeft;
    }

    public int GetTravelCount()
    {
        return travelCounter;
    }

    public void SetTravelCount(int travelCount)
    {
        travelCounter = travelCount;
    }

    public bool GetFastMoveStart()
    {
        return fastMoveStart;
    }

    public void SetFastMoveStart(bool boolean)
    {
        fastMoveStart = boolean;
    }

    /// <summary>
    /// Polled by RootBossBehaviour.GetTravelCount on the right trigger.
    /// </summary>
    public bool GetFastMoveEnd()
    {
        return fastMoveEnd;
    }

    public void SetFastMoveEnd(bool boolean)
    {
        fastMoveEnd = boolean;
    }
}
