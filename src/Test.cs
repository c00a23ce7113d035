/*
 * Starts Photon in offline mode, then creates a room named "aaa" five seconds later.
 */
using UnityEngine;
using System.Collections;

public class Test : MonoBehaviour {

	void Start () {

		PhotonNetwork.offlineMode = true;
		PhotonNetwork.ConnectUsingSettings("Test");
		StartCoroutine ("CreateRoom");
	}

	IEnumerator CreateRoom()
	{
		yield return new WaitForSeconds (5f);
		PhotonNetwork.CreateRoom("aaa");
	}

}
