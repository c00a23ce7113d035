using UnityEngine;

public class EnemyGlow : MonoBehaviour {
	
	public Transform RayCaster;
	public Transform LastlyHitted;
	// Use this for initialization
	void Start () {
	
		RayCaster = transform;
	}
	
	// Update is called once per frame
	void Update () {
	
		
		RaycastHit hit;
		// Starts empty, so hit.transform stays null when the ray misses.
		hit = new RaycastHit();
		
		
		 Vector3 forward = RayCaster.TransformDirection(Vector3.forward * 1000);
		 
		Physics.Raycast(RayCaster.position, forward, out hit, 1000);
		
		if(hit.transform != null &&  hit.transform.gameObject.layer == LayerMask.NameToLayer("TankCollider")){
			
			// Aim moving straight to another tank clears the last one first. The parent is kept so
			// that Reset can find the HighlighterController again later.
			if(LastlyHitted != hit.transform.parent) Reset();
			LastlyHitted = hit.transform.parent;
			hit.transform.GetComponentInParent<HighlighterController>().Red();
			
		}else if(hit.transform != null && hit.transform.gameObject.layer == LayerMask.NameToLayer("Enemy")){
			
			if(LastlyHitted != hit.transform.parent) Reset();
			LastlyHitted = hit.transform.parent;
			hit.transform.GetComponentInParent<HighlighterController>().Red();	
		}else{
			
			// Any other hit, or a miss, clears the last highlight. Reset does nothing when no
			// target is stored.
			Reset();
		}
		
		if(hit.transform == null){
			Reset();		
		}		
	
	}
	
	
	
	void Reset(){
		if(LastlyHitted != null && LastlyHitted.transform.GetComponentInParent<HighlighterController>()!= null){
			LastlyHitted.transform.GetComponentInParent<HighlighterController>().OFF();
			LastlyHitted = null;
		}
		
	}
}
