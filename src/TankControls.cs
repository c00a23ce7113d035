using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The shared on-screen controls that the local tank wires to its cannon, gun and camera.
/// </summary>
public class TankControls : MonoBehaviour {
	public static TankControls Controls;

	public Image CrosshairIn;
	public Text ReloadTimeText;
	public Button SetCannonButton;
	public Button SetGunButton;
	public ETCButton ShootCannonButton;
	public ETCButton ShootGunButton;
	public ETCButton CameraZoomButton;
	public ETCTouchPad Touchpad;

	void Awake () {
		Controls = this;
	}

	public void HideControls () {
		gameObject.SetActive (false);
	}
}
