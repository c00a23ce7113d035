/*
 * Keeps this object across scene loads, spawning a Bar at the origin every frame while a level
 * loads, then destroys itself.
 */
using UnityEngine;

public class loadingCirlce : MonoBehaviour {
	public Transform Bar;
	private void Start () {
		
	}
	private void Update () {
		DontDestroyOnLoad(this.gameObject);

		if(Application.isLoadingLevel)
			Instantiate(Bar, Vector3.zero, Quaternion.identity);
		else if (!Application.isLoadingLevel)
			Destroy(this.gameObject);

	}
}
