using UnityEngine;

/// <summary>
/// Holds references the game manager fills in at match end; PlayAgain and Menu are toggled by mode.
/// </summary>
public class GameOverScreen : MonoBehaviour {

    public UILabel KillsText;
    public UILabel CoinsEarnedText;
    public UILabel CashEarnedText;
    public UIButton PlayAgain, Menu;

	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
