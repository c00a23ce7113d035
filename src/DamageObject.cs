/*
 * Destroys the object once Health reaches zero, as a Player-tagged collision forces, leaving a
 * one-second explosion and an optional wreck.
 */
using UnityEngine;


public class DamageObject : MonoBehaviour {

	public float Health;
	public GameObject Explosion;
	public GameObject Destroyed;
	private bool DestroyedInstantiated;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
		if(Health <= 0){
			
			// Destruction is deferred to the end of the frame, so the spawns below still run.
			Destroy(gameObject);
			Destroy(Instantiate(Explosion,transform.position,transform.rotation),1);
			
			if(DestroyedInstantiated == false && Destroyed != null){
				
				Instantiate(Destroyed,transform.position,transform.rotation);
				DestroyedInstantiated = true;
				
			}
			
		}
	
	}
	
	void OnCollisionEnter(Collision col){
		
		if(col.gameObject.tag == "Player"){
			Health = 0;
		}
		
	}
}
