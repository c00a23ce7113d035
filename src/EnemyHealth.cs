/*
 * Tracks an enemy's armour, shows it on a floating bar, scores a point when TakeDamage takes it to
 * zero, and replaces the enemy with a wreck and explosion once it is empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyHealth : MonoBehaviour {
	
	
	public string TankName;
	public int Armour;
	public int MaxArmour;
	
	public Transform Destroyed;
	public Transform Explosion;
	
	
	public Slider FloatingHealthBar;
	public GameObject Bar;
	
	public float Angle;
	// Use this for initialization
	void Start () {
	
		Armour = MaxArmour;
	}
	
	// Update is called once per frame
	void Update () {
		
		if(Bar != null){
			FloatingBar floatingBar = Bar.GetComponent<FloatingBar>();
			floatingBar.HealthBar.maxValue = MaxArmour;
			floatingBar.HealthBar.value = Armour;
			floatingBar.HealthText.text = Armour.ToString()+"/"+MaxArmour.ToString();
			floatingBar.Name.text = TankName;
			
			
			// Dir points from the enemy to the camera, so the dot product is negative when the
			// camera faces the enemy: straight on gives -1 and the bar shows; behind the camera it
			// is hidden.
			Vector3 Dir = (Camera.main.transform.position - transform.position).normalized;
			Angle = Vector3.Dot(Dir, Camera.main.transform.forward);
			
			
			if(Angle >= 0){
				Bar.gameObject.SetActive(false);	
			}else{
				Bar.gameObject.SetActive(true);
			}
			
		}
		
		if(GetComponent<EnemyMovement>().Target != null){
			
		}
		
		if(Armour >= MaxArmour){
			Armour = MaxArmour;
		}
		if(Armour <= 0){
			Armour = 0;
			// Removing the parent takes the whole enemy hierarchy with it.
			Destroy(gameObject.transform.parent.gameObject);
			
			if(Bar != null){
				Destroy(Bar);
			}
			
			GameObject Dest = Instantiate(Destroyed.gameObject, transform.position, transform.rotation) as GameObject;
			GameObject EXP = Instantiate(Explosion.gameObject, transform.position, transform.rotation) as GameObject;
			
			Destroy(Dest,2);
			
			Destroy(EXP,1);
		}
	
	
	}
	
	public void TakeDamage(int Damage){
		// An enemy already at zero is not scored again.
		if(Armour <= 0){
			return;
		}
		Armour -= Damage;
		// Only the hit that crosses zero scores: Armour 30 hit for 50 becomes 0 and adds one
		// point.
		if(Armour <= 0){
			Armour = 0;
			PlayerScore.AddScore(1f);
		}
	}
	
	
	
}
