using UnityEngine;

/// <summary>
/// A cannon shell: on contact it deals its damage as the raycast shot does, credits the shooter and
/// is destroyed.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class Projectile : MonoBehaviour {
	public int Damage;
	public CannonShoot Shooter;
	public float LifeTime = 5f;

	void Start () {
		Destroy (gameObject, LifeTime);
	}

	public void Set (int damage, CannonShoot shooter) {
		Damage = damage;
		Shooter = shooter;
	}

	void OnCollisionEnter (Collision col) {
		Transform hit = col.collider.transform;
		// The shell starts inside its own tank.
		if (Shooter == null || hit.root == Shooter.transform.root) {
			return;
		}

		if (hit.gameObject.layer == LayerMask.NameToLayer ("TankCollider")) {
			TankHealth health = hit.parent.GetComponentInChildren<TankHealth> ();
			health.CurrentArmor -= Damage;
			Shooter.DamageDone += Damage;
			if (health.CurrentArmor <= 0) {
				health.CurrentArmor = 0;
				Shooter.Kills++;
			}
			// As with the raycast shot, only the shooter's own client sends the totals.
			if (Shooter.GetComponent<PhotonView> ().isMine) {
				Shooter.ChangePlayerProperties ();
			}
		}

		if (hit.gameObject.layer == LayerMask.NameToLayer ("Enemy")) {
			EnemyHealth enemy = hit.parent.GetComponentInChildren<EnemyHealth> ();
			enemy.Armour -= Damage;
			Shooter.DamageDone += Damage;
			if (enemy.Armour <= 0) {
				enemy.Armour = 0;
				Shooter.Kills++;
			}
		}

		if (hit.gameObject.layer == LayerMask.NameToLayer ("DamageObject")) {
			hit.GetComponent<DamageObject> ().Health -= Damage;
		}

		Destroy (gameObject);
	}
}
