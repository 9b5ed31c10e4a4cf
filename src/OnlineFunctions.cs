/*
 * Connects menu buttons to leaderboard and purchase actions through LeaderboardManager and
 * IAPManager, and keeps one instance. Awake hides the purchase screen, and hides the no-ads button
 * when IAPManager's static noAdsPurchased flag equals 1. Showing the leaderboard needs a network
 * connection and a signed-in local user. Without sign-in, the tap only starts the sign-in.
 */
using UnityEngine;

public class OnlineFunctions : MonoBehaviour {

    private static OnlineFunctions instance;

    private string leaderBoardID = "YOUR_LEADERBOARD_ID";

    private IAPManager IAP_Manager;

    public GameObject noAdsButton, purchaseScreen;

    public static OnlineFunctions Instance
    {
        get { return instance; }
    }

    private void Awake()
    {
        // The lookup runs before the singleton check, so a duplicate also does it before
        // destroying itself.
        IAP_Manager = GameObject.FindWithTag(Tags.IAP_Manager).GetComponent<IAPManager>();

        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;

        purchaseScreen.SetActive(false);

        Debug.Log(IAPManager.noAdsPurchased);

        if (IAPManager.noAdsPurchased == 1) noAdsButton.SetActive(false);
    }
    
    public void OnShowGooglePlayLeaderBoard()
    {
        // When the network is unreachable, nothing else happens on this tap.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Debug.Log("No Internet Connection Available"); return;
        }

        if (Social.localUser.authenticated)
        {
            LeaderboardManager.ShowLeaderBoard();
            Debug.Log(" Showing Leaderboard");
        }
        else
        {
            Debug.Log(" Running check to authenticate User");
            // This path does not show the leaderboard, so it takes another tap once the user is
            // authenticated.
            LeaderboardManager.instance.SignIn();
        }

    }

    public void OnPostScore()
    {
        // Reports GameManager's highScore value under the leaderboard id held in leaderBoardID.
        LeaderboardManager.ReportScore(GameManager.Instance.highScore, leaderBoardID);
    }

    public void BuyNoAds()
    {
        Debug.Log(IAPManager.noAdsPurchased);
        IAP_Manager.BuyRemoveAds();
    }

    public void OnSignOut()
    {
        LeaderboardManager.Instance.SignOut();
    }
}
