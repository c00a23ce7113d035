using UnityEngine;

public class GameModes : MonoBehaviour {

    /// <summary>
    /// Static flags shared across scenes; exactly one is expected true during a match.
    /// </summary>
    public static bool Multiplayer = false;
    public static bool Campaign = false;
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
