/*
 * Moves a boss shot each physics step along a vector set by one of its two setup methods, and
 * destroys it once it leaves the band of y ±9.7.
 */
using UnityEngine;

public class ShotBehaviour : MonoBehaviour
{
    Vector3 movingVector;

    float visibleRange = 9.7f;
    float angle;

    void Start()
    {
    }

    /// <summary>
    /// A pause outside the options removes the shot unless OptionsScript.dontDestroyShots is set;
    /// any other pause freezes it in place.
    /// </summary>
    void FixedUpdate()
    {
        // Destroy shot if game is paused outside the options
        if (GameManager.gamePaused && !GameManager.inOptions && !OptionsScript.dontDestroyShots)
        {
            DeleteMe();
            return;
        }

        // world stop if game is paused
        if (GameManager.gamePaused)
        {
            return;
        }

        if (!GameManager.gamePaused || !GameManager.inOptions)
        {
            gameObject.transform.position += Time.fixedDeltaTime * movingVector;

            if (angle != 0)
            {
                // The shot tilts by twice the drift angle in degrees.
                gameObject.transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle * 2f));
            }

            if (transform.position.y < -visibleRange || transform.position.y > visibleRange)
            {
                DeleteMe();
            }
        }
    }

    public void ShotMovingVector()
    {
        angle = Random.Range(-RootBossBehaviour.sAngle, RootBossBehaviour.sAngle);
        // Drift is the random angle divided by 10, so with sAngle 15 a shot moves up to 1.5 units
        // per second sideways while falling at sSpeed.
        movingVector = new Vector3(angle / 10f, -RootBossBehaviour.sSpeed, 0);
    }

    public void StraightShotMovingVector(float additionalSpeed)
    {
        angle = 0;
        movingVector = new Vector3(0, -RootBossBehaviour.sSpeed + -additionalSpeed, 0);
    }

    void DeleteMe()
    {
        Destroy(gameObject);
    }

}
