using UnityEngine;

/// <summary>
/// Puts the local player's selected tank at a random spawn point and publishes its properties, which
/// every row of the score list needs.
/// </summary>
public class MultiplayerTankSpawner : MonoBehaviour {
	public static MultiplayerTankSpawner Instance;
	public Transform[] SpawnPoints;

	void Awake () {
		Instance = this;
	}

	public void SpawnPlayers () {
		Transform point = SpawnPoints [Random.Range (0, SpawnPoints.Length)];
		GameObject tank = PhotonNetwork.Instantiate (GameData.SelectedTank, point.position, point.rotation, 0);
		NetworkPlayerObject.Instance.Player = tank;
		tank.GetComponentInChildren<CannonShoot> ().ChangePlayerProperties ();
	}
}
