/*
 * Aims an enemy turret at the target its EnemyMovement reports and fires on a cooldown. Each frame
 * Update fills the shot timer, casts a ray from the bullet spawn and calls Shoot when it hits the
 * TankCollider layer; Shoot fires only when the timer is full, by raycast damage, a physics
 * projectile or both, then resets the timer.
 */
using UnityEngine;

public class EnemyAi : MonoBehaviour {
	
	EnemyMovement AI;
	public static EnemyAi Instance;
	
	public EnemySoundSystem SoundSystem;
	
	public float TurrentDaming;
	public float Range;
	public int Damage;
	
	public float ShootInterval;
	public float currentShootTime;
	public float ShootForce;
	public float Velocity;
	public float ShootRange;
	public Transform EnemyTurrent;
	public Transform EnemyBarrel;
	public Transform BulletSpawn;
	public Rigidbody Bullet;
	public Transform Barrel;
	public Transform Muzzle;
	public Transform Explosion;
	
	public bool ShootRaycast;
	public bool ShootProjectile;
	
	Quaternion TurrentStartRot;
	GameObject Player;
	// Use this for initialization
	void Start () {

		SoundSystem = GetComponent<EnemySoundSystem>();
		TurrentStartRot = EnemyTurrent.rotation;
		AI = GetComponent<EnemyMovement>();
	}
	
	// Update is called once per frame
	void Update () {
			
		if(AI.Target == null){
			return;
		}
		
		currentShootTime += Time.deltaTime;
		
		// Capping the timer at exactly ShootInterval lets Shoot test for equality: with a 2-second
		// interval, 1.95 plus a 0.1-second frame becomes 2.
		if(currentShootTime >= ShootInterval){
			currentShootTime = ShootInterval;
		}
		
			 RaycastHit hit;
			 Vector3 forward = BulletSpawn.TransformDirection(Vector3.forward * Range);
			 
		
		Debug.DrawRay(BulletSpawn.position, forward * Range, Color.red);
		
		if (Physics.Raycast(BulletSpawn.position, forward, out hit, Range))
		 {
			 if(hit.transform.gameObject.layer == LayerMask.NameToLayer("TankCollider")){
			 	   Shoot();
			 }
			 

		 }
		
		// Turning starts 10 units beyond ShootRange, so the turret already faces the target when
		// it comes within range.
		if(AI.TargetDistance <= ShootRange+10){
			
			Quaternion TurretRotation = Quaternion.LookRotation((AI.Target.position-EnemyTurrent.position).normalized);
			Quaternion BarrelRotation = Quaternion.LookRotation((AI.Target.position-EnemyBarrel.position).normalized);
			
			// Each frame covers TurrentDaming times deltaTime of the remaining turn, so damping 5
			// at 0.02 seconds moves a tenth of the way; the turret is then flattened to yaw only.
			EnemyTurrent.rotation = Quaternion.Lerp(EnemyTurrent.rotation, TurretRotation, TurrentDaming * Time.deltaTime);
			EnemyTurrent.localEulerAngles = new Vector3(0, EnemyTurrent.localEulerAngles.y, 0);
						
			// The barrel keeps its own pitch, takes the turret's yaw and then eases toward the
			// target.
			float LockBarrelX = EnemyBarrel.localEulerAngles.x;
			EnemyBarrel.localEulerAngles = new Vector3(LockBarrelX, EnemyTurrent.localEulerAngles.y, 0);
			EnemyBarrel.rotation = Quaternion.LerpUnclamped(EnemyBarrel.rotation, BarrelRotation, TurrentDaming * Time.deltaTime);

			
		}
		
	
	}
	
	public void Shoot(){
		
		RaycastHit hit;
		Vector3 forward = BulletSpawn.TransformDirection(Vector3.forward * Range);

		if(currentShootTime == ShootInterval){
			if(ShootRaycast && Physics.Raycast(BulletSpawn.position, forward, out hit, Range))
			 {
				 if(hit.transform.gameObject.layer == LayerMask.NameToLayer("TankCollider")){
					 TankHealth health = hit.transform.GetComponentInParent<TankHealth>();
					 // Armour below zero is clamped back to zero after the hit effect plays.
					 health.CurrentArmor-= Damage;
					 health.HitEffect();
					 if(health.CurrentArmor <= 0){
						 health.CurrentArmor = 0;
					 }
					 
				 }
				 
				  // The explosion marks any surface the ray hits, not only tanks.
				  Instantiate(Explosion.gameObject,hit.point,Quaternion.identity);
			 }
			if(ShootProjectile){
				
			 Rigidbody Projectile;
			 Projectile = Instantiate(Bullet,BulletSpawn.position,BulletSpawn.rotation) as Rigidbody;
			 Projectile.AddForce(BulletSpawn.forward * ShootForce, ForceMode.VelocityChange);
			 
			 SoundSystem.PlayShootSound();
			 Destroy(Projectile.gameObject,2);
			}		

				
			currentShootTime = 0;
			
			
			GameObject MuzzleFlash;
		    MuzzleFlash = Instantiate(Muzzle.gameObject,BulletSpawn.position,BulletSpawn.rotation) as GameObject;
			
			Destroy(MuzzleFlash.gameObject,2);
			
		}
		
	}
	
	
	public void DoNothing(){
		
	}
	
	
	
}
