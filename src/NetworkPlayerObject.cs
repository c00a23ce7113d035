using UnityEngine;

/// <summary>
/// Holds the local player's tank in a multiplayer match.
/// </summary>
public class NetworkPlayerObject : MonoBehaviour {
	public static NetworkPlayerObject Instance;
	public GameObject Player;

	void Awake () {
		Instance = this;
	}
}
