using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Does the other devices' part in a multiplayer match: once the local tank is spawned, each
/// joined player's tank stands at a spawn point that the local tank did not take, as the copy
/// that this device receives of a tank another device instantiated.
/// </summary>
public class OtherDevices : MonoBehaviour
{
	readonly HashSet<int> spawned = new HashSet<int>();
	Transform[] free;

	void Update()
	{
		if (!GameModes.Multiplayer || !GameTime.HasPlayerSpawned || NetworkPlayerObject.Instance.Player == null) return;
		var local = NetworkPlayerObject.Instance.Player.transform.position;
		free ??= MultiplayerTankSpawner.Instance.SpawnPoints.OrderBy(p => Vector3.Distance(p.position, local)).Skip(1).ToArray();
		foreach (var player in PhotonNetwork.playerList)
		{
			if (player.isLocal || !spawned.Add(player.ID)) continue;
			var point = free[(spawned.Count - 1) % free.Length];
			PhotonNetwork.Instantiate(player, (string)player.customProperties["TM"], point.position, point.rotation);
		}
	}
}
