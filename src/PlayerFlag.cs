using UnityEngine;

/// <summary>
/// On the player's tank: the flag zone shows the capture button, and capturing carries the free
/// flag on the tank and starts the win countdown.
/// </summary>
public class PlayerFlag : MonoBehaviour {
	public UIButton CaptureButton;
	public Transform FlagPoint;

	public void Capture () {
		if (Flag.IsFlagCaptured) {
			return;
		}
		Flag.IsFlagCaptured = true;
		Flag.FlagHolder = gameObject;
		Flag.Instance.FlagObject.SetParent (FlagPoint);
		Flag.Instance.FlagObject.localPosition = Vector3.zero;
		CaptureButton.gameObject.SetActive (false);
		GameTime.Instance.CallWinTimeCountDown ();
	}
}
