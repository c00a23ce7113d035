/*
 * Leaves a match. In either game mode it disconnects from Photon, runs the game-over flow and
 * destroys the local player's networked objects; in campaign it also destroys the registered
 * player's object at once.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class InGameSettings : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}


	public void LeaveGame()
	{
		if (GameModes.Multiplayer) {
			PhotonNetwork.Disconnect ();
			GameManager.Instance.GameOver ();
			PhotonNetwork.DestroyPlayerObjects (PhotonNetwork.player);
		}
		else if (GameModes.Campaign) {			
			PhotonNetwork.Disconnect ();
			GameManager.Instance.GameOver ();
			PhotonNetwork.DestroyPlayerObjects (PhotonNetwork.player);
			DestroyImmediate (CampaignTankSpawner.Instance.RegisteredPlayer.gameObject);
		}
	}
}
