using UnityEngine;

/// <summary>
/// The red highlight of a tank that the player aims at.
/// </summary>
public class HighlighterController : MonoBehaviour {
	public bool Highlighted;

	public void Red () {
		Highlighted = true;
	}

	public void OFF () {
		Highlighted = false;
	}
}
