/*
 * Drives a sound toggle button. It restores the saved on/off choice from PlayerPrefs, applies it
 * to SoundController, swaps the button sprite, and saves the state again on every change.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundToggle : MonoBehaviour {

    private Image activeImage;
    private Sprite soundOn, soundOff;

    private int soundStatus;
    private bool isSoundActive = true;

    private void Awake()
    {
        // With no saved key, sound starts on.
        if (PlayerPrefs.HasKey("SoundStatus"))
            soundStatus = PlayerPrefs.GetInt("SoundStatus");
        else
            soundStatus = 1;

        isSoundActive = soundStatus == 1;

        // The sprites come from UIManager, whose Instance must already be set when this Awake
        // runs.
        soundOn = UIManager.Instance.soundOn;
        soundOff = UIManager.Instance.soundOff;

        activeImage = GetComponent<Image>();
    }

    private void Start()
    {
        // Applied in Start, after the Awake calls of the objects loaded with it, because it calls
        // into SoundController and its audio sources.
        SetSound();
    }

    public void ToggleSound()
    {
        // Flips the in-memory state; SetSound then writes 1 or 0 back to PlayerPrefs.
        isSoundActive = !isSoundActive;
        SetSound();
    }

    private void SetSound()
    {
        if (isSoundActive) 
        {
            SoundController.Instance.TurnAudioOn();
            activeImage.sprite = soundOn;
            PlayerPrefs.SetInt("SoundStatus", 1);
        }
        else
        {
            SoundController.Instance.TurnAudioOff();
            activeImage.sprite = soundOff;
            PlayerPrefs.SetInt("SoundStatus", 0);
        }
    }

    public void PlayButtonSound()
    {
        SoundController.Instance.ButtonClick();
    }
}
