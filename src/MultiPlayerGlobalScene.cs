using UnityEngine;
using UnityEngine.UI;
public class MultiPlayerGlobalScene : MonoBehaviour {
	public UIGrid Container;
	public GameObject PlayerNameAndScoreHolder;
	public GameObject GameCrosshairs;
	public GameObject ScoreList;
	public GameObject MiniMap;
    public GameObject SettingButton;
    public GameObject CountDownTimer;
	private bool IsGameOverCalled;
	public static bool IsGameOver;
	public static MultiPlayerGlobalScene Instance;
	// Use this for initialization
	void Awake () {
		Instance = this;
		GameCrosshairs.SetActive(true);
		MiniMap.SetActive (true);
        SettingButton.SetActive(true);
        CountDownTimer.SetActive(true);
    }

    void Start()
    {
		Instance = this;
		IsGameOver = false;
		ScoreList.gameObject.SetActive (false);
    }
	// Update is called once per frame
	void Update () {
		// IsGameOverCalled makes sure GameOver runs once when the timer reaches zero, and not at all
		// once the game is over some other way (the flag, or leaving).
		if (GameTime.Instance.PlayTime <= 0 && !IsGameOverCalled && !IsGameOver) {
			GameOver ();
			IsGameOverCalled = true;
		}
	}
	public void GetAndSetRoomList() {
			if (GameModes.Multiplayer) 
			{
				// Rows from an earlier call are removed, so each player is listed once.
				foreach (Transform row in Container.GetChildList()) Destroy(row.gameObject);
				foreach (var p in PhotonNetwork.playerList)
				{
					GameObject g = NGUITools.AddChild(Container.gameObject,PlayerNameAndScoreHolder);
					PlayerNameAndScore info = g.GetComponent<PlayerNameAndScore>(); 
					// Every player needs "TM" and "DMG" custom properties, or the cast and lookup
					// fail.
					string VehicleName = (string)p.customProperties["TM"];
					int DamageDealt = (int)p.customProperties["DMG"];
					info.PlayerName.text = p.name;
					info.Kills.text = p.GetScore().ToString("F0");
					info.Vehicle.text = VehicleName;
					info.Damage.text = DamageDealt.ToString();
				}
			}
	}

    public void GameOver()
    {
		IsGameOver = true;
		// Forcing the timer to zero also lets the Update check see that the game is over.
		GameTime.Instance.PlayTime = 0;
        GameManager.Instance.GameOver();
    }
	/// <summary>
	/// Hides the in-game interface and fills the scoreboard before all networked objects are
	/// destroyed.
	/// </summary>
	public virtual void OnShowScoreList(){
		IsGameOver = true;
		GameCrosshairs.SetActive (false);
		MiniMap.SetActive (false);
        SettingButton.SetActive(false);
        CountDownTimer.SetActive(false);
        GetAndSetRoomList();
		ScoreList.gameObject.SetActive (true);
		PhotonNetwork.DestroyAll();
    }
}
