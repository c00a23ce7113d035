/*
 * Shows one group of objects only on the local player's instance and a second group only on the
 * other instances. The same toggle runs in Awake, Start and every Update, so the groups are
 * reasserted each frame, and any SetActive made on them elsewhere is undone by the next frame.
 */
using UnityEngine;
using UnityEngine.Networking;

public class CustomNetworkView : NetworkBehaviour
{
    /// <summary>
    /// Active only on the local player's instance.
    /// </summary>
    public GameObject[] MyViewObjects;
    /// <summary>
    /// Active only on instances that are not the local player.
    /// </summary>
    public GameObject[] PublicViewObjects;


    private void Awake()
    {
        if (isLocalPlayer)
        {
            foreach (GameObject MyObject in MyViewObjects)
            {
                MyObject.SetActive(true);
            }

            foreach (GameObject PublicObject in PublicViewObjects)
            {
                PublicObject.SetActive(false);
            }
        }
        else
        {
            foreach (GameObject MyObject in MyViewObjects)
            {
                MyObject.SetActive(false);
            }

            foreach (GameObject PublicObject in PublicViewObjects)
            {
                PublicObject.SetActive(true);
            }
        }
    }

	private void Start()
	{
	    if (isLocalPlayer)
	    {
	        foreach (GameObject MyObject in MyViewObjects)
	        {
	            MyObject.SetActive(true);
	        }

	        foreach (GameObject PublicObject in PublicViewObjects)
	        {
	            PublicObject.SetActive(false);
	        }

	    }
        else
	    {
		    foreach (GameObject MyObject in MyViewObjects)
		    {
			    MyObject.SetActive(false);
		    }

		    foreach (GameObject PublicObject in PublicViewObjects)
		    {
			    PublicObject.SetActive(true);
		    }
	    }
	}

	/// <summary>
	/// Re-applied each frame, so a later change in isLocalPlayer is picked up.
	/// </summary>
	private void Update()
	{
	    
		if (isLocalPlayer)
		{
			foreach (GameObject MyObject in MyViewObjects)
			{
				MyObject.SetActive(true);
			}
			
			foreach (GameObject PublicObject in PublicViewObjects)
			{
				PublicObject.SetActive(false);
			}

		}else
		{
			foreach (GameObject MyObject in MyViewObjects)
			{
				MyObject.SetActive(false);
			}
			
			foreach (GameObject PublicObject in PublicViewObjects)
			{
				PublicObject.SetActive(true);
			}
		}
	}
}
