/*
 * Turns a drag into a 2D vector. InputAxis is the drag's current point minus its start point. On
 * mobile it reads the phases of every touch; elsewhere it uses the right mouse button. Releasing
 * calls Normalize, which zeroes everything.
 */
using UnityEngine;
using UnityEngine.UI;

public class MovePad : MonoBehaviour {
	public RectTransform TouchArea;
	Touch FirstTouch;
	Touch LastTouch;

	public Vector2 InputAxis;
	public Image TouchImage;

	Vector2 FirstTouchPos;
	Vector2 SecondTouchPos;

	[Range(-1,1)]
	public float axisx;
	[Range(-1,1)]
	public float axisy;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// This runs before this frame's input is read, so it uses last frame's positions. For
		// example, a start of (100,100) and a current point of (160,80) give (60,-20), in pixels.
		InputAxis = SecondTouchPos - FirstTouchPos;

		if (Application.isMobilePlatform) {
			if (Input.touchCount > 0) {
				// All touches write the same fields, so with several fingers down the last touch
				// processed wins.
				foreach (Touch touch in Input.touches) {
					switch (touch.phase) {
					case TouchPhase.Began:
						FirstTouchPos = touch.position;
						break;
					case TouchPhase.Moved:
						SecondTouchPos = touch.position;
						break;
					case TouchPhase.Canceled:
						
						break;
					case TouchPhase.Stationary:
						
						break;
					case TouchPhase.Ended:
						Normalize ();
						break;
					}
				}
			}
		} else {
			if (Input.GetMouseButtonDown (1)) {
				FirstTouchPos = Input.mousePosition;
			}	
			if (Input.GetMouseButton (1)) {
				SecondTouchPos = Input.mousePosition;
			}
			if (Input.GetMouseButtonUp (1)) {
				Normalize ();
			}
		}
	}

	/// <summary>
	/// Zeroes the axis and the drag positions, so the pad comes to rest.
	/// </summary>
	void Normalize()
	{
		InputAxis = Vector2.zero;
		FirstTouchPos = Vector2.zero;
		SecondTouchPos = Vector2.zero;
	}
}
