/*
 * Sets the Photon player name from GameData.username. It then makes sure a loading screen, music
 * manager, ad handler and purchaser exist. Each one is first looked up in the scene, and if absent
 * it is built from a prefab or a new GameObject. All four are then kept across scene loads.
 */
using UnityEngine;

public class Manager : MonoBehaviour {
		public LoadingScreen LoadingScreen;
		public MusicManager MusicManager;
		public GameObject MusicPrefab;
		public GameObject LoadingPrefab;
		public AdvertisementHandler AdManager;
	    public Purchaser PurchaseManager;
        public static Manager _instance;


	void Start () {
        PhotonNetwork.playerName = GameData.username;

        LoadingScreen = (LoadingScreen)FindObjectOfType(typeof(LoadingScreen));
		MusicManager = (MusicManager)FindObjectOfType (typeof(MusicManager));
		AdManager = (AdvertisementHandler)FindObjectOfType (typeof(AdvertisementHandler));
		PurchaseManager = (Purchaser)FindObjectOfType (typeof(Purchaser));

		if (LoadingScreen == null) {
			GameObject loading = Instantiate (LoadingPrefab, Vector3.zero, Quaternion.identity) as GameObject;
			loading.AddComponent<LoadingScreen> ();
			// A component added at runtime has empty fields, and LoadingScreen.Start calls
			// GameLoadingScreen.SetActive. So the panel must be assigned here, before that Start
			// runs; the spawned object itself serves as the panel.
			loading.GetComponent<LoadingScreen> ().GameLoadingScreen = loading;
			LoadingScreen = loading.GetComponent<LoadingScreen> ();
		}
		if (MusicManager == null) {
			GameObject ms = Instantiate (MusicPrefab, Vector3.zero, Quaternion.identity) as GameObject;
			ms.AddComponent<MusicManager> ();
			MusicManager = ms.GetComponent<MusicManager> ();
		}
		if (AdManager == null)
        {
			GameObject Amanager = new GameObject("AdManager");
			Amanager.AddComponent<AdMobPlugin>();
			Amanager.AddComponent<AdvertisementHandler>();
			AdManager = Amanager.GetComponent<AdvertisementHandler>();
		}

        if (PurchaseManager == null)
        {
            GameObject IAPManager = new GameObject("InAppManager");
            IAPManager.AddComponent<Purchaser>();
            PurchaseManager = IAPManager.GetComponent<Purchaser>();
        }

		// DontDestroyOnLoad on a component keeps its whole GameObject alive across scene loads.
		DontDestroyOnLoad (LoadingScreen);
		DontDestroyOnLoad (MusicManager);
		DontDestroyOnLoad(PurchaseManager);
		DontDestroyOnLoad(AdManager);

	}
	
	
	// Update is called once per frame
	void Update () {
	}
}
