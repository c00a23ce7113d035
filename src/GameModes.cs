using UnityEngine;

public class GameModes : MonoBehaviour {

    /// <summary>
    /// Static flags shared across scenes; exactly one is expected true during a match.
    /// </summary>
    public static bool Multiplayer = false;
    public static bool Campaign = false;
    // Use this for initialization
    void Start () {
	
	}

    /// <summary>
    /// The campaign runs in an offline room, as GameManager.PlayAgain makes it. Offline mode can't
    /// start while connected, so a multiplayer connection is left first.
    /// </summary>
    public void PlayCampaign()
    {
        Campaign = true;
        Multiplayer = false;
        if (PhotonNetwork.connected && !PhotonNetwork.offlineMode)
        {
            PhotonNetwork.Disconnect();
        }
        PhotonNetwork.offlineMode = true;
        if (!PhotonNetwork.inRoom)
        {
            PhotonNetwork.CreateRoom("offlineRoom");
        }
    }

    /// <summary>
    /// Multiplayer leaves offline mode, which drops the campaign's offline room, connects, then
    /// joins a random room or creates one when none is open.
    /// </summary>
    public void PlayMultiplayer()
    {
        Multiplayer = true;
        Campaign = false;
        PhotonNetwork.offlineMode = false;
        PhotonNetwork.ConnectUsingSettings("1.0");
    }

    void OnJoinedLobby()
    {
        PhotonNetwork.JoinRandomRoom();
    }

    void OnPhotonRandomJoinFailed()
    {
        PhotonNetwork.CreateRoom(null);
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
