/*
 * Runs a round's HUD and end-of-round tally. Start shows HUD items by game mode, and Update keeps
 * kills in step with the player's CannonShoot. GameOver hides the HUD, disables the result buttons
 * and scores the round: rewards are added to GameData and saved, and then a chain of repeating
 * invokes counts XP, kills and coins up on screen one after another. Each tally cancels itself and
 * starts the next one when its counter reaches its target. The chain ends in CalculateCash, which
 * turns the buttons back on.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour {

    public static GameManager Instance;

    private GameObject Player = null;
    
    public GameOverScreen GameOverScreen;
    public XpWindow Xpwindow;

    public int kills = 0;
    public int BaseMultiplyer = 100;
    public int BaseMultiplyerXp = 50;

    public int CoinsEarned = 0;
    public int CashEarned = 0;
    public int XpEarned = 0;

    /// <summary>
    /// Display counters that the tally methods step toward XpEarned, kills and CoinsEarned. They
    /// start at zero, and nothing here resets them, so each tally counts up from zero once per
    /// instance.
    /// </summary>
    private int Xp = 0, kls = 0, coins = 0;

    public GameObject Crosshair;
    public GameObject MiniMap;
    public GameObject SettingsButton;
    
    public GameObject Multiplayer;
    public GameObject Campaign;

    public GameObject FlagBase;


    // Use this for initialization
    void Start () {
        Instance = this;

        //Turn on game items
        Crosshair.SetActive(true);
        MiniMap.SetActive(true);
        GameOverScreen.gameObject.SetActive(false);
        Xpwindow.gameObject.SetActive(false);
        SettingsButton.SetActive(true);

        // If neither mode flag is set, neither branch runs and the mode objects keep their scene
        // state.
        if (GameModes.Multiplayer)
        {
            Campaign.SetActive(false);
            Multiplayer.SetActive(true);

            FlagBase.SetActive(true);
        }
        else if(GameModes.Campaign)
        {
            Multiplayer.SetActive(false);
            Campaign.SetActive(true );

            FlagBase.SetActive(false);
        }
        MusicManager.Instance.StopGameMusic();
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (GameModes.Campaign)
        {
            // Kills mirrors the registered player's count every frame, so CalculateScore uses the
            // value at the moment GameOver runs. A null player leaves the last value in place.
            Player = CampaignTankSpawner.Instance.RegisteredPlayer;
            if(Player != null)
            kills = Player.GetComponentInChildren<CannonShoot>().Kills;
        }

        if (GameModes.Multiplayer)
        {
            Player = NetworkPlayerObject.Instance.Player;
            if(Player != null)
            kills = Player.GetComponentInChildren<CannonShoot>().Kills;
        }
    }

    #region GameOver

    public void GameOver()
    {
        //Turn Off the cross hair and the minimap
        Crosshair.SetActive(false);
        MiniMap.SetActive(false);
        TankControls.Controls.HideControls();
        SettingsButton.SetActive(false);

        // The buttons stay disabled until SetButtonsOn runs at the end of the tally, so the player
        // can't leave mid-count.
        if (GameModes.Campaign)
        {
            GameOverScreen.PlayAgain.isEnabled = false;
            GameOverScreen.Menu.isEnabled = false;
        }
        else if (GameModes.Multiplayer)
        {
            GameOverScreen.Menu.isEnabled = false;
            GameOverScreen.PlayAgain.gameObject.SetActive(false);
        }
            
        CalculateScore();
    }

    public void CalculateScore()
    {
        // Example: 5 kills, MultiplyFactor 2 and BaseMultiplyer 100 give 1000 coins;
        // BaseMultiplyerXp 50 gives 500 XP.
        CoinsEarned = kills * PlayerLevel.MultiplyFactor * BaseMultiplyer;
        XpEarned = kills * PlayerLevel.MultiplyFactor * BaseMultiplyerXp;

        // Cash becomes 1 only above 30 kills; otherwise it keeps its previous value, which starts
        // at 0.
        if(kills > 30)
        {
            CashEarned = 1;
        }

        GameData.PlayerXp += XpEarned;
        GameData.Coins += CoinsEarned;
        GameData.Cash += CashEarned;

        Saver.save();

        // The visible tally starts only after saving. CalculateXp first fires after 0.1 s and then
        // every 0.01 s.
        InvokeRepeating("CalculateXp", 0.1f, 0.01f);
    }

    public void CalculateXp()
    {
        print("CalculatingXp");
        Xpwindow.gameObject.SetActive(true);

        if (Xp != XpEarned)
        {
            // Steps by the multiply factor each tick; Lerp clamps at the target so the equality
            // branch is always reached.
            Xp = Lerp(Xp, XpEarned, PlayerLevel.MultiplyFactor);
            Xpwindow.XpText.text = Xp.ToString("F0");
        }
        else if(Xp == XpEarned)
        {
            CancelInvoke("CalculateXp");
            // The kill tally waits 2 seconds, which leaves the final XP value on screen for that
            // long.
            InvokeRepeating("CalculateKills", 2, 0.01f);
        }

    }
    public void CalculateKills()
    {
        print("Calculating Kills");
        Xpwindow.gameObject.SetActive(false);
        GameOverScreen.gameObject.SetActive(true);
        if (kls != kills)
        {
            // Kills step by one per tick, so 12 kills take 12 ticks to reach the target.
            kls = Lerp(kls, kills, 1);
            GameOverScreen.KillsText.text = kls.ToString("F0");
        }
        else if (kls == kills)
        {
            CancelInvoke("CalculateKills");
            InvokeRepeating("CalculateCoins", 0.1f, 0.01f);

            // The interstitial is requested in the same tick that the kill tally finishes and the
            // coin tally is scheduled.
            LoadInterstitial();
        }
    }
    public void CalculateCoins()
    {
        if (coins != CoinsEarned)
        {
            coins = Lerp(coins, CoinsEarned, PlayerLevel.MultiplyFactor);
            GameOverScreen.CoinsEarnedText.text = coins.ToString("F0");
            print("Calculating Coins");
        }
        else if (coins == CoinsEarned)
        {
            CancelInvoke("CalculateCoins");
            // Cash is not animated; it is written directly once coins reach their target.
            CalculateCash();
        }
    }

    public void LoadInterstitial()
    {
        AdvertisementHandler._Instance.ShowInterstitial();
    }

    public void CalculateCash()
    {
        print("Calculating Cash");
        GameOverScreen.CashEarnedText.text = CashEarned.ToString("F0");

        SetButtonsOn();
    }

    public void SetButtonsOn()
    {
        if (GameModes.Campaign)
        {
            GameOverScreen.PlayAgain.isEnabled = true;
            GameOverScreen.Menu.isEnabled = true;
        }
        else if (GameModes.Multiplayer)
        {
            GameOverScreen.Menu.isEnabled = true;
            // In multiplayer the score list takes the game over screen's place once the tally ends.
            GameOverScreen.gameObject.SetActive(false);
            MultiPlayerGlobalScene.Instance.OnShowScoreList();
        }
    }

    #endregion

    #region Buttons

    public void Return()
    {
        // The scene load runs as a coroutine on this object. The disconnect and the clearing of
        // both mode flags happen right after the load starts.
        StartCoroutine("LoadScene", "GarageMain");
        PhotonNetwork.Disconnect();
        GameModes.Campaign = false;
        GameModes.Multiplayer = false;
    }

    public void PlayAgain()
    {
        //For Multiplayer only
        PhotonNetwork.offlineMode = true;
        // An offline room is created only when none exists, and then the active scene is reloaded.
        if (!PhotonNetwork.inRoom)
        {
            PhotonNetwork.CreateRoom("offlineRoom");
        }

        //For both
        StartCoroutine("LoadScene", SceneManager.GetActiveScene().name);
    }

    IEnumerator LoadScene(string LevelName)
    {
        AsyncOperation Async = SceneManager.LoadSceneAsync(LevelName);

        // The loading screen is switched on again every frame until the load finishes; nothing
        // here turns it off.
        while (!Async.isDone)
        {
            LoadingScreen.Instance.SetLoadingScreenActive(true);
            yield return null;
        }
    }

    #endregion

    /// <summary>
    /// Adds t to a and clamps to b. Example: Lerp(95, 100, 10) returns 100. A non-positive t never
    /// reaches b when a &lt; b.
    /// </summary>
    public static int Lerp(int a, int b, int t)
    {
        a = a + t;

        if (a >= b)
        {
            a = b;
        }

        return a;
    }
}
