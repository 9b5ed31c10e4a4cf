/*
 * Holds one audio controller for the game and wraps clip playback in small methods. Awake keeps
 * the first instance, destroys later copies, and starts the background ambience on this object's
 * AudioSource after two seconds. The other sources are public fields set by other scripts. The
 * player source is one AudioSource shared by the footstep, swing, landing and death clips, so each
 * of those calls replaces whatever it was playing.
 */
using UnityEngine;

public class SoundController : MonoBehaviour
{
    private static SoundController instance;

    [HideInInspector]
    public AudioSource playerAudio, UI_Audio, eyesAudio, collectibleAudio, bgAudio;
    public AudioClip backGroundAmbience, gameOverAmbience;
    public AudioClip footStep, swing, collectibleClip, landingOnGoodPlatform, landingOnBadPlatform, hitOnGround, buttonPress, blinkSound;


    public static SoundController Instance
    {
        get { return instance; }
    }

    private void Awake()
    {
        if (instance != null && instance != this)
        {
            Debug.Log("Sound Controller is already available");
            Destroy(gameObject);
            return;
        }

        instance = this;

        bgAudio = GetComponent<AudioSource>();
        bgAudio.clip = backGroundAmbience;
        Instance.bgAudio.PlayDelayed(2f);
    }

    // Audio Wrapping Funtions

    public void PlayFootStepClip()
    {
        // Called on every walking frame: the clip is swapped only when another is loaded, and
        // playback starts only when the source is idle, so steps do not restart each frame.
        if (playerAudio.clip != footStep)
            playerAudio.clip = footStep;

        if (!playerAudio.isPlaying)
            playerAudio.PlayDelayed(0.1f);
    }

    public void PlaySwingClip()
    {
        // Play restarts from the beginning, cutting off a footstep or an earlier clip on the same
        // source.
        playerAudio.clip = swing;
        playerAudio.Play();
    }

    public void PlayCollectibleSound()
    {
        collectibleAudio.Play();
    }

    public void PlayLandOnGoodPlatform()
    {
        playerAudio.clip = landingOnGoodPlatform;
        playerAudio.Play();
    }

    public void PlayLandOnBadPlatform()
    {
        playerAudio.clip = landingOnBadPlatform;
        playerAudio.Play();
    }

    public void PlayDeath()
    {
        playerAudio.clip = hitOnGround;
        playerAudio.Play();
    }

    public void TurnAudioOn()
    {
        // Only mute flags change, so sources keep playing silently and are heard again at their
        // current position.
        bgAudio.mute = false;
        playerAudio.mute = false;
        UI_Audio.mute = false;
        collectibleAudio.mute = false;
    }

    public void TurnAudioOff()
    {
        bgAudio.mute = true;
        playerAudio.mute = true;
        UI_Audio.mute = true;
        collectibleAudio.mute = true;
    }

    public void ButtonClick()
    {
        UI_Audio.clip = buttonPress;
        UI_Audio.Play();
    }

    public void PlayBlink()
    {
    }

}
