using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

// Ads, the no-ads purchase, the leaderboard and sound; and the branches they rest on.
public class ServiceTests
{
    /// <summary>
    /// Counts occurrences by splitting the output. For example, "a x a" split on "a" gives three
    /// parts, so the count is 2.
    /// </summary>
    static int Count(string text)
    {
        return Session.Output.ToString().Split(text).Length - 1;
    }

    [Fact]
    public void TheFifthDeathShowsAnAdAndStartsTheCountAgain()
    {
        Session.Launch(2);
        for (int death = 1; death <= 5; death++)
        {
            Assert.Equal(0, Count("ad shown"));
            // Each run dies from an untimed tap after the transition and is back home within 5 s.
            Session.Do("play");
            Session.Do("wait 2.5");
            Session.Do("tap");
            Assert.Contains("home=on", Session.Do("wait 5"));
        }
        // Only the fifth death shows an ad, and the death counter then returns to 0.
        Assert.Equal(1, Count("ad shown"));
        Assert.Equal(0, AdvManager.deathIndex);
    }

    [Fact]
    public void TheStoreAnswersUnpaidAndTheNoAdsButtonStaysForAnotherTry()
    {
        Session.Launch(1);
        // The store's decline arrives on the next frame, not during the click.
        Session.Do("noads");
        Assert.Equal(0, Count("PaymentDeclined"));
        Session.Do("wait 0.1");
        Assert.Equal(1, Count("PaymentDeclined"));
        Assert.True(OnlineFunctions.Instance.noAdsButton.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("NoAdsPurchased"));

        // A second click starts a new purchase, so the button still works after the decline.
        Session.Do("noads");
        Assert.Equal(2, Count("Purchasing product"));
        Assert.Equal(0, Count("can`t purchase"));
    }

    [Theory]
    [InlineData("purchase", true)]
    [InlineData("duplicate", true)]
    [InlineData("unknown product", false)]
    public void OnlyACompletedPurchaseStopsTheAds(string answer, bool granted)
    {
        Session.Launch(1);
        OnlineFunctions.Instance.purchaseScreen.SetActive(true);
        // A product id other than IAPManager.noAds stands for a purchase that the game does not
        // know.
        Product product = new Product(new ProductDefinition(answer == "unknown product" ? "other" : IAPManager.noAds, ProductType.NonConsumable));
        // A DuplicateTransaction failure is treated as already owned, so it grants like a
        // completed purchase.
        if (answer == "duplicate") IAPManager.reference.OnPurchaseFailed(product, PurchaseFailureReason.DuplicateTransaction);
        else IAPManager.reference.ProcessPurchase(new PurchaseEventArgs(product));

        Assert.Equal(granted ? 1 : 0, PlayerPrefs.GetInt("NoAdsPurchased"));
        Assert.Equal(granted, !OnlineFunctions.Instance.noAdsButton.activeSelf);
        Assert.Equal(granted, OnlineFunctions.Instance.purchaseScreen.activeSelf);
        // With the counter at 4, the next game over is the fifth death, which shows an ad unless
        // no-ads was granted.
        AdvManager.deathIndex = 4;
        GameManager.Instance.GameOver();
        Assert.Equal(granted ? 0 : 1, Count("ad shown"));

        // The purchase is kept across a relaunch through PlayerPrefs.
        Session.Launch(1, keepPrefs: true);
        Assert.Equal(granted, !OnlineFunctions.Instance.noAdsButton.activeSelf);
    }

    [Fact]
    public void TheLeaderboardSignsInShowsAndTakesScoresAndSignsOut()
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("HighScore", 5);
        Session.Launch(1, keepPrefs: true);
        Assert.False(Social.localUser.authenticated);
        // Sign-in completes only after the first second of the launch.
        Session.Do("wait 1.1");
        Assert.True(Social.localUser.authenticated);

        Session.Do("board");
        // The leaderboard is opened with the kept best score of 5.
        Assert.Equal(1, Count("leaderboard YOUR_LEADERBOARD_ID: 5"));
        Session.Do("post");
        Assert.Contains("Reported score successfully", Session.Output.ToString());

        Session.Do("signout");
        Assert.False(Social.localUser.authenticated);
        // When signed out, the button only signs in again and does not open the board, so the
        // count stays at 1.
        Session.Do("board");
        Assert.True(Social.localUser.authenticated);
        Assert.Equal(1, Count("leaderboard YOUR_LEADERBOARD_ID"));
    }

    [Fact]
    public void WithoutInternetTheLeaderboardButtonOnlySaysSo()
    {
        Session.Launch(1);
        Session.Do("wait 1.1");
        Session.Do("signout");
        // With no connection, the button shows a message and neither signs in nor opens a board.
        Application.internetReachability = NetworkReachability.NotReachable;

        Session.Do("board");
        Assert.Contains("No Internet Connection Available", Session.Output.ToString());
        Assert.False(Social.localUser.authenticated);
        Assert.Equal(0, Count("leaderboard "));
    }

    [Fact]
    public void TheSoundToggleMutesEverySourceAndTheNextLaunchStartsAsLeft()
    {
        Session.Launch(1);
        Session.Do("wait 1.1");
        // Background ambience starts once, 1.1 s after launch.
        Assert.Equal(1, Count("sound: backGroundAmbience"));

        Session.Do("sound");
        SoundController sound = SoundController.Instance;
        Assert.All(new[] { sound.bgAudio, sound.playerAudio, sound.UI_Audio, sound.collectibleAudio }, source => Assert.True(source.mute));
        Assert.Same(UIManager.Instance.soundOff, Program.soundToggle.GetComponent<UnityEngine.UI.Image>().sprite);
        // The button press is still logged once after muting.
        Session.Do("play");
        Assert.Equal(1, Count("sound: buttonPress"));

        // After a relaunch the sound stays off, so no sound line appears until the toggle is
        // pressed again and "post" gives one button press.
        Session.Launch(1, keepPrefs: true);
        Session.Do("wait 1.1");
        Assert.Equal(0, Count("sound: "));
        Session.Do("sound");
        Session.Do("post");
        Assert.Equal(1, Count("sound: buttonPress"));
        Assert.Equal(1, PlayerPrefs.GetInt("SoundStatus"));
    }
}
