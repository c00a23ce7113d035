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

		// Each frame, zeroes the chosen axis of the world angles.
		if (AxisToLock == LockAxis.Xaxis) {
			transform.eulerAngles = new Vector3 (0f, transform.eulerAngles.y, transform.eulerAngles.z);
		}
		if (AxisToLock == LockAxis.Yaxis) {
			transform.eulerAngles = new Vector3 (transform.eulerAngles.x, 0, transform.eulerAngles.z);
		}
		if (AxisToLock == LockAxis.Zaxis) {
			transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, 0);
		}
	}
}
