/*
 * Shows and hides a loading panel, reached through the static Instance set in Awake. Callers show
 * it with SetLoadingScreenActive. Once any scene finishes loading, the sceneLoaded handler hides
 * it and closes the ad banner.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LoadingScreen : MonoBehaviour {
	public static LoadingScreen Instance;
	[Header ("LoadingScreenUI")]
	public Text PercentageText;
	public Image ProgressBar;
	public GameObject GameLoadingScreen;

	void Awake () {
		Instance = this;
	}

	void Start () {
		GameLoadingScreen.SetActive (false);
		SceneManager.sceneLoaded += OnLevelFinishedLoading;
	}

	/// <summary>
	/// Unsubscribes so a destroyed screen is not called on later scene loads.
	/// </summary>
	void OnDestroy () {
		SceneManager.sceneLoaded -= OnLevelFinishedLoading;
	}

	void Update () {
		// Starts an async load of build index 11 on every frame the B key is held.
		if (Input.GetKey (KeyCode.B)) {
			SceneManager.LoadSceneAsync (11);
		}
	}

	public void SetLoadingScreenActive (bool Switch) {
		GameLoadingScreen.SetActive (Switch);
	}

	void OnLevelFinishedLoading (Scene scene, LoadSceneMode mode) {
		GameLoadingScreen.SetActive (false);
		AdvertisementHandler._Instance.CloseBanner ();
	}
}
