/*
 * Holds a tree as a heavy kinematic body until something hits it, then lets it topple and destroys
 * it ten seconds later.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class Tree : MonoBehaviour {
	Rigidbody rb;
	void Start () {
		rb = transform.GetComponent<Rigidbody> ();
		rb.isKinematic = true;
		rb.mass = 200;
	}
	
	void Update () {
		
	}
	void OnCollisionEnter(Collision collision)
	{
		rb.isKinematic = false;
		rb.useGravity = true;
		rb.AddTorque (Vector3.forward * 2, ForceMode.Impulse);
		DestroyObject (this.gameObject,10f);
	}
}
