/*
 * Drives an orthographic camera by touch: one finger pans, two fingers pinch-zoom, roll and pan.
 * Last frame's touches are kept in oldTouchPositions, and a null second slot marks one-finger
 * mode. Any change in finger count only records a new baseline for that frame, so the camera
 * doesn't jump.
 */
using UnityEngine;
using UnityEngine.UI;

public class TouchCamera : MonoBehaviour {
	private Vector2 oldTouchVector;
	private float oldTouchDistance;
	private Vector2?[] oldTouchPositions = {
		null,
		null
	};
void Update() {

		if (Input.touchCount == 0) {
			oldTouchPositions [0] = null;
			oldTouchPositions [1] = null;
		} else if (Input.touchCount == 1) {
			if (oldTouchPositions [0] == null || oldTouchPositions [1] != null) {
				oldTouchPositions [0] = Input.GetTouch (0).position;
				oldTouchPositions [1] = null;
			} else {

				Vector2 newTouchPosition = Input.GetTouch (0).position;

				// The view height is 2 * orthographicSize world units over pixelHeight pixels.
				// With size 5 and 1000 px, a 100 px drag moves 1 unit, opposite the finger so the
				// scene follows it.
				transform.position += transform.TransformDirection ((Vector3)((oldTouchPositions [0] - newTouchPosition) * GetComponent<Camera> ().orthographicSize / GetComponent<Camera> ().pixelHeight*2f));
			
				oldTouchPositions [0] = newTouchPosition;

			}
		} else {
			if (oldTouchPositions [1] != null) {
				Vector2 screen = new Vector2 (GetComponent<Camera> ().pixelWidth, GetComponent<Camera> ().pixelHeight);
				Vector2[] newTouchPositions = {
					Input.GetTouch (0).position,
					Input.GetTouch (1).position
				};
				Vector2 newTouchVector = newTouchPositions [0] - newTouchPositions [1];
				float newTouchDistance = newTouchVector.magnitude;
				// The finger sum minus screen size is twice the midpoint's offset from the centre.
				// Adding it before the zoom and subtracting the new one after keeps the grabbed
				// world point under the fingers.
				transform.position += transform.TransformDirection ((Vector3)((oldTouchPositions [0] + oldTouchPositions [1] - screen) * GetComponent<Camera> ().orthographicSize / screen.y));
				// The 2D cross product divided by both lengths is the sine of the twist angle. It
				// is clamped for Asin, then converted to degrees.
				transform.localRotation *= Quaternion.Euler (new Vector3 (0, 0, Mathf.Asin (Mathf.Clamp ((oldTouchVector.y * newTouchVector.x - oldTouchVector.x * newTouchVector.y) / oldTouchDistance / newTouchDistance, -1, 1)) / Mathf.Deg2Rad));
				// Spreading the fingers from 100 to 200 px halves orthographicSize, which zooms
				// in.
				GetComponent<Camera> ().orthographicSize *= oldTouchDistance / newTouchDistance;
				transform.position -= transform.TransformDirection ((Vector3)((newTouchPositions [0] + newTouchPositions [1] - screen) * GetComponent<Camera> ().orthographicSize / screen.y));
				oldTouchPositions [0] = newTouchPositions [0];
				oldTouchPositions [1] = newTouchPositions [1];
				oldTouchVector = newTouchVector;
				oldTouchDistance = newTouchDistance;
			} else {
				oldTouchPositions [0] = Input.GetTouch (0).position;
				oldTouchPositions [1] = Input.GetTouch (1).position;
				oldTouchVector = (Vector2)(oldTouchPositions [0] - oldTouchPositions [1]);
				oldTouchDistance = oldTouchVector.magnitude;
			}
		}
	}
		
	
}
