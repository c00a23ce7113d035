/*
 * Puts a UI crosshair where a ray from bulletspawn hits, or 50 units ahead. The crosshair grows
 * when the speed is above a sample taken every two seconds and shrinks when it is below.
 */
using UnityEngine;
using UnityEngine.UI;

public class crosshair : MonoBehaviour {
	public Transform bulletspawn;

	public GameObject CrosshairMoving;
	public GameObject CrossHairStationary;
	public Camera MainCamera;
	public float Damp;
	public float MaxSize = 2;
	public float MinSize = 1f;
	// The speed sampled every two seconds, and the time since that sample.
	float currentspeed;
	float timer;
	private void Start () {
		CrosshairMoving = GameObject.FindGameObjectWithTag ("CrosshairMoving");
		CrossHairStationary = GameObject.FindGameObjectWithTag ("CrosshairStationary");

	}
		
	private void Update () {
		CrosshairMoving = GameObject.FindGameObjectWithTag ("CrosshairMoving");
		CrossHairStationary = GameObject.FindGameObjectWithTag ("CrosshairStationary");
		Image Crosshair = CrosshairMoving.GetComponent<Image> ();
		var hit = new RaycastHit ();
		// The direction's length of 50 sets the fallback point, and the raycast itself has no
		// length limit.
		var forward = bulletspawn.transform.TransformDirection (Vector3.forward * 50f);
		Physics.Raycast (bulletspawn.transform.position, forward, out hit, Mathf.Infinity);
		if (hit.transform) {
			CrosshairMoving.GetComponent<Image> ().rectTransform.position = MainCamera.WorldToScreenPoint (hit.point);
		} else {
			CrosshairMoving.GetComponent<Image> ().rectTransform.position = MainCamera.WorldToScreenPoint (bulletspawn.transform.position + forward);
		}


		var rb = transform.GetComponent<Rigidbody> ();
		float speed = rb.velocity.magnitude;
		var valueSample = 2;
		timer += Time.smoothDeltaTime;
		// The reference speed is refreshed every two seconds of smoothed time. Equal speeds leave
		// the size unchanged.
		if (timer >= valueSample)
		{
			currentspeed = speed;
			timer = 0.0f;
		}
		if (speed>currentspeed)
		{
			// Damp is a fixed fraction per frame and is not scaled by frame time, so Damp 0.1
			// closes 10% of the gap each frame.
			Crosshair.rectTransform.localScale=Vector3.LerpUnclamped(Crosshair.rectTransform.localScale, new Vector3(MaxSize,MaxSize,MaxSize), (Damp));

		}
		else if (speed<currentspeed)
		{
			Crosshair.rectTransform.localScale=Vector3.LerpUnclamped(Crosshair.rectTransform.localScale, new Vector3(MinSize,MinSize,MinSize), (Damp));

		}
	}

}
