/*
 * Turns this component off when its Start runs, in edit mode too.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class GSDRoad : MonoBehaviour {

	void Start () {
		enabled = false;
	}
	
	
}
