using UnityEngine;
using System.Collections;

public class GameStatsText : MonoBehaviour {

    public static GameStatsText Instance;
    public UnityEngine.UI.Text StatsText;
    public string Stats;
    public float TimeToWait;
    public string TextT;

    void Awake()
    {
        Instance = this;
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (Input.GetKeyDown(KeyCode.KeypadEnter))
        {
            ShowText(TextT);
        }
	}

    void ShowText(string message)
    {
        StartCoroutine("Show", message); 
    }
    /// <summary>
    /// Appends the line, then after TimeToWait removes one whole line that is the message, with its
    /// newline.
    /// </summary>
    IEnumerator Show(string message)
    {
        Stats = message + "\n";

        StatsText.text += Stats;

        yield return new WaitForSeconds(TimeToWait);
        int line = ("\n" + StatsText.text).IndexOf("\n" + message + "\n");
        if (line >= 0) StatsText.text = StatsText.text.Remove(line, message.Length + 1);
        print("removed");
    }
}
