using UnityEngine;

/// <summary>
/// Weapon of the mid-boss: each time the boss enables it, it fires one slow ball from its own
/// position at the place where the tank stands at that moment; the ball flies there and leaves its
/// slow bubble.
/// </summary>
public class BossInvaderSlowBubble : MonoBehaviour {

	public GameObject slowBallPrefab;
	public float speed = 2f;
	private Vector3 targetPosition;

	void OnEnable () {
		PlayerBehaviour player = (PlayerBehaviour)FindObjectOfType(typeof(PlayerBehaviour));
		if(player) {
			targetPosition = player.GetPlayerPosition();
			Instantiate(slowBallPrefab, transform.position, Quaternion.identity);
		}
	}

	public Vector3 GetTargetPosition() {
		return targetPosition;
	}
}
