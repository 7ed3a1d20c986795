/*
 * Holds the life of one boss eye, taken from the RootBossBehaviour settings entry with the
 * matching ID; RootBossBehaviour removes the eye once this reaches 0.
 */
using UnityEngine;

public class HitZone : MonoBehaviour {

    public int life;
    public int myHitZoneID;
    GameObject rtBossBehavior;
    RootBossBehaviour rtBossBehaviorScript;
    bool mainEye = false;

	void Start () {
        rtBossBehaviorScript = FindObjectOfType<RootBossBehaviour>();
        for (int i = 0; i < rtBossBehaviorScript.bossSettingList.Count; i++)
        {
            if (myHitZoneID == rtBossBehaviorScript.bossSettingList[i].ID)
            {
                life = rtBossBehaviorScript.bossSettingList[i].life;
            }
            // Zone ID 2 is flagged as the main eye whenever the list has any entries, and it takes
            // no damage until only one entry is left.
            if (myHitZoneID == 2)
            {
                mainEye = true; // Ergebnis der normalen Sequenz auslesen
            }
        }
	}

    void OnTriggerEnter(Collider shot)
    {
         // Player shots lower life only after BossHealth has raised its destroy flag and while no
         // cascade fire is running.
         if ((BossHealth.destroyBossElementsNow) && !RootBossBehaviour.bossIsCascadeFiring && shot.tag == "Player")
        {
            if (rtBossBehaviorScript.bossSettingList.Count == 1)
            { // Wenn nur noch das main eye übrig ist - Bossbewegungsticker muss freigegeben werden
                mainEye = false;
            }
            if (life > 0 && !mainEye)
            {
                
                 life = life - 1;
            }
        }
    }
}
