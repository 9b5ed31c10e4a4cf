/*
 * Keeps the run's score and the saved best. Awake publishes the instance, loads the best from the
 * HighScore preference (0 when absent) and gives this object's AudioSource to the SoundController,
 * which must already exist. UpdateScore counts points in one at a time. GameOver saves a new best,
 * counts the death for AdvManager and asks it for an ad, then a second later has GameStat run
 * Transit(false).
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    private static GameManager instance;

    [HideInInspector]
    public bool isPlayerAlive = true;
    public float outOfBoundX;
    [HideInInspector]
    public int highScore;
    public Text scoreText;
    private int score;

    public static GameManager Instance
    {
        get { return instance; }
    }

    private void Awake()
    {
        instance = this;
        highScore = PlayerPrefs.GetInt("HighScore", 0);
        SoundController.Instance.collectibleAudio = GetComponent<AudioSource>();
    }

    // Counts the landed platform's number up on the in-game menu
    public IEnumerator UpdateScore(int points)
    {
        // Three points add one every 0.1 s, showing 1, 2 and 3 over 0.3 s. Nothing in this class
        // resets the score.
        for (int i = 0; i < points; i++)
        {
            score++;
            scoreText.text = score.ToString();
            yield return new WaitForSeconds(0.1f);
        }
    }

    public void GameOver()
    {
        if (score > highScore)
        {
            highScore = score;
            PlayerPrefs.SetInt("HighScore", highScore);
        }
        AdvManager.deathIndex++;
        AdvManager.ShowAdv();
        StartCoroutine(GoHome());
    }

    private IEnumerator GoHome()
    {
        yield return new WaitForSeconds(1f);
        GameStat.Instance.StartCoroutine(GameStat.Instance.Transit(false));
    }
}
