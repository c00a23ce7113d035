using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The startup screen: once the logos are done it loads the next scene.
/// </summary>
public class StartUp : MonoBehaviour {
	public static StartUp Instance;
	public string NextScene;

	void Awake () {
		Instance = this;
	}

	public void StartLoad () {
		SceneManager.LoadSceneAsync (NextScene);
	}
}
