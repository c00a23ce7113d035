using UnityEngine;

public class loadingCirlce : MonoBehaviour {
	public Transform Bar;
	private void Start () {
		
	}
	private void Update () {
		DontDestroyOnLoad(this.gameObject);
		Vector3 coordinates = new Vector3(0f, 0f, 0f);

		// Spawns a new Bar at the origin on every frame a level is loading.
		if(Application.isLoadingLevel)
			Instantiate(Bar, coordinates, Quaternion.identity);
		else if (!Application.isLoadingLevel)
			Destroy(this.gameObject);

	}
}
