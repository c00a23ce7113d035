using UnityEngine;

/// <summary>
/// Shows the xp being tallied at the end of a match.
/// </summary>
public class XpWindow : MonoBehaviour {
	public UILabel XpText;
}
