using UnityEngine;

public class LockingRotation : MonoBehaviour {

	[SerializeField]public enum LockAxis
	{
		Xaxis,
		Yaxis,
		Zaxis
	}

	public LockAxis AxisToLock;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		// Each frame, zeroes the chosen axis; X and Y write local angles from world angles, while
		// Z writes world angles.
		if (AxisToLock == LockAxis.Xaxis) {
			transform.localEulerAngles = new Vector3 (0f, transform.eulerAngles.y, transform.eulerAngles.z);
		}
		if (AxisToLock == LockAxis.Yaxis) {
			transform.localEulerAngles = new Vector3 (transform.eulerAngles.x, 0, transform.eulerAngles.z);
		}
		if (AxisToLock == LockAxis.Zaxis) {
			transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, 0);
		}
	}
}
