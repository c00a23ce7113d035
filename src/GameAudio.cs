/*
 * Plays clips through the AudioSource that sits on the same object, and every frame copies volume
 * and mute from GameSettings onto that source. Start stores the static Instance and fetches the
 * source, so Update and PlayAudio both rely on Start having run first.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class GameAudio : MonoBehaviour
{

    public static GameAudio Instance;
    public bool DontDestroy = false;

    [Range(0, 1)]
    public float GameVolume;
    public bool Mute = false;

    private AudioSource Audiosource;

    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
        Instance = this;
        Audiosource = transform.GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        GameVolume = GameSettings.GameVolume;
        Mute = GameSettings.Sound;

        Audiosource.volume = GameVolume;
        Audiosource.mute = Mute;
    }

    public enum SoundPlayMode
    {
        PlayOneShot
        , PlayNormal
    }

    /// <summary>
    /// PlayNormal replaces the source's clip and restarts it. PlayOneShot plays the clip on top of
    /// whatever is already playing and leaves the assigned clip unchanged.
    /// </summary>
    public void PlayAudio(AudioClip Clip, SoundPlayMode Mode)
    {
        switch (Mode)
        {
            case SoundPlayMode.PlayNormal:
                Audiosource.clip = Clip;
                Audiosource.Play();
                break;
            case SoundPlayMode.PlayOneShot:
                Audiosource.PlayOneShot(Clip);
                break;
            default:
                break;
        }


    }
}
