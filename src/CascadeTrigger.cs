/*
 * Counts passes of the boss's Cascade-tagged collider through a trigger that jumps to the opposite
 * side of the field after each pass, and drives the cascade phases through static flags read by
 * RootBossBehaviour. The pass before the limit raises speedUpNow. The limit pass starts cascade
 * shooting and pulls the trigger one unit inward. The first pass after that ends cascade shooting
 * and pushes the trigger back out.
 */
using UnityEngine;

public class CascadeTrigger : MonoBehaviour
{

    RootBossBehaviour rootBossBehaviour;
    public static Vector3 initPosition;
    public static bool speedUpNow = false;
    int triggerCount = 0;
    public int startCascadeShootingAt = 4;
    public static bool startCascadeShootingMode = false;
    bool endCascadeFiring = false;
    bool changeTriggerPos = false;
    public static bool gotTriggered = false;

    void Start()
    {
        initPosition = this.transform.position;
        // Static too, so a speed-up or cascade cut off by leaving the level must not carry into the
        // next load, where it would keep the boss from shooting.
        speedUpNow = false;
        startCascadeShootingMode = false;
    }

    void Update()
    {
        if (changeTriggerPos)
        {
            changeTriggerPos = false;
            float offset = SetNewTriggerPosition(true, 1f);
            this.transform.position = new Vector3(this.transform.position.x - offset, initPosition.y, initPosition.z);
        }
    }

    void OnTriggerEnter(Collider boss)
    {
        if (boss.transform.tag == "Cascade")
        {
            Debug.Log("Triggered Boss");

            if (triggerCount < startCascadeShootingAt)
            {
                triggerCount += 1;

                // Trigger ist auf andere Spielfeldstaete lunzen
                this.transform.position = new Vector3(this.transform.position.x * -1, initPosition.y, initPosition.z);

                if (triggerCount == 1)
                {
                    if (endCascadeFiring)
                    {
                        Debug.Log("END firing in Cascade MODE");
                        changeTriggerPos = false;
                        startCascadeShootingMode = false;
                        endCascadeFiring = false;
                        float offset = SetNewTriggerPosition(false, 1f);
                        this.transform.position = new Vector3(this.transform.position.x - offset, initPosition.y, initPosition.z);
                    }
                }

                if (triggerCount == (startCascadeShootingAt - 1))
                {
                    Debug.Log("SPEED UP NOW");
                    speedUpNow = true;
                }

                if (triggerCount == startCascadeShootingAt)
                {
                    triggerCount = 0;
                    Debug.Log("Set bool for change trigger pos");
                    changeTriggerPos = true;
                    speedUpNow = false;
                    endCascadeFiring = true;
                    startCascadeShootingMode = true;
                    Debug.Log("Firing in Cascade MODE");
                }
                Debug.Log("TriggerCount: " + triggerCount);
            }
        }

    }

    /// <summary>
    /// With changeOfSign true, the returned offset, subtracted from x, moves the trigger one unit
    /// toward 0 (5 becomes 4, -5 becomes -4). With false it moves one unit away (-4 becomes -5).
    /// </summary>
    float SetNewTriggerPosition (bool changeOfSign, float newOffset)
    { // Change sign or not

        float newTriggerPosOffset = 0.0f;

        if (changeOfSign) // x changes value
        {
            if (this.transform.position.x > 0)
            {// change to  -
                newTriggerPosOffset = newOffset;
            }
            else
            {//  change to  +
                newTriggerPosOffset = -newOffset;
            }

            return newTriggerPosOffset;
        }

        if (this.transform.position.x > 0)
        {// stay at  + but decrease to +1
            newTriggerPosOffset = -newOffset;
        }
        else
        {//  stay at  - but decrease to -1
            newTriggerPosOffset = newOffset;
        }

        return newTriggerPosOffset;
    }
}
