using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LoadLevel : MonoBehaviour {
	public string Scene;
	public GameObject Loader;
	// Use this for initialization
	void Start () {
		Loader.SetActive (false);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	public void Load()
	{
		AsyncOperation async = SceneManager.LoadSceneAsync (Scene);
		// This is checked only once, right after the load starts, so the loader is normally shown.
		if (!async.isDone) {
			Loader.SetActive (true);
		} else {
			Loader.SetActive (false);
		}

	}

}
