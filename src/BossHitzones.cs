using UnityEngine;

/// <summary>
/// Holds a boss root and a hidden life count; the trigger handler and Start have no body, so shots
/// entering it change nothing.
/// </summary>
public class BossHitzones : MonoBehaviour
{

	PlayerShotManager shotManager;
    BossBehaviour bossBehaviour;

    public Transform bossRoot;
    [HideInInspector]
    public int lifes = 0;

    void Start()
    {

    }

    void OnTriggerEnter(Collider shot)
    {
    }
}
