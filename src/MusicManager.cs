using UnityEngine;

/// <summary>
/// Plays the menu music on the music object's source until a match stops it.
/// </summary>
public class MusicManager : MonoBehaviour {
	public static MusicManager Instance;
	AudioSource Music;

	void Awake () {
		Instance = this;
		Music = GetComponent<AudioSource> ();
	}

	void Start () {
		Music.loop = true;
		Music.Play ();
	}

	public void StopGameMusic () {
		Music.Stop ();
	}
}
