// Stand-in for Photon PUN classic (1.x API) and Photon's cloud: a game's server is not rebuilt, so
// rooms live in this process. Callbacks reach the scripts at the start of the next frame, as PUN
// dispatches them. The host can add another player to an online room, as another device joining
// would, and stand that device's objects in the level as copies that it owns.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ExitGames.Client.Photon
{
	public class Hashtable : Dictionary<object, object>
	{
		public new object this[object key] { get => TryGetValue(key, out var v) ? v : null; set => base[key] = value; }
	}
}

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView => GetComponent<PhotonView>();
	}
}

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer }

[System.AttributeUsage(System.AttributeTargets.Method)]
public class PunRPC : System.Attribute { }

public struct PhotonMessageInfo { }

public class PhotonStream
{
	readonly Queue<object> data = new Queue<object>();
	public bool isWriting { get; }
	public bool isReading => !isWriting;
	public PhotonStream(bool write) { isWriting = write; }
	public void SendNext(object obj) => data.Enqueue(obj);
	public object ReceiveNext() => data.Dequeue();
}

public class PhotonPlayer
{
	public int ID;
	public string name = "";
	public bool isLocal;
	public ExitGames.Client.Photon.Hashtable customProperties = new ExitGames.Client.Photon.Hashtable();
	public PhotonPlayer(int id, bool local) { ID = id; isLocal = local; }
	public bool isMasterClient => PhotonNetwork.room != null && PhotonNetwork.room.players.FirstOrDefault() == this || (isLocal && PhotonNetwork.offlineMode);
	public void SetCustomProperties(ExitGames.Client.Photon.Hashtable props) { foreach (var p in props) customProperties[p.Key] = p.Value; }
	public int GetScore() => customProperties["score"] is int s ? s : 0;
	public void SetScore(int score) => customProperties["score"] = score;
	public override string ToString() => name;
}

public class Room
{
	public string name;
	public bool open = true, visible = true;
	public readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
	public int playerCount => players.Count;
}

public class PhotonView : Photon.MonoBehaviour
{
	public int viewID, ownerId;
	public PhotonPlayer owner => ownerId == 0 ? PhotonNetwork.playerList.FirstOrDefault(p => p.isMasterClient) : PhotonNetwork.playerList.FirstOrDefault(p => p.ID == ownerId);
	/// <summary>Owned by this client, or a scene object while this client is the master.</summary>
	public bool isMine => ownerId == PhotonNetwork.player.ID || (ownerId == 0 && PhotonNetwork.isMasterClient);

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		// Only this client's copy runs the method, and it runs at once, even for the ViaServer
		// targets; calls meant for other clients go nowhere, whereas PUN sends them over the
		// network.
		bool here = target != PhotonTargets.Others && target != PhotonTargets.OthersBuffered && (target != PhotonTargets.MasterClient || PhotonNetwork.isMasterClient);
		if (!here) return;
		var scripts = gameObject.GetComponents<UnityEngine.MonoBehaviour>().Where(m => Engine.Method(m.GetType(), methodName)?.IsDefined(typeof(PunRPC), true) == true).ToList();
		if (scripts.Count == 0) Debug.LogError("PhotonView with ID " + viewID + " has no method \"" + methodName + "\" marked with the [PunRPC] attribute!");
		foreach (var m in scripts) Engine.Call(m, methodName, parameters);
	}
}

public static class PhotonNetwork
{
	static bool offline, online;
	static int nextView = 1;
	static readonly List<Room> rooms = new List<Room>();
	static readonly List<(string name, object[] args)> callbacks = new List<(string, object[])>();
	static readonly List<GameObject> instantiated = new List<GameObject>();
	public static PhotonPlayer player = new PhotonPlayer(1, true);
	public static Room room { get; private set; }

	static PhotonNetwork()
	{
		Engine.BeforeFrame += () => { var due = callbacks.ToList(); callbacks.Clear(); foreach (var (n, a) in due) Engine.Broadcast(n, a); };
		Engine.OnReset += () => { offline = online = false; room = null; rooms.Clear(); callbacks.Clear(); instantiated.Clear(); player = new PhotonPlayer(1, true); };
	}

	static void Later(string name, params object[] args) => callbacks.Add((name, args));

	public static bool offlineMode
	{
		get => offline;
		set
		{
			if (value && online) { Debug.LogError("Offline mode can't start while connected: disconnect first."); return; }
			// Leaving offline mode drops the offline room.
			if (!value && offline && room != null) { rooms.Remove(room); room = null; }
			if (value && !offline) Later("OnConnectedToMaster");
			offline = value;
		}
	}
	public static bool connected => offline || online;
	public static bool inRoom => room != null;
	public static bool isMasterClient => offline || (room != null && room.players.FirstOrDefault() == player);
	public static PhotonPlayer[] playerList => room == null ? new[] { player } : room.players.ToArray();
	public static string playerName { get => player.name; set => player.name = value; }

	public static bool ConnectUsingSettings(string gameVersion)
	{
		if (offline) return true;
		if (online) { Debug.LogWarning("ConnectUsingSettings: already connected."); return false; }
		online = true;
		Later("OnJoinedLobby");
		return true;
	}

	public static bool CreateRoom(string roomName)
	{
		if (!connected || inRoom) { Debug.LogError("CreateRoom failed: " + (inRoom ? "already in a room." : "not connected.")); return false; }
		Enter(new Room { name = roomName ?? System.Guid.NewGuid().ToString() });
		rooms.Add(room);
		Later("OnCreatedRoom");
		Later("OnJoinedRoom");
		return true;
	}

	static void Enter(Room r)
	{
		room = r;
		r.players.Add(player);
	}

	public static bool JoinRandomRoom()
	{
		if (offline) return CreateRoom(null);
		var open = rooms.FirstOrDefault(r => r.open && r.playerCount > 0);
		if (!online || open == null) { Later("OnPhotonRandomJoinFailed", new object[] { (short)32760, "No match found" }); return online; }
		Enter(open);
		Later("OnJoinedRoom");
		return true;
	}

	public static void Disconnect()
	{
		if (room != null) { room.players.Remove(player); if (room.playerCount == 0 || offline) rooms.Remove(room); }
		room = null;
		offline = online = false;
		Later("OnDisconnectedFromPhoton");
	}

	/// <summary>Another device's player joins the online room with its "TM" and "DMG" properties.</summary>
	public static PhotonPlayer AddRemotePlayer(string name, string tank)
	{
		if (room == null || offline) throw new System.InvalidOperationException("no other device can join " + (room == null ? "before this one is in a room" : "an offline room"));
		var p = new PhotonPlayer(room.players.Max(x => x.ID) + 1, false) { name = name };
		p.customProperties["TM"] = tank;
		p.customProperties["DMG"] = 0;
		room.players.Add(p);
		Later("OnPhotonPlayerConnected", p);
		return p;
	}

	/// <summary>
	/// The group argument is ignored here, whereas PUN puts the object in that interest group.
	/// </summary>
	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group) => Instantiate(player, prefabName, position, rotation);

	/// <summary>An object that owner's device instantiated, as the copy that this device receives.</summary>
	public static GameObject Instantiate(PhotonPlayer owner, string prefabName, Vector3 position, Quaternion rotation)
	{
		if (!inRoom) { Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room."); return null; }
		var prefab = Resources.Load(prefabName) as GameObject;
		if (prefab == null) { Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder."); return null; }
		// No OnPhotonInstantiate message reaches the new object's scripts, unlike in PUN.
		var go = Object.Instantiate(prefab, position, rotation);
		foreach (var v in go.GetComponentsInChildren<PhotonView>(true)) { v.ownerId = owner.ID; v.viewID = nextView++; }
		instantiated.Add(go);
		return go;
	}

	public static void RPC(PhotonView view, string methodName, PhotonTargets target, bool encrypt, params object[] parameters) => view.RPC(methodName, target, parameters);

	public static void DestroyAll()
	{
		// Any client may call this in the stub, whereas PUN allows it only on the master client.
		foreach (var g in instantiated) Object.Destroy(g);
		instantiated.Clear();
	}

	public static void DestroyPlayerObjects(PhotonPlayer target)
	{
		foreach (var g in instantiated.Where(g => g && g.GetComponentsInChildren<PhotonView>(true).Any(v => v.ownerId == target.ID)).ToList()) { Object.Destroy(g); instantiated.Remove(g); }
	}

	public static bool SetPlayerCustomProperties(ExitGames.Client.Photon.Hashtable customProperties)
	{
		// Only this client's player gets the values and no OnPhotonPlayerPropertiesChanged is
		// raised, whereas PUN also sends them to the room and reports the change.
		player.SetCustomProperties(customProperties);
		return true;
	}
}
