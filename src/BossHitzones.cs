using UnityEngine;

/// <summary>
/// Hit zone of a mid-boss part: its life count comes from the boss settings entry that holds it, and
/// each player shot entering it costs that entry a life.
/// </summary>
public class BossHitzones : MonoBehaviour
{

	PlayerShotManager shotManager;
    BossBehaviour bossBehaviour;
    BossSettings settings;

    public Transform bossRoot;
    [HideInInspector]
    public int lifes = 0;

    void Start()
    {
        shotManager = (PlayerShotManager)FindObjectOfType(typeof(PlayerShotManager));
        bossBehaviour = bossRoot.GetComponent<BossBehaviour>();
        settings = bossBehaviour.settingsList.Find(s => s.hitZone == gameObject);
        lifes = settings.lifes;
    }

    void OnTriggerEnter(Collider shot)
    {
        if (shot.tag == "Player")
        {
            // Kept in the settings entry, so lives the heal weapon gave back count too.
            settings.lifes--;
            lifes = settings.lifes;
            shotManager.ShotSetter(shot.gameObject);
        }
    }
}
