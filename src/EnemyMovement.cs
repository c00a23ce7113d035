using UnityEngine;

/// <summary>
/// Drives the enemy tank toward the campaign's player until it is StoppingDistance away.
/// </summary>
public class EnemyMovement : MonoBehaviour {
	public Transform Target;
	public float TargetDistance;
	public Transform TankTransform;
	public float Speed = 3f;
	public float StoppingDistance = 20f;

	void Update () {
		GameObject player = CampaignTankSpawner.Instance.RegisteredPlayer;
		Target = player != null ? player.transform : null;
		if (Target == null) {
			return;
		}

		Vector3 toTarget = Target.position - TankTransform.position;
		toTarget.y = 0;
		TargetDistance = toTarget.magnitude;
		if (TargetDistance > StoppingDistance) {
			TankTransform.rotation = Quaternion.LookRotation (toTarget);
			TankTransform.position += toTarget.normalized * Speed * Time.deltaTime;
		}
	}
}
