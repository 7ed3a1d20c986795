/*
 * Shrinks a health bar as the boss takes player hits, reading the running hit total from
 * RootBossBehaviour each frame. At a quarter of its starting width it turns on the rage mode that
 * RootBossBehaviour polls. At zero width it hides the bar and its sibling lifebar plane and raises
 * the static flag that starts removing the boss's eyes.
 */
using UnityEngine;

public class BossHealth : MonoBehaviour {

    public float healthPoints;
    public float shotsTillBossDeath;

    GameObject boss;
    RootBossBehaviour rtBossBehav;
    PlayerShotManager shotManager;
    int shotsHitted;
    int lastShotsHitted;
    Vector3 initialHealthBeamScale;
    Vector3 initialPosition;
    public static bool destroyBossElementsNow = false;
    bool bossRageMode;
    Transform lifebarPlane;

    void Start () {
        boss = GameObject.Find("boss_invader_01");
        if (boss)
        {
            rtBossBehav = boss.GetComponent<RootBossBehaviour>();
        }
        initialHealthBeamScale = transform.localScale;
        initialPosition = transform.position;
        bossRageMode = false;
        // Static fields keep their value across scene loads, so the flag is cleared here for each
        // new boss.
        destroyBossElementsNow = false;
        // Get the lifebar plane
        lifebarPlane = transform.parent.GetChild(1);
    }

	void Update () {

        // get hitted shots
        shotsHitted = rtBossBehav.GetNumberOfShotsThatHittetBoss();

        // if bigger than 0 and new shot comes in [neueShots != alteShots]
        if ( (shotsHitted != 0) && (shotsHitted != lastShotsHitted))
        {
            // update last shots
            lastShotsHitted = shotsHitted;

            // Rescale health beam per shot!
            ReScaleHealthBeamPerShot(shotsHitted);
        }

        // Example: with shotsTillBossDeath 20, the bar reaches a quarter of its width after 15
        // hits.
        if (transform.localScale.x <= (initialHealthBeamScale.x / 4) && !bossRageMode)
        {
            Debug.Log("RAGE MODE ON !!");
            bossRageMode = true;
        }
    }

    void ReScaleHealthBeamPerShot(float shots)
    {
        if (transform.localScale.x > 0)
        {
            // healthPoints cancels out, so each hit removes initialX / shotsTillBossDeath of
            // width; a starting x scale of 4 and 20 shots give 0.2 per hit.
            float posOffset = initialHealthBeamScale.x / healthPoints;
            float widthPerShot = posOffset * (healthPoints / shotsTillBossDeath);
            float calcPosOffset = shots * widthPerShot;

            transform.localScale = initialHealthBeamScale - new Vector3(calcPosOffset, 0, 0);
            // Moving the centre left by half the lost width keeps the left end fixed when the mesh
            // width follows its x scale. Both values are measured from the starting ones, so only
            // the hit total matters.
            transform.position = initialPosition - new Vector3(calcPosOffset / 2, 0, 0);
        }

        if (transform.localScale.x <= 0)
        {
            transform.renderer.enabled = false;
            lifebarPlane.renderer.enabled = false;
            destroyBossElementsNow = true;
        }
    }

    public bool GetBossRageMode()
    {
        return bossRageMode;
    }
}
