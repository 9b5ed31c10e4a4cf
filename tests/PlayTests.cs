/*
 * Tests that launch the game through Session with a fixed seed, drive it with text commands and
 * single frames, and then check the status line, transforms, tags and pools. Each test first calls
 * Session.Launch, which resets shared state, so the tests do not depend on each other. Game
 * objects are found by tag or read from Program's fields, and platform rows come from
 * Program.PlatformTiles. Sounds and vibration are checked as lines written to Session.Output.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Launch, play, swing and land, death, gears; and the rules they rest on.
public class PlayTests
{
    /// <summary>
    /// Returns the named child of the object tagged GameLayer, such as "CurrentLayer" (the ledge
    /// being walked) or "Platforms" (the holders of the rows ahead).
    /// </summary>
    static Transform Layer(string name)
    {
        return GameObject.FindWithTag("GameLayer").transform.Find(name);
    }

    [Fact]
    public void LaunchShowsTheHomeMenuWithTheKeptBestScore()
    {
        // The HighScore is set after the wipe, and keepPrefs stops Launch from deleting it again,
        // so the menu must show the kept 7.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("HighScore", 7);
        Session.Launch(1, keepPrefs: true);

        Assert.True(SceneManager.GetSceneByName("Poka").isLoaded);
        // A zero wait only reads the status line, which here must show the home menu and no run.
        Assert.StartsWith("status home=on best=\"Best Score : 7\" game=off score=0 alive=yes", Session.Do("wait 0"));
    }

    [Fact]
    public void PlayStartsARunThroughTheTransition()
    {
        Session.Launch(2);
        Assert.Contains("home=on", Session.Do("play"));

        // The transition takes a little over a second: by 1.1 s the run is on, the player stands
        // at -0.30,0.38, and each of the three platforms ahead is reported as good or bad.
        string status = Session.Do("wait 1.1");
        Assert.Matches("home=off .* game=on score=0 alive=yes player=-0.30,0.38 .* p1=(good|bad),.* p2=(good|bad),.* p3=(good|bad),", status);
        // One second later the player has walked left past -0.5, the rope line is drawn, and the
        // object tagged TempTarget follows the player.
        Session.Do("wait 1");
        Vector3 player = Program.player.transform.position;
        Assert.True(player.x < -0.5f);
        Assert.True(GameObject.FindWithTag("Hook").GetComponent<LineRenderer>().enabled);
        Assert.Equal(player, GameObject.FindWithTag("TempTarget").transform.position);
    }

    [Fact]
    public void TimedTapsLandOnGoodPlatformsAndScoreTheirNumber()
    {
        Session.Launch(2);
        Session.Do("play");
        // With seed 2 the first platform must be good, which the rest of this test relies on.
        Session.Do("wait 2");
        List<Transform> landed = Program.PlatformTiles(0);
        Assert.Equal("GoodPlatform", landed[0].GetChild(0).tag);

        // Landing scores 1 and turns off the light: the third child of the FriendlyMidTile goes
        // inactive and one effect enters the pool.
        Session.TapToReach(0);
        string status = Session.Do("wait 5");
        Assert.Contains("score=1 alive=yes", status);
        Assert.False(landed.Single(tile => tile.tag == "FriendlyMidTile").GetChild(2).gameObject.activeSelf);
        Assert.Single(GameStat.Instance.effectPool);
        // The landed tiles become the end of the ledge, the hook moves over the last of them, and
        // three holders still have tiles, so another row has been filled.
        Transform ledge = Layer("CurrentLayer");
        Assert.Same(landed.Last(), ledge.GetChild(ledge.childCount - 1));
        Assert.Equal(Session.Hook.x, landed.Last().position.x, 3);
        Assert.InRange(Program.player.transform.position.x, -2.5f, -0.3f);
        Assert.Equal(3, Layer("Platforms").Cast<Transform>().Count(holder => holder.childCount > 0));

        // The rope reaches past platform 1 to platform 2: it scores 2, and both lights go out.
        Assert.Equal("GoodPlatform", Program.PlatformTiles(1)[0].GetChild(0).tag);
        // 1 + 2 = 3, and the effect pool grows from 1 to 3, one effect for each light that goes
        // out.
        Session.TapToReach(1);
        Assert.Contains("score=3 alive=yes", Session.Do("wait 5"));
        Assert.Equal(3, GameStat.Instance.effectPool.Count);
        string sounds = Session.Output.ToString();
        foreach (string clip in new[] { "footStep", "swing", "landingOnGoodPlatform", "collectible" }) Assert.Contains("sound: " + clip, sounds);
    }

    [Theory]
    [InlineData("bad platform", "landingOnBadPlatform")]
    [InlineData("cliff", "hitOnGround")]
    [InlineData("walk", "footStep")]
    public void DeathsEndTheRunKeepTheBestScoreAndGoHome(string death, string sound)
    {
        // With seed 1 the first platform is good. After that landing, index 0 is the next platform
        // ahead, which the "bad platform" case requires to be bad.
        Session.Launch(1);
        Session.Do("play");
        Session.Do("wait 2");
        Session.TapToReach(0);
        Session.Do("wait 5");
        if (death == "bad platform")
        {
            Assert.Equal("BadPlatform", Program.PlatformTiles(0)[0].GetChild(0).tag);
            Session.TapToReach(0);
        }
        else if (death == "cliff")
        {
            // A tap with no timing sends the rope short, so the player falls beside the platform.
            // In the "walk" case nothing is tapped and the player walks until death.
            Session.Do("tap");
        }
        // Runs frame by frame, with a cap of 900 frames so that a player who never dies cannot
        // hang the test.
        for (int frame = 0; frame < 900 && GameManager.Instance.isPlayerAlive; frame++) Engine.RunFrame();

        Assert.False(GameManager.Instance.isPlayerAlive);
        if (death == "walk") Assert.True(Program.player.transform.position.x <= GameManager.Instance.outOfBoundX - 11.5f);
        // The camera must have moved away from (0, 0, -10) by the time of death.
        Assert.NotEqual(new Vector3(0f, 0f, -10f), GameObject.FindWithTag("MainCamera").transform.position);
        Assert.Contains("sound: " + sound, Session.Output.ToString());
        Assert.Contains("vibrate", Session.Output.ToString());
        // The first landing scored 1, and that best score is kept after death.
        Assert.Equal(1, PlayerPrefs.GetInt("HighScore"));
        // The home menu is still hidden 2.5 s after death and shown 1 s later, and a new run
        // starts again at score 0.
        Assert.Contains("home=off", Session.Do("wait 2.5"));
        Assert.StartsWith("status home=on best=\"Best Score : 1\" game=off", Session.Do("wait 1"));
        Assert.Contains("game=on score=0 alive=yes", Session.Do("play") + Session.Do("wait 1.1"));
    }

    [Fact]
    public void GearsTurnLeftOrRight()
    {
        Session.Launch(1);
        // A second gear turning right is made next to the scene's gear, which is not given a
        // direction here.
        GearRotation right = new GameObject("Gear").AddComponent<GearRotation>();
        right.direction = GearRotation.Direction.Right;
        float left = Program.gear.transform.eulerAngles.z;

        Session.Do("wait 0.1");
        // In 0.1 s the scene gear gains 15 degrees and the right gear goes from 0 to -15, which
        // reads as 345.
        Assert.Equal(15f, Program.gear.transform.eulerAngles.z - left, 2);
        Assert.Equal(345f, right.transform.eulerAngles.z, 2);
    }

    [Fact]
    public void PlatformsAreBlanksThenLeftThenAnOddRowOfMidsWithTheLightInTheMiddleThenRight()
    {
        Session.Launch(4);
        Transform holders = Layer("Platforms");
        float x = Layer("CurrentLayer").Cast<Transform>().Last().position.x;
        foreach (Transform holder in holders)
        {
            List<Transform> tiles = holder.Cast<Transform>().ToList();
            // Turns each row into a string of the first letters of its tags, for example "BBLMFMR"
            // for two blanks, a left tile, a mid tile, the lit tile, a mid tile and a right tile.
            string kinds = string.Concat(tiles.Select(tile => tile.tag[0]));
            Assert.Matches("^B+LM*[FE]M*R$", kinds);
            // The lit tile sits exactly between the ends. In "BBLMFMR", L at 2 plus R at 6 is 8,
            // which is twice F at 4.
            Assert.Equal(kinds.IndexOf('L') + kinds.IndexOf('R'), 2 * kinds.IndexOfAny(new[] { 'F', 'E' }));
            string platform = kinds.Contains('F') ? "GoodPlatform" : "BadPlatform";
            Assert.All(tiles, tile => Assert.Equal(platform, tile.GetChild(0).tag));
            // Every tile, blanks included, stands 1 unit to the right of the one before, starting
            // after the last ledge tile and running on from row to row.
            Assert.All(tiles, tile => Assert.Equal(x += 1f, tile.position.x, 3));
        }
    }

    [Fact]
    public void RaycastsLandOnGoodOrBadPlatformsAndHitTheGroundBeside()
    {
        Session.Launch(4);
        RaycastController rays = Program.player.GetComponent<RaycastController>();
        Transform[] row = GameObject.FindWithTag("GameLayer").transform.Find("Platforms").GetChild(0).Cast<Transform>().ToArray();
        Transform mid = row.First(tile => tile.tag != "Blank" && tile.tag != "LeftTile");
        Transform blank = row.First();
        // Tiles are one unit tall, so the top surface is half a unit above the tile's centre.
        float top = mid.position.y + 0.5f;

        // From 0.6 above the top, the downward rays hit the platform child of a mid tile, hit
        // nothing over a blank, and hit nothing at the start of the ledge.
        Program.player.transform.position = new Vector3(mid.position.x, top + 0.6f);
        RaycastController.CollisionInfo landing = rays.StartVerticalCollisionDetection();
        Assert.True(landing.collisionDetected);
        Assert.Same(mid.GetChild(0).gameObject, landing.collidedGameObject);
        Program.player.transform.position = new Vector3(blank.position.x, top + 0.6f);
        Assert.False(rays.StartVerticalCollisionDetection().collisionDetected);
        Program.player.transform.position = new Vector3(-3f, 0.38f);
        Assert.False(rays.StartVerticalCollisionDetection().collisionDetected);

        // Sideways rays from 0.8 right of the hook hit the Ground low down at -1.5, and hit
        // nothing at the walking height of 0.38.
        Program.player.transform.position = new Vector3(Session.Hook.x + 0.8f, -1.5f);
        Assert.Equal("Ground", rays.StartHorizontalCollisionDetection().collidedGameObject.tag);
        Program.player.transform.position = new Vector3(Session.Hook.x + 0.8f, 0.38f);
        Assert.False(rays.StartHorizontalCollisionDetection().collisionDetected);
    }

    [Fact]
    public void TilesLeavingOnTheLeftGoBackToThePool()
    {
        Session.Launch(1);
        Transform ledge = Layer("CurrentLayer");
        Transform startTile = ledge.GetChild(0), first = ledge.GetChild(1), second = ledge.GetChild(2);
        Transform midTiles = GameObject.FindWithTag("PoolLayer").transform.Find("MidTiles");
        int pooled = midTiles.childCount;

        // Moving the whole game layer 3.5 units left pushes the first three ledge tiles out on the
        // left.
        GameObject.FindWithTag("GameLayer").transform.position = new Vector3(-3.5f, 0f);
        Session.Do("wait 0.1");
        // The start tile is destroyed, but the two mid tiles go back to the MidTiles pool, placed
        // at its origin, and the ledge still holds 15 tiles.
        Assert.True(startTile == null);
        Assert.Same(midTiles, first.parent);
        Assert.Same(midTiles, second.parent);
        Assert.Equal(Vector3.zero, second.localPosition);
        Assert.Equal(pooled + 2, midTiles.childCount);
        Assert.Equal(15, ledge.childCount);
    }
}
