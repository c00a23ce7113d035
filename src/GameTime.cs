/*
 * Drives match timing. In multiplayer it waits, with the Waiter panel up and an elapsed-seconds
 * counter running, until the room holds MinPlayer players. It then spawns them, and after 5 s it
 * runs a 0.1 s countdown; at zero it enables tank controls, sets GameStarted and counts PlayTime
 * down each second. In campaign it spawns once, counts down 3 seconds, then counts PlayTime up.
 * The win-time countdown and game over go out as server-buffered Photon RPCs, and the master
 * client streams PlayTime, countdown and WinTime to the others.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameTime : Photon.MonoBehaviour {

    public static GameTime Instance;

    /// <summary>
    /// Seconds counted while waiting in multiplayer. This value drives the 120- and 180-second
    /// checks in Update.
    /// </summary>
    public int TimeElapsed = 0;

    /// <summary>
    /// Multiplayer counts this down by one each second after the countdown. Campaign sets it to 0
    /// and counts it up.
    /// </summary>
    public int PlayTime = 300;
    public int MinPlayer = 2;

    public float countdowntime;

    public GameObject Waiter;
    public GameObject CountDownTimer;

    [Header("UI")]
    public Text PlayerCountText;
    public Text TimeElapsedText;
    public Text CountDownText;

    public static bool GameStarted = false;
    /// <summary>
    /// Static, so it outlives scene loads. Start resets it, which lets spawning happen once per
    /// scene.
    /// </summary>
    public static bool HasPlayerSpawned = false;
 
    public int Minutes;
    public int Secounds;
    public int Hours;

    public int WinTime = 0;

    GameObject TankControl;

    /// <summary>
    /// Stops Abort from running more than once.
    /// </summary>
    bool Aborted = false;

    void Awake()
    {
        Instance = this;
    }

	// Use this for initialization
	void Start () {
        // Cached so the countdowns can reactivate the controls after HideControls hid them.
        TankControl = TankControls.Controls.gameObject;

        if (GameModes.Multiplayer)
        {
            Instance = this;
            Application.targetFrameRate = -1;
            HasPlayerSpawned = false;
            CountDownTimer.SetActive(false);

            Waiter.SetActive(true);

            TankControls.Controls.HideControls();

            // Ticks once per second from the start. Update cancels it once the player count
            // reaches MinPlayer.
            InvokeRepeating("TimeElapsedCounter", 0, 1);
        }
        else
        {
            Instance = this;
            Application.targetFrameRate = -1;
            CountDownTimer.SetActive(false);
            HasPlayerSpawned = false;

            TankControls.Controls.HideControls();
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (GameModes.Multiplayer)
        {
            if (!MultiPlayerGlobalScene.IsGameOver)
            {
                //if player count reaches minmum until connecting
                if (PhotonNetwork.room.playerCount < MinPlayer)
                {
                    Waiter.SetActive(true);
                }
                else
                {
                    Waiter.SetActive(false);
                    CancelInvoke("TimeElapsedCounter");
                }

                // HasPlayerSpawned keeps this from running on later frames. CountDownTime first
                // fires 5 s later and then every 0.1 s, so a countdowntime of 3 takes about 30
                // ticks.
                if (PhotonNetwork.room.playerCount >= MinPlayer && !HasPlayerSpawned)
                {
                    Waiter.SetActive(false);
                    CountDownTimer.SetActive(true);

                    InvokeRepeating("CountDownTime", 5, 0.1f);
                    MultiplayerTankSpawner.Instance.SpawnPlayers();
                    HasPlayerSpawned = true;
                }

                // After 120 waiting seconds without a spawn, Abort sends the player back to the
                // garage. Aborted keeps this from running again on later frames.
                if (PhotonNetwork.room.playerCount >= 1 &&
                    TimeElapsed >= 120 && !Aborted && !HasPlayerSpawned)
                {
                    Abort();
                }

                if (PhotonNetwork.room.playerCount >= 2 &&
                    TimeElapsed >= 180 && !HasPlayerSpawned)
                {
                    Waiter.SetActive(false);
                    CountDownTimer.SetActive(true);
                    InvokeRepeating("CountDownTime", 5, 0.1f);
                    MultiplayerTankSpawner.Instance.SpawnPlayers();
                    HasPlayerSpawned = true;
                }

                // In the last 60 seconds the room is closed to new joiners.
                if (PlayTime <= 60)
                {
                    PhotonNetwork.room.open = false;
                }

                if (PlayTime <= 0)
                {
                    PlayTime = 0;
                    // At zero the one-second Timer stops and PlayTime is clamped at 0.
                    CancelInvoke("Timer");
                }

                CountDownText.text = countdowntime.ToString("F1");

                PlayerCountText.text = " Players Ready : " +  PhotonNetwork.room.playerCount.ToString();
                TimeElapsedText.text = "Time Elapsed : " +  string.Format("{0:0}:{1:00}", Minutes, Secounds, Hours);

                // These are computed after the text is set, so the label shows the previous
                // frame's values; 125 elapsed seconds shows as 2:05.
                Secounds = TimeElapsed % 60;
                Minutes = (TimeElapsed / 60) % 60;
            }
            
        }
        else if(GameModes.Campaign)
        {
            // Campaign spawns once per scene and then starts the 3-second countdown.
            if (!HasPlayerSpawned)
            {
                CountDownTimer.SetActive(true);

                CampaignTankSpawner.Instance.Spawn();
                HasPlayerSpawned = true;

                CampaignCountDown();
            }
        }
    }
    
    public void Timer()
    {
        PlayTime--;
    }

    public void TimeElapsedCounter()
    {
        TimeElapsed++;
    }

    public void CountDownTime()
    {
        countdowntime -= 0.1f;

        if(countdowntime <=0)
        {
            countdowntime = 0;
            CountDownTimer.SetActive(false);

            CancelInvoke("CountDownTime");
            InvokeRepeating("Timer", 0, 1);

            TankControl.SetActive(true);
            GameStarted = true;
        }
    }

    public void CallWinTimeCountDown()
    {
        PhotonView photonView = transform.GetComponent<PhotonView>();
        // Server-buffered, so clients that join later also start the win countdown.
        photonView.RPC("StartWinTimeCountDown", PhotonTargets.AllBufferedViaServer);
    }

    [PunRPC]
    public void StartWinTimeCountDown()
    {
        InvokeRepeating("CountDownWinTime", 0, 1);
    }

    public void CountDownWinTime()
    {
        PhotonView photonView = transform.GetComponent<PhotonView>();
        // Example: WinTime 30 counts to -1 over about 31 seconds on every client, then the master
        // alone sends the game over RPC to all.
        Instance.WinTime--;

        if (Instance.WinTime < 0)
        {
            Instance.WinTime = 0;
            CancelInvoke("CountDownWinTime");

            if (PhotonNetwork.isMasterClient)
            {
                // Only the master client sends the game-over RPC, so it goes out once rather than
                // from every client.
                photonView.RPC("CallGameOver", PhotonTargets.AllBufferedViaServer);
            }
        }
    }

    public void ResetCountDown()
    {
        PhotonView photonView = transform.GetComponent<PhotonView>();
        photonView.RPC("ResetCDT", PhotonTargets.AllBufferedViaServer);
    }

    [PunRPC]
    public void ResetCDT()
    {
        CancelInvoke("CountDownWinTime");

        // Stops any running win countdown and sets it back to 30 on every client;
        // StartWinTimeCountDown must be sent again to restart it.
        WinTime = 30;
    }

    public void OnPhotonSerializeView(PhotonStream Stream, PhotonMessageInfo Info)
    {
        // Writes happen only when the view's owner is the master client. Readers take the values
        // back in the same order, so both sides' orders must match.
        if(photonView.owner.isMasterClient && Stream.isWriting)
        {
            Stream.SendNext(PlayTime);
            Stream.SendNext(countdowntime);
            Stream.SendNext(WinTime);
        }
        else if(Stream.isReading)
        {
            PlayTime = (int)Stream.ReceiveNext();
            countdowntime = (float)Stream.ReceiveNext();
            WinTime = (int)Stream.ReceiveNext();
        }
    }

    [PunRPC]
    public void CallGameOver()
    {
        MultiPlayerGlobalScene.Instance.GameOver();
    }

    #region Campaign Mode Functions

    public void CampaignCountDown()
    {
        countdowntime = 3f;

        // The first tick fires at 0.1 s and then one fires each second, taking the value from 3 to
        // 2, 1 and 0; it reaches zero at about 2.1 s.
        InvokeRepeating("BeginCampaignCountDown", 0.1f, 1f);
    }

    public void BeginCampaignCountDown()
    {
        countdowntime--;
        CountDownText.text = countdowntime.ToString();

        if (countdowntime <= 0)
        {
            countdowntime = 0;

            CancelInvoke("BeginCampaignCountDown");
            CountDownTimer.SetActive(false);

            TankControl.SetActive(true);

            CampaignTime();
            GameStarted = true;
        }
    }

    public void CampaignTime()
    {
        PlayTime = 0;

        // Counts elapsed campaign seconds upward, starting 0.1 s after the countdown ends.
        InvokeRepeating("StartCampaignTime", 0.1f, 1);
    }

    public void StartCampaignTime()
    {
        PlayTime++;
    }
    #endregion

    public void Abort()
    {
        Waiter.SetActive(false);
        Aborted = true;
        // Return loads the garage scene and disconnects from Photon.
        GameManager.Instance.Return();
    }
}
