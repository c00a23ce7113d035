/*
 * Copies Target's world rotation onto Object every frame and leaves position untouched.
 */
using UnityEngine;

public class followRotation : MonoBehaviour {

	[Tooltip("Object Whose Rotation To follow")]
	public Transform Target;
	[Tooltip("Object whose rotation is to be changed")]
	public Transform Object;
	private void Start () {
		
	}
	private void Update () {
		Object.rotation= Target.rotation;
	}
}
