/*
 * Starts a game for a test as a fresh process would: it clears the static state left by earlier
 * launches, captures console output, boots Program with a seed and runs one second. Tests then
 * drive the game through Do, read the hook's position, and use TapToReach to time a swing. All of
 * this state is global, which is why parallel runs are turned off.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A launch of the game through the example's host, as a new process would start it.
static class Session
{
    public static StringWriter Output;

    public static void Launch(int seed, bool keepPrefs = false)
    {
        if (!keepPrefs) PlayerPrefs.DeleteAll();
        AdvManager.deathIndex = 0;
        IAPManager.noAdsPurchased = 0;
        // Clears the store controller left by an earlier launch, so the store starts again from
        // nothing.
        typeof(IAPManager).GetField("m_StoreController", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Console.SetOut(Output = new StringWriter());
        Program.Boot(seed);
        Do("wait 1");
    }

    public static string Do(string command)
    {
        return Program.Command(command);
    }

    public static Vector3 Hook
    {
        get { return GameObject.FindWithTag("Hook").transform.position; }
    }

    // Walks until the rope reaches the middle of the platform, then taps.
    public static void TapToReach(int index)
    {
        List<Transform> tiles = Program.PlatformTiles(index);
        // The rope runs from the hook to 0.6 above the middle of the platform's top. The tap comes
        // where the rope, less the 0.38 rise, reaches across. For example, a rope of 5 gives a
        // walk of about 4.99.
        float middle = (tiles[0].position.x + tiles[tiles.Count - 1].position.x) / 2f, top = tiles[0].position.y + 0.5f;
        float rope = Mathf.Sqrt(Sq(middle - Hook.x) + Sq(Hook.y - top - 0.6f));
        float walk = Mathf.Sqrt(Sq(rope) - Sq(0.38f));
        // Stops after 1800 frames if the player never gets that far left.
        for (int frame = 0; frame < 1800 && Program.player.transform.position.x > Hook.x - walk; frame++) Engine.RunFrame();
        Do("tap");
    }

    static float Sq(float f)
    {
        return f * f;
    }
}
