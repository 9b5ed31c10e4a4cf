/*
 * Keeps one game-state object that loads the gameplay scene additively and holds the gameStart
 * flag that PlayerController checks before doing anything each frame. Awake keeps the first
 * instance and destroys later copies. Transit is a coroutine, so callers must start it with
 * StartCoroutine for its one-second wait to run.
 */
using System.Collections; // Designed as a persistent Object
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement; // Persists Throughout The Entire Game!

public class GameStat : MonoBehaviour
{
    private static GameStat instance;

    [HideInInspector]
    public bool gameStart = false; // Detects if the game has triggered start when the overlay text is hidden
    public Animator transitionAnimator;
    public bool gameReloaded;

    [HideInInspector]
    public List<GameObject> effectPool = new List<GameObject>();

    public static GameStat Instance
    {
        get { return instance; }
    }

    private void Awake()
    {
        Application.targetFrameRate = 60;
        // The overlay is hidden before the singleton check, so a duplicate also hides its own
        // overlay before it is destroyed.
        transitionAnimator.gameObject.SetActive(false);

        // Singleton Implementation
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;
        gameReloaded = false;
        LoadScene("Poka");
    }

    public void LoadScene(string sceneName)
    {
        // An already loaded copy is queued for async unloading before the additive load below adds
        // a fresh one.
        if (SceneManager.GetSceneByName(sceneName).isLoaded)
            SceneManager.UnloadSceneAsync(sceneName);

        SceneManager.LoadScene(sceneName, LoadSceneMode.Additive);
    }

    public IEnumerator Transit(bool gameState)
    {
        transitionAnimator.gameObject.SetActive(true);
        Instance.gameStart = gameState;
        transitionAnimator.SetBool("Transit", true);
        // The reload waits one second after the animator's Transit flag is raised, and the flag is
        // lowered only after the load has been requested.
        yield return new WaitForSeconds(1f);
        gameReloaded = true;
        Instance.LoadScene("Poka");
        transitionAnimator.SetBool("Transit", false);
    }
}
