using UnityEngine;

/// <summary>
/// One row of the multiplayer score list.
/// </summary>
public class PlayerNameAndScore : MonoBehaviour {
	public UILabel PlayerName;
	public UILabel Kills;
	public UILabel Vehicle;
	public UILabel Damage;
}
