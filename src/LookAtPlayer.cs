/*
 * Each frame turns this object to face a player. In multiplayer it uses the player held by
 * NetworkPlayerObject.Instance, in campaign the spawner's registered player, and it skips while
 * that player is null.
 */
using UnityEngine;

public class LookAtPlayer : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {	
		if (GameModes.Multiplayer) {
			if (NetworkPlayerObject.Instance.Player != null) {
				transform.LookAt (NetworkPlayerObject.Instance.Player.transform);
			}
		}else if(GameModes.Campaign){
            if (CampaignTankSpawner.Instance.RegisteredPlayer != null)
            {
                transform.LookAt(CampaignTankSpawner.Instance.RegisteredPlayer.transform);
            }
        }
	}
}
