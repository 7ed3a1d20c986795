/*
 * Runs the boss: it moves side to side between the Boundaries edges, fires from its eyes or in
 * cascade bursts from its mouth, and counts player hits for BossHealth. Once BossHealth flags the
 * end, it removes the eyes whose HitZone life is gone. Phase changes come from statics shared with
 * CascadeTrigger, BossHealth and TravelTrigger, and shots read their angle and speed from statics
 * copied here in Start. When no settings entries are left, it records the boss as killed and sets
 * the enemy count to 0.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One boss eye as set in the inspector: its hit collider, its visual, and the ID and starting life
/// that HitZone looks up. The last entry in the list serves as the mouth for cascade shots.
/// </summary>
[System.Serializable]
public class Settings
{
    public GameObject eyeCollider;
    public GameObject eye;
    public int ID;        
    public int life;
}

public class RootBossBehaviour : MonoBehaviour
{
    public float movementSpeed = 1f;
    public List<Settings> bossSettingList = new List<Settings>();

    public GameObject normalShot;
    public GameObject cascadeShot;

    public int maxTrvlCount = 6;
    bool changeDirection = false;
    /// <summary>
    /// Static copy of maxTrvlCount, set in Start and compared by TravelTrigger against its travel
    /// counter.
    /// </summary>
    public static int maxTravelCount = 0;
    int travelCount = 0;
    public float shotAngle = 15f;
    public float shotSpeed = 2f;
    /// <summary>
    /// Starts as the shot interval in seconds, but after the first shot it holds the level time of
    /// the next allowed shot; initialFireRate keeps the interval. With 0.5, the first shot comes
    /// once the level is 0.5 s old and the next one 0.5 s later.
    /// </summary>
    public float fireRate = 0.5f;
    float initialFireRate;
    GameObject boss;
    GameManager gameManager;
    ShotBehaviour shBehaviour;

    // Every fire count there is a little break
    public int shotIntervall = 10;
    int shotsFired = 0;
    public float interjectShootingIntervallFor = 2f;
    int cascadeFiredShots = 0;
    /// <summary>
    /// Lower and upper bound for the random cascade burst length; the upper bound is exclusive.
    /// </summary>
    public int[] cascadeShootingIntervall = new int[2];
    public float interjectCascadeShooting = 1.5f;

    bool changeShootBehaviour = false;
    /// <summary>
    /// Static copies of shotAngle and shotSpeed made in Start, read by ShotBehaviour when a shot
    /// sets its vector.
    /// </summary>
    public static float sAngle;
    public static float sSpeed;

    GameObject travelCountLeftObj;
    TravelTrigger triggerLeft;
    GameObject travelCountRightObj;
    TravelTrigger triggerRight;
    public GameObject bossGetsHittedParticle;

    BossHealth bossHealthScript;
    PlayerShotManager shotManager;
    int hittedShots = 0;
    public static int _bossScore = 0;
    public int bossScore = 10000;

    public static bool bossIsCascadeFiring;
    public static bool stopCascadeShooting = false;
    bool blend = false;
    bool startCascadeFiring = false;
    bool stopNormalShooting = false;
    bool idlePlaying = false;
    bool saveCurrentPos = true;
    bool normalShooting = true;
    public static bool blendToOtherAnimation = false;
    float timer = 1f;
    GameObject cascadeTriggerObj;
    Vector3 currentPosition;
    float leftRange;
    float rightRange;
    bool changeDir = false;
    bool startHeavyShootingRythm = false;
    public GameObject particleExplosion;
    public int destroyParticleCount;
    Vector3 hitPosition;

    void Start()
    {
        boss = this.gameObject;
        // Registers with GameManager.invaderList and disables the InvaderShotManager on the
        // GameManager object, so that manager's Update stops running while the boss is active.
        GameManager.invaderList.Add(boss);

        initialFireRate = fireRate;
        maxTravelCount = maxTrvlCount;
        sAngle = shotAngle;
        sSpeed = shotSpeed;

        gameManager = (GameManager)FindObjectOfType(typeof(GameManager));
        if (gameManager)
        {
            gameManager.GetComponent<InvaderShotManager>().enabled = false;
        }

        travelCountLeftObj = GameObject.Find("TravelCountTriggerLeft");
        if (travelCountLeftObj)
        {
            triggerLeft = travelCountLeftObj.GetComponent<TravelTrigger>();
        }

        travelCountRightObj = GameObject.Find("TravelCountTriggerRight");
        if (travelCountRightObj)
        {
            triggerRight = travelCountRightObj.GetComponent<TravelTrigger>();
        }

        shotManager = (PlayerShotManager)FindObjectOfType(typeof(PlayerShotManager));

        bossHealthScript = FindObjectOfType<BossHealth>();

        cascadeTriggerObj = GameObject.Find("CascadeTrigger");
        // Stops any clip that plays automatically; Update starts the idle clip itself.
        animation.Stop();
        _bossScore = bossScore;
    }

    void Update()
    {
        if (GameManager.gamePaused) // World stop if game paused
        {
            return;
        }

        // idlePlaying keeps Play from restarting the clip. The normal-fire branch clears it again
        // on each frame it runs, and the cascade branch sets blend so this step is skipped.
        if (!blend && !idlePlaying)
        {
            idlePlaying = true;
            animation.Play("boss_01_idle_allopened");
        }

        if (bossIsCascadeFiring && cascadeTriggerObj != null)
        {
            Debug.Log("get in?");
            if (!cascadeTriggerObj.activeInHierarchy)
            {
                cascadeTriggerObj.SetActive(true);
            }
        }

        // Once CascadeTrigger.gotTriggered is set, puts the cascade trigger back at its mirrored
        // start x and hides it.
        if (CascadeTrigger.gotTriggered && cascadeTriggerObj.activeInHierarchy)
        {
            CascadeTrigger.gotTriggered = false;
            cascadeTriggerObj.transform.position = new Vector3(CascadeTrigger.initPosition.x * -1f,CascadeTrigger.initPosition.y,CascadeTrigger.initPosition.z);
            cascadeTriggerObj.SetActive(false);
        }

        if (blendToOtherAnimation)
        {
            animation.Blend("boss_01_idle_allopened");
        }

        // && binds tighter than ||, so once BossHealth's destroy flag is up, normal fire runs
        // whatever the cascade mode or speed-up say.
        if (!CascadeTrigger.startCascadeShootingMode && !stopNormalShooting || BossHealth.destroyBossElementsNow)
        {
            // FireCountdown
            blend = false;
            idlePlaying = false;
            bossIsCascadeFiring = false;
            startCascadeFiring = false; // mouth closed again
            if (Time.timeSinceLevelLoad > fireRate)
            {
                // Example with shotIntervall 10: ticks 1 to 10 each fire a shot, while tick 11
                // fires nothing, resets the count and waits interjectShootingIntervallFor seconds.
                shotsFired++;

                // Check if there has been made enough shots
                if (shotsFired <= shotIntervall)
                {
                    // Reset fire rate to go in another "rhythm"
                    if (startHeavyShootingRythm)
                    {
                        fireRate = Time.timeSinceLevelLoad + (initialFireRate/2f);
                        Debug.Log("heavy shooting");
                    }

                    // normalShooting is assigned after the heavy rhythm, so it wins while true.
                    // During the rage intro both flags are off, fireRate is not advanced, and a
                    // shot comes every frame until the count exceeds shotIntervall.
                    if (normalShooting)
                    {
                        fireRate = Time.timeSinceLevelLoad + initialFireRate;
                        Debug.Log("normal shooting");
                    }

                    GameObject eye = RandomEyeThatWillShoot();
                    
                    if (eye)
                    {
                        // Spawned one unit below the chosen eye's collider at z -0.5, with a
                        // random sideways drift set by ShotMovingVector.
                        GameObject tempShotInstance = (GameObject)Instantiate(normalShot, new Vector3(eye.transform.position.x, eye.transform.position.y - 1, -0.5f), Quaternion.identity);
                        shBehaviour = tempShotInstance.GetComponent<ShotBehaviour>();
                        shBehaviour.ShotMovingVector();
                    }
                }
                else
                {
                    shotsFired = 0;
                    fireRate = Time.timeSinceLevelLoad + interjectShootingIntervallFor;
                }
            }
        }// Cascade
        else if (CascadeTrigger.startCascadeShootingMode && !stopCascadeShooting && !BossHealth.destroyBossElementsNow)
        {
            blend = true;
            animation.CrossFade("boss_01_idle_eyemouth");
            // The coroutine starts only on the frame cascade mode begins; shots wait for
            // startCascadeFiring, which it sets a second later.
            if (!bossIsCascadeFiring)
            {
                StartCoroutine(WaitForOpenMouth());
            }
            bossIsCascadeFiring = true;

            // Once the mouth is open, bursts of a random length between the two interval values,
            // then a pause
            if (startCascadeFiring && Time.timeSinceLevelLoad > fireRate)
            {
                cascadeFiredShots++;
                // Random.Range with ints is re-rolled for each shot and never returns the upper
                // bound, so with bounds 3 and 6 each shot compares against 3, 4 or 5.
                if (cascadeFiredShots <= Random.Range(cascadeShootingIntervall[0], cascadeShootingIntervall[1]))
                {
                    fireRate = Time.timeSinceLevelLoad + initialFireRate;
                    CascadeShooting();
                }
                else
                {
                    cascadeFiredShots = 0;
                    fireRate = Time.timeSinceLevelLoad + interjectCascadeShooting;
                }
            }
        }

        // While the speed-up is on, the boss moves four times as fast and normal fire pauses. In
        // rage mode the intro runs each frame until its timer ends, and only then does normal
        // movement resume.
        if (!bossHealthScript.GetBossRageMode())
        {
            if (CascadeTrigger.speedUpNow && !BossHealth.destroyBossElementsNow)
            {
                BossMovement(movementSpeed, 4f);
                stopNormalShooting = true;
            }
            else
            {
                BossMovement(movementSpeed, 1f); //normal speed multiplicator
                stopNormalShooting = false;
            }
        }
        else
        {
            if (!startHeavyShootingRythm)
            {
                IntroduceBossRageMode(0.25f);
            }
            else if (CascadeTrigger.speedUpNow && !BossHealth.destroyBossElementsNow)
            {
                BossMovement(movementSpeed, 4f);
                stopNormalShooting = true;
            }
            else
            {
                BossMovement(movementSpeed, 1f); //normal speed multiplicator
                stopNormalShooting = false;
            }
        }

        // Destroy Boss Eyes 
        if (BossHealth.destroyBossElementsNow)
        {
            // if we still got eyes to destroy
            if (bossSettingList.Count > 0)
            {
                for (int i = 0; i < bossSettingList.Count; i++)
                {
                    // Each eye whose HitZone life is 0 is blown up at the last player hit
                    // position: one explosion plus destroyParticleCount hit effects scattered up
                    // to 2 units in x and y. Then its collider, its visual and its entry are
                    // removed.
                    if (bossSettingList[i].eyeCollider.GetComponent<HitZone>().life <= 0)
                    {
                        // Destroy by Particle
                        PlayHitParticle(hitPosition, particleExplosion);
                        for (int j = 0; j < destroyParticleCount; j++)
                        {
                            float randomXPos = Random.Range(-2f, 2f);
                            float randomYPos = Random.Range(-2f, 2f);
                            Vector3 partPos = new Vector3(hitPosition.x + randomXPos, hitPosition.y + randomYPos, hitPosition.z);
                            PlayHitParticle(partPos, bossGetsHittedParticle);
                        }
                       
                        // Destroy by Hard
                        Destroy(bossSettingList[i].eyeCollider);
                        Destroy(bossSettingList[i].eye);
                        bossSettingList.RemoveAt(i);

                    }
                }
            }
            else // if all eyes are gone destroy boss but first emit all particles
            {
                // This runs every frame once the list is empty; the kill is saved only while the
                // stored status is still 0.
                ReturnObject myObj = SaveManager.LoadFromPlayerPrefs();
                if (myObj.bossKilled == 0 )
                {
                    SaveManager.SaveBossKilledStatusToPlayerPrefs(1);
                }
                GameManager.enemyCount = 0; // Destroy boss, set eneny all killed
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        switch (other.gameObject.transform.tag)
        {
            case "Player":
                // The running total that BossHealth reads each frame to size the health bar; the
                // shot itself goes back to PlayerShotManager.
                hittedShots += 1; // From this Boss
                BlockInvaderBehaviour.hitShotCounter++; // for all!
                shotManager.ShotSetter(other.gameObject);
                InvaderBehaviour.hitShotCounter++; // General hit 
                hitPosition = other.transform.position;
                PlayHitParticle(hitPosition, bossGetsHittedParticle);
                break;

        }
    }

    /// <summary>
    /// Ping-pong along x: moves right until the right edge (x plus half the x scale) reaches
    /// Boundaries.right, then left until the left edge reaches Boundaries.left. Speed is moveSpeed
    /// times the multiplier per second, so 1 and 4 give 4 units per second.
    /// </summary>
    void BossMovement(float moveSpeed, float speedMultiplicator)
    {
        // Rechts bewegen
        if (boss.transform.position.x + boss.transform.localScale.x / 2 < Boundaries.right && !changeDirection)
        {
            boss.transform.Translate(new Vector3(moveSpeed * speedMultiplicator * Time.deltaTime, 0f, 0f));
        }
        else
        {
            changeDirection = true;
        }

        // Links bewegen
        if (boss.transform.position.x - boss.transform.localScale.x / 2 > Boundaries.left && changeDirection)
        {
            boss.transform.Translate(new Vector3(-moveSpeed * speedMultiplicator * Time.deltaTime, 0f, 0f));
        }
        else
        {
            changeDirection = false;
        }
    }

    /// <summary>
    /// Copies the left trigger's travel count until it reaches maxTravelCount. After that, once the
    /// right trigger reports its fast move has ended, it sets changeShootBehaviour and resets the
    /// count to 0.
    /// </summary>
    void GetTravelCount()
    {
        if (triggerLeft)
        {
            if (travelCount < maxTravelCount)
            {
                travelCount = triggerLeft.GetTravelCount();
                changeShootBehaviour = false;
            }
            else if (triggerRight.GetFastMoveEnd())
            {
                changeShootBehaviour = true;
                triggerLeft.SetTravelCount(0);
                travelCount = triggerLeft.GetTravelCount();
            }
        }
    }

    GameObject RandomEyeThatWillShoot()
    {
        if (bossSettingList.Count > 0)
        {
            // The int upper bound is exclusive, so the last entry, the mouth, is never picked;
            // with one entry, index 0 is returned.
            int randomNumber = Random.Range(0, bossSettingList.Count - 1);
            return bossSettingList[randomNumber].eyeCollider;
        }

        return null;
    }

    GameObject GetBossInvaderMouth()
    {
        if (bossSettingList.Count > 0)
        {
            int bossMouth = bossSettingList.Count - 1;
            return bossSettingList[bossMouth].eyeCollider;
        }
        return null;

    }

    public int GetNumberOfShotsThatHittetBoss()
    {
        return hittedShots;
    }

    void PlayHitParticle(Vector3 pos, GameObject instance)
    {
        Instantiate(instance, pos, Quaternion.identity);
    }

    void CascadeShooting()
    {
        GameObject mouth = GetBossInvaderMouth();
        // Spawned 0.75 below the mouth, moving straight down at sSpeed plus 1.
        GameObject tempShotInstance = (GameObject)Instantiate(cascadeShot, new Vector3(mouth.transform.position.x, mouth.transform.position.y - 0.75f, 0f), Quaternion.identity);
        shBehaviour = tempShotInstance.GetComponent<ShotBehaviour>();
        shBehaviour.StraightShotMovingVector(1f);
    }

    /// <summary>
    /// Rage intro, called each frame from Update until the timer, starting at 1 s, runs out. It
    /// records the position once and swings between x minus and x plus range at 5.5 units per
    /// second. Then it starts the heavy rhythm, which halves the fire interval (0.5 becomes 0.25).
    /// </summary>
    void IntroduceBossRageMode(float range)
    {
        // RageMode lasts some seconds
        timer -= Time.deltaTime;

        // Additional firework - heavy thunderday continues at rythm
        if (timer >= 0.0f)
        {
            // Stop normal shooting
            normalShooting = false;
            
            // Saving start position
            if (saveCurrentPos)
            {
                // Get current position
                currentPosition = transform.position;
                leftRange = currentPosition.x - range;
                rightRange = currentPosition.x + range;

                Debug.Log("RageModeAni: currentPos: " + currentPosition + " leftRange: " + leftRange + " rightRange: " + rightRange);
                saveCurrentPos = false;
            }

            // Move from a to b
            if (transform.position.x > leftRange && !changeDir)
            {
                float movementSpeed = Time.deltaTime * 5.5f;
                transform.position = Vector3.MoveTowards(transform.position, new Vector3(leftRange, transform.position.y, transform.position.z), movementSpeed);
            }
            if (transform.position.x <= leftRange)
            {
                changeDir = true;
                Debug.Log("changeDir: (true?) " + changeDir);
            }
            if (transform.position.x < rightRange && changeDir)
            {
                float movementSpeed = Time.deltaTime * 5.5f;
                transform.position = Vector3.MoveTowards(transform.position, new Vector3(rightRange, transform.position.y, transform.position.z), movementSpeed);
            }
            if (transform.position.x >= rightRange)
            {
                changeDir = false;
                Debug.Log("changeDir: (false?) " + changeDir);
            }
        }

        if (timer <= 0.0f)
        {
            startHeavyShootingRythm = true;
        }
    }

    IEnumerator WaitForOpenMouth()
    {
        Debug.Log("wainting..");
        // start asynchron coroutine -> Animation finished
        yield return new WaitForSeconds(1f);
        startCascadeFiring = true;
    }

    /// <summary>
    /// Written by TravelTrigger when the boss passes its triggers.
    /// </summary>
    public void SetChangeShotBehaviour(bool change)
    {
        changeShootBehaviour = change;
    }

    public bool GetChangeShotBehaviour()
    {
        return changeShootBehaviour;
    }

}
