/*
 * Signs the player in to Google Play Games and reports high scores to a leaderboard. Awake keeps
 * one instance. Start configures and activates the Play Games platform and schedules SignIn two
 * seconds later. A successful sign-in then asks IAPManager.reference to initialize purchasing.
 * ShowLeaderBoard and SubmitLeaderBoardScore do their work only when the local user is
 * authenticated, while ReportScore goes through the generic Social API.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class LeaderboardManager : MonoBehaviour
{
    public static bool loginSuccesful;
    public static LeaderboardManager instance = null;
    public static LeaderboardManager Instance
    {
        get { return instance; }
    }

    // Use this for initialization
    private void Start ()
    {
        Debug.Log("Enter Start.....");
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
            .Build();
        //Actually configure defaults for GooglePlayGames
        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.InitializeInstance(config);
        Debug.Log("After Initialize........");
        //Activate or AKA default plugin behaviour
        PlayGamesPlatform.Activate();
        // Invoke finds SignIn by its name, so the method must keep that exact name.
        Invoke("SignIn", 2f);
        Debug.Log("After Authenticate........");
    }

    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(this.gameObject);
            // Returning here stops the duplicate from replacing the existing instance.
            return;
        }
        instance = this;
    }

    public void SignIn()
    {
        Debug.Log("signInButton clicked!");
        if (!PlayGamesPlatform.Instance.localUser.authenticated)
        {
            // Sign in with Play Game Services, showing the consent dialog
            // by setting the second parameter to isSilent=false.
            Debug.Log("Trying To Authenticate User");
            PlayGamesPlatform.Instance.Authenticate(SignInCallback, false);
        }
        else
        {
            Debug.Log("Player Already Authenticateed");
        }
    }

    public static void SignInCallback(bool success)
    {
        if (success)
        {
            Debug.Log("Signed in!");
            // This requires IAPManager.reference to exist; InitializePurchasing returns at once if
            // the store is already set up.
            IAPManager.reference.InitializePurchasing();
        }
        else
        {
            Debug.Log("Sign-in failed...");
        }
    }

    public static void ShowLeaderBoard()
    {
        if (PlayGamesPlatform.Instance.localUser.authenticated)
        {
            // The stored high score is submitted before the leaderboard UI is opened.
            SubmitLeaderBoardScore();
            PlayGamesPlatform.Instance.ShowLeaderboardUI();
        }
        else
        {
            Debug.Log("Cannot show LeaderBoard, not logged in");
        }
    }

    public static void SubmitLeaderBoardScore()
    {
        if (PlayGamesPlatform.Instance.localUser.authenticated)
        {
            // The score comes from GameManager.Instance.highScore, and the callback only logs
            // whether it succeeded.
            PlayGamesPlatform.Instance.ReportScore(GameManager.Instance.highScore,
                      "YOUR_LEADERBOARD_ID", (bool success) =>
                      {
                          Debug.Log("(Lollygagger) Leaderboard update success: " + success);
                      });

        }
    }

    public static void ReportScore(long score, string leaderboardID)
    {
        // The callback runs once the report finishes and only logs the outcome and the score.
        Social.ReportScore(score, leaderboardID, success =>
        {
            if (success)
            {
                Debug.Log("Reported score successfully");
            }
            else
            {
                Debug.Log("Failed to report score");
            }
            Debug.Log(success ? "Reported score successfully" : "Failed to report score");
            Debug.Log("New Score:" + score);
        });
    }

    public void SignOut()
    {
        Debug.Log("SignOut......");
        PlayGamesPlatform.Instance.SignOut();
    }
}
