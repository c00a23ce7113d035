using UnityEngine;

/// <summary>
/// The player's armour. A hit shakes the tank's camera; at zero the tank is destroyed with an
/// explosion, as EnemyHealth does for enemies.
/// </summary>
public class TankHealth : MonoBehaviour {
	public int CurrentArmor = 100;
	public Transform Explosion;

	public void HitEffect () {
		GetComponentInChildren<OrbitCameraMobile> ().Shake ();
	}

	// Checked before the frame's Updates, so every script sees zero armour for one whole frame
	// before the tank is gone.
	void FixedUpdate () {
		if (CurrentArmor <= 0) {
			CurrentArmor = 0;
			// The camera stays behind where the tank was; another player's copy has its camera off.
			GetComponentInChildren<Camera> (true).transform.SetParent (null);
			GameObject explosion = Instantiate (Explosion.gameObject, transform.position, transform.rotation) as GameObject;
			Destroy (explosion, 1);
			Destroy (gameObject);
			enabled = false;
		}
	}
}
