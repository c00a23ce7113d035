using UnityEngine;

/// <summary>
/// A box with a message and one button, which hides it.
/// </summary>
public class MessageBox : MonoBehaviour {
	public static MessageBox Instance;
	public GameObject Box;
	public UILabel MessageText;
	public UILabel ButtonText;

	void Awake () {
		Instance = this;
	}

	public void Display (string message, string buttonText) {
		MessageText.text = message;
		ButtonText.text = buttonText;
		Box.SetActive (true);
	}

	public void Close () {
		Box.SetActive (false);
	}
}
