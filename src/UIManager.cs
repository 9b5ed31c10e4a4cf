/*
 * Drives the home menu. Awake publishes the instance, caches homeMenu's MenuScript (so homeMenu
 * must already be set) and gives this object's AudioSource to SoundController as its UI audio.
 * ShowHomeMenu waits the given seconds before showing the menu. OnPlay runs GameStat's
 * Transit(true) as a coroutine on GameStat, not on this object.
 */
using System.Collections;
using UnityEngine;

public class UIManager : MonoBehaviour
{
    private static UIManager instance;

    public Sprite soundOn, soundOff;
    public GameObject homeMenu, inGameMenu;
    private MenuScript menuScript;

    public static UIManager Instance
    {
        get { return instance; }
    }

    private void Awake()
    {
        instance = this;
        menuScript = homeMenu.GetComponent<MenuScript>();
        SoundController.Instance.UI_Audio = GetComponent<AudioSource>();
    }

    public IEnumerator ShowHomeMenu(float delay)
    {
        yield return new WaitForSeconds(delay);
        menuScript.ShowHomeMenu();
    }

    public void HideHomeMenu()
    {
        menuScript.HideHomeMenu();
    }

    // The Play button
    public void OnPlay()
    {
        GameStat.Instance.StartCoroutine(GameStat.Instance.Transit(true));
    }
}
