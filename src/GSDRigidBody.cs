using UnityEngine;

/* 	This script destroys unnecessary rigid bodies placed on road objects.
*/

public class GSDRigidBody : MonoBehaviour {
	
	private Rigidbody RB;
	public float MinCollVelocity=2.0f; 		//use this if you need a velocity of something crashing with the object
	
	void Awake () {
	
		RB = transform.GetComponent<Rigidbody> ();		//remove a rigid body from an object
		if (RB != null) {
			// It is removed immediately rather than at frame end, so later code sees no Rigidbody.
			DestroyImmediate (RB);
		}
	
	}
}
