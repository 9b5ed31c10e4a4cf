/*
 * Shows and hides the home menu panel, which starts hidden, and shows the best score that Awake
 * reads once from PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuScript : MonoBehaviour {

    public Text highScoreText;
    private int highScore;

    private void Awake()
    {
        if (!highScoreText) Debug.LogError("Please Attach the Required Text Field");

        // The score is read only here, so a score saved later appears only when this object wakes
        // again.
        highScore = PlayerPrefs.GetInt("HighScore", highScore);
        gameObject.SetActive(false);
    }

    public void ShowHomeMenu()
    {
        gameObject.SetActive(true);
        highScoreText.text = "Best Score : " + highScore;
    }

    public void HideHomeMenu()
    {
        gameObject.SetActive(false);
        Debug.Log("This Function");
    }
}
