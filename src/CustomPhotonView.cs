/*
 * Each frame, turns one list of objects on and another off on the client that owns the PhotonView,
 * and does the reverse on every other client.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[RequireComponent(typeof (PhotonView))]
public class CustomPhotonView : MonoBehaviour
{
    public List<Transform> ObjectsToSwitchOn;

	public List<Transform> ObjectsToSwitchOff;

    // Use this for initialization
    void Start()
	{
	    
	}
	
	// Update is called once per frame
	void Update()
	{
	    // Destroyed entries are dropped first, so a removed object never throws inside the loops;
	    // both lists are rebuilt every frame.
	    ObjectsToSwitchOff = ObjectsToSwitchOff.Where(obj => obj != null).ToList();
	    ObjectsToSwitchOn = ObjectsToSwitchOn.Where(obj => obj != null).ToList();

        PhotonView photonView = GetComponent<PhotonView>();

		if (photonView.isMine)
		{
			foreach (var obj in ObjectsToSwitchOn)
			{
				obj.gameObject.SetActive(true);
			}
			
			foreach (var obj in ObjectsToSwitchOff)
			{
				obj.gameObject.SetActive(false);
			}
		}
		else
		{
			foreach (var obj in ObjectsToSwitchOn)
			{
				obj.gameObject.SetActive(false);
			}
			
			foreach (var obj in ObjectsToSwitchOff)
			{
				obj.gameObject.SetActive(true);
			}
		}
	}
}
