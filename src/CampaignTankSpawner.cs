using UnityEngine;

/// <summary>
/// Puts the selected tank at the spawn point and keeps it as the campaign's player.
/// </summary>
public class CampaignTankSpawner : MonoBehaviour {
	public static CampaignTankSpawner Instance;
	public Transform SpawnPoint;
	public GameObject RegisteredPlayer;

	void Awake () {
		Instance = this;
	}

	public void Spawn () {
		RegisteredPlayer = PhotonNetwork.Instantiate (GameData.SelectedTank, SpawnPoint.position, SpawnPoint.rotation, 0);
	}
}
