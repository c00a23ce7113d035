/*
 * Moves this object toward a point Height above and Distance behind the target along world z,
 * ignoring the target's rotation.
 */
using UnityEngine;

public class CustomSmoothFollow : MonoBehaviour
{
    [SerializeField] private Transform Target;
    [SerializeField] private float Distance;
    [SerializeField] private float Height;
    [SerializeField] private float HeightDamping;
   

	// Use this for initialization
	void Start()
    {

    }

	// Update is called once per frame
	void Update()
	{
	    if (Target == null)
	    {
	        return;
	    }

        Vector3 followPoint = new Vector3(Target.position.x, Target.position.y + Height, Target.position.z - Distance); 
		 // With HeightDamping 5 at 60 fps, t is about 0.08, so each frame covers 8% of the gap; a
		 // t of 1 or more snaps straight to the point.
		 transform.position = Vector3.Lerp(transform.position, followPoint, HeightDamping * Time.deltaTime);
	}
}
