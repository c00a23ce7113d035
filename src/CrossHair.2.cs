/*
 * Places two UI crosshairs each frame: the moving one where a ray from BulletSpawn hits, and the
 * stationary one where a ray from the main camera hits; each falls back to a point 100 units out.
 * The moving crosshair turns red over objects on the TankCollider or Enemy layers and green
 * otherwise, and its fill copies the CannonShoot progress bar. With Bloom on, the inner image
 * eases larger while the rigidbody moves or the camera turns, and smaller at rest. IsRotating is
 * set by a repeating coroutine and read by Update.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class CrossHair : MonoBehaviour {
	public GameObject CrosshairStationary;
	public GameObject CrosshairMoving;
	public Image CrosshairIn;
	public Transform BulletSpawn;
	public Camera MainCamera;
	private float Distance;
	public float BloomDamp =1f;
	public bool Bloom=true;
	/// <summary>
	/// Inner crosshair scale, kept between frames so bloom eases instead of jumping.
	/// </summary>
	private Vector3 Size = Vector3.one;
	private bool IsRotating;
	private void Start () {
		CrosshairStationary = GameObject.FindGameObjectWithTag ("CrosshairStationary");
		CrosshairMoving = GameObject.FindGameObjectWithTag ("CrosshairMoving");
		// A 1-second check starts every half second, so checks overlap and IsRotating trails the
		// camera by about a second.
		InvokeRepeating ("FixedCall", 1f, 0.5f);
		CrosshairIn = TankControls.Controls.CrosshairIn;
	}

	private void Update()
	{ 
		// Camera.main is read every frame, so the projections follow whichever camera is currently
		// tagged main.
		MainCamera = Camera.main;
		Debug.DrawRay (BulletSpawn.position, BulletSpawn.forward * 100, Color.yellow);
		Debug.DrawRay (MainCamera.transform.position, MainCamera.transform.forward * 100, Color.black);
		// If either tagged crosshair is missing, the rest of the frame is skipped, bloom included.
		if (CrosshairMoving == null || CrosshairStationary == null) {
			return;
		}
		CrosshairStationary = GameObject.FindGameObjectWithTag ("CrosshairStationary");
		CrosshairMoving = GameObject.FindGameObjectWithTag ("CrosshairMoving");

		Image Crosshair = CrosshairMoving.GetComponent<Image> ();
		if (MainCamera.GetComponent<OrbitCameraMobile> ().ZoomedIn) {

		}
		var shoot = transform.GetComponent<CannonShoot> ();
		var hit = new RaycastHit ();
		Crosshair.fillAmount = shoot.progressbar.fillAmount;
		var ray = new Ray (BulletSpawn.position, BulletSpawn.forward * 100);

		// A hit on the parent transform is ignored, so the crosshair uses the point 100 units
		// along the barrel instead.
		if (Physics.Raycast (BulletSpawn.transform.position, BulletSpawn.TransformDirection (Vector3.forward), out hit, 100f) && hit.transform != transform.parent) {
				CrosshairMoving.GetComponent<Image> ().rectTransform.position = MainCamera.WorldToScreenPoint (hit.point);
		} else
				CrosshairMoving.GetComponent<Image> ().rectTransform.position = MainCamera.WorldToScreenPoint (ray.GetPoint (100f));




			// hit still holds the first raycast's result here, and a miss leaves hit.transform
			// null, which gives green.
			if (hit.transform != null && (hit.transform.gameObject.layer == LayerMask.NameToLayer ("TankCollider") || hit.transform.gameObject.layer == LayerMask.NameToLayer ("Enemy"))) {
				CrosshairMoving.GetComponent<Image> ().color = Color.red;
			} else {
				CrosshairMoving.GetComponent<Image> ().color = Color.green;
			}





		var mainForward = MainCamera.transform.TransformDirection (Vector3.forward);
		var mainRay = new Ray (MainCamera.transform.position, MainCamera.transform.forward);
		if (Physics.Raycast (MainCamera.transform.position, mainForward, out hit, 100) && hit.transform != transform.parent) {
				CrosshairStationary.GetComponent<Image> ().rectTransform.position = MainCamera.WorldToScreenPoint (hit.point);
		} else
			CrosshairStationary.GetComponent<Image> ().rectTransform.position = MainCamera.WorldToScreenPoint (mainRay.GetPoint (100f));

		if (Bloom) {
			var maxBloom = .7f;
			var minBloom = .15f;
			var BloomMax = new Vector3 (maxBloom, maxBloom, 1);
			var BloomMin = new Vector3 (minBloom, minBloom, 1);
			var rb = transform.GetComponent<Rigidbody> ();
			// Speeds above 0.1, or a camera turn in the last check, count as moving.
			if (rb.velocity.magnitude >.1f||IsRotating) {

				// The lerp factor is BloomDamp * smoothDeltaTime. At BloomDamp 1 and 60 fps it is
				// about 0.017, so Size closes about 1.7% of the gap each frame. A factor above 1
				// overshoots the target.
				Size = 
					Vector3.LerpUnclamped (Size, BloomMax, (BloomDamp * Time.smoothDeltaTime));
			} else
				Size = 
					Vector3.LerpUnclamped (Size, BloomMin, (BloomDamp * Time.smoothDeltaTime));


			CrosshairIn.transform.localScale = Size;
		
		}
	}

	void FixedCall()
	{
		StartCoroutine (CheckRotation ());
	}
	public IEnumerator CheckRotation()
	{


		Quaternion LastRot = MainCamera.transform.rotation;
		yield return new WaitForSeconds (1);



		Quaternion currRot = MainCamera.transform.rotation;
		// Any change in rotation over the second, however small, counts as rotating.
		if (currRot != LastRot) {
			IsRotating = true;
		} else {
			IsRotating = false;
		}

	}

}
