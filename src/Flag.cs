/*
 * Runs the capture flag: a player's tank entering its trigger shows that player's capture button
 * while the flag is uncaptured, and leaving hides it. ReturnFlag puts the flag back at its home
 * point. Capture state and holder are static, shared by all Flag instances, and synced over Photon
 * along with the flag's position.
 */
using UnityEngine;


public class Flag : MonoBehaviour
{
    public GameObject flag;

    public static Flag Instance;

    public Transform FlagObject;

    public static bool IsFlagCaptured;

    public Transform FlagPosition;

    public static GameObject FlagHolder;

    void Start ()
	{
	    // Set in Start, so another script reading Instance in its own Awake still finds it null.
	    Instance = this;
	}
	
	
	void Update ()
	{
		
	}

    public void OnTriggerEnter(Collider other)
    {
        // Only a player's tank takes the flag; shells, enemies and other colliders are passed over.
        if (other.gameObject.GetComponentInParent<PlayerFlag>() == null) return;
        print(other.transform.parent.tag + "Triggered In");
        
        if (!IsFlagCaptured)
	    {
            other.gameObject.GetComponentInParent<PlayerFlag>().CaptureButton.gameObject.SetActive(true);
	    }
        
    }

    public void OnTriggerExit(Collider other)
    {
        if (other.gameObject.GetComponentInParent<PlayerFlag>() == null) return;
        print(other.transform.parent.tag + " Triggered Out");
        // Hidden whatever the capture state, so leaving the trigger always removes the button.
        other.gameObject.GetComponentInParent<PlayerFlag>().CaptureButton.gameObject.SetActive(false);
    }

    public virtual void ReturnFlag()
    {
        FlagObject.position = FlagPosition.position;
        // Reparented to the home point so it moves with that transform again.
        FlagObject.SetParent(FlagPosition);
        FlagObject.gameObject.SetActive(true);
        FlagHolder = null;
    }

    void OnPhotonSerializeView( PhotonStream stream, PhotonMessageInfo Info)
    {
        if (stream.isWriting)
        {
            // Read back in this same order on the receiving side; changing one order without the
            // other breaks the casts.
            stream.SendNext(FlagObject.position);
            stream.SendNext(IsFlagCaptured);
        }
        else
        {
            FlagObject.position = (Vector3) stream.ReceiveNext();
            IsFlagCaptured = (bool) stream.ReceiveNext();
        }
    }
}
