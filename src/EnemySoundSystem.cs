using UnityEngine;

/// <summary>
/// The enemy's shot sound, silent while the game audio is muted.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class EnemySoundSystem : MonoBehaviour {
	public AudioClip ShootSound;

	public void PlayShootSound () {
		if (!GameAudio.Instance.Mute) {
			GetComponent<AudioSource> ().PlayOneShot (ShootSound);
		}
	}
}
