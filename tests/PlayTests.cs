using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Jobs 1 to 4 and 9: launch, play, swing and land, death, gears; and the rules they rest on.
public class PlayTests
{
    [Fact]
    public void LaunchShowsTheHomeMenuWithTheKeptBestScore()
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("HighScore", 7);
        Session.Launch(1, keepPrefs: true);

        Assert.True(SceneManager.GetSceneByName("Poka").isLoaded);
        Assert.StartsWith("status home=on best=\"Best Score : 7\" game=off score=0 alive=yes", Session.Do("wait 0"));
    }
}
