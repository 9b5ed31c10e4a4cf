// The host's part: what Unity would do for the game. Unity is not rebuilt and its scenes are not
// written: this registers the prefabs, makes the boot objects, builds the "Poka" scene in code with
// the values a scene would hold, then runs the frames, fed by commands from standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Layers given to each tile's platform and ground children; BuildPoka turns them into the
    /// player's raycast masks.
    /// </summary>
    public const int PlatformLayer = 8, GroundLayer = 9;
    /// <summary>
    /// Prefab names. Each is registered under its own name with the same tag on its root, so
    /// PlatformTiles can drop Blank tiles by tag.
    /// </summary>
    static readonly string[] tiles = { "LeftTile", "MidTile", "FriendlyMidTile", "EvilMidTile", "RightTile", "Blank" };

    // Parts of the loaded "Poka" scene, as its builder last made them.
    public static PlayerController player;
    /// <summary>
    /// Set when BuildPoka runs. Click reads it for the sound button and for the click sound of
    /// every button.
    /// </summary>
    public static SoundToggle soundToggle;
    public static GearRotation gear;

    /// <summary>
    /// A number given as the first argument seeds Random, so the same seed and the same commands
    /// give the same run; with no argument the tick count is used. Input ends at the end of the
    /// stream or at a line that trims to quit.
    /// </summary>
    public static void Main(string[] args)
    {
        Boot(args.Length > 0 ? int.Parse(args[0]) : Environment.TickCount);
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Console.WriteLine(Command(line));
        }
    }

    /// <summary>
    /// Must run before any command. It resets the engine, then builds the objects that outlive the
    /// scene. SoundController is made here because the scene's GameManager and UIManager hand their
    /// audio sources to it, and BuildPoka reads its collectible clip.
    /// </summary>
    public static void Boot(int seed)
    {
        Engine.Reset();
        UnityEngine.Random.InitState(seed);
        // Prefabs go in before the scene is registered, since BuildPoka loads the two particle
        // effects from this table and would get null without them.
        foreach (string tile in tiles) Resources.Register(tile, Tile(tile));
        Resources.Register("GoodParticleEffect", new GameObject("GoodParticleEffect"));
        Resources.Register("EvilParticleEffect", new GameObject("EvilParticleEffect"));

        GameObject stat = new GameObject("GameStat");
        GameObject transition = Child(stat, "Transition");
        // The transition animator sits on a child of GameStat, wired as the scene would hold it.
        stat.AddComponent<GameStat>().transitionAnimator = transition.AddComponent<Animator>();

        GameObject sound = new GameObject("SoundController");
        sound.AddComponent<AudioSource>();
        SoundController soundController = sound.AddComponent<SoundController>();
        soundController.backGroundAmbience = Clip("backGroundAmbience");
        soundController.gameOverAmbience = Clip("gameOverAmbience");
        soundController.footStep = Clip("footStep");
        soundController.swing = Clip("swing");
        soundController.collectibleClip = Clip("collectible");
        soundController.landingOnGoodPlatform = Clip("landingOnGoodPlatform");
        soundController.landingOnBadPlatform = Clip("landingOnBadPlatform");
        soundController.hitOnGround = Clip("hitOnGround");
        soundController.buttonPress = Clip("buttonPress");
        soundController.blinkSound = Clip("blink");

        new GameObject("IAPManager") { tag = "IAPManager" }.AddComponent<IAPManager>();
        new GameObject("LeaderboardManager").AddComponent<LeaderboardManager>();
        // The scene is only registered here, so Status answers loading until its GameManager
        // exists.
        UnityEngine.SceneManagement.SceneManager.Register("Poka", BuildPoka);
    }

    // Runs one command and answers with the status line.
    public static string Command(string line)
    {
        // The line is split on single spaces with empty entries dropped, so extra spaces are
        // harmless. An empty line gives an empty command, which Click rejects.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string command = words.Length > 0 ? words[0] : "";
        if (command == "wait")
        {
            // The seconds are parsed with the invariant culture, so "0.5" means half a second
            // whatever the machine's locale.
            Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
        }
        else if (command == "tap")
        {
            // Space is pressed and exactly one frame runs, so the game sees a single press within
            // this command.
            Input.Press(KeyCode.Space);
            Engine.RunFrame();
        }
        else if (!Click(command))
        {
            return "unknown command: " + line;
        }
        return Status();
    }

    // A button: its click sound, then its handler, as the scene's buttons are wired.
    static bool Click(string button)
    {
        // Handlers are bound from the current instances at each click, so they follow the scene as
        // it was last built.
        Action handler;
        switch (button)
        {
            case "play": handler = UIManager.Instance.OnPlay; break;
            case "sound": handler = soundToggle.ToggleSound; break;
            case "board": handler = OnlineFunctions.Instance.OnShowGooglePlayLeaderBoard; break;
            case "post": handler = OnlineFunctions.Instance.OnPostScore; break;
            case "noads": handler = OnlineFunctions.Instance.BuyNoAds; break;
            case "signout": handler = OnlineFunctions.Instance.OnSignOut; break;
            default: return false;
        }
        soundToggle.PlayButtonSound();
        handler();
        return true;
    }

    /// <summary>
    /// Reads everything from the live scene. Home and game are the two menus' active flags, best
    /// and score are their texts as shown, alive is the GameManager flag, player and hook are their
    /// x,y positions, and p1 to p3 are the three platform holders. Before the scene's GameManager
    /// exists it answers only loading.
    /// </summary>
    public static string Status()
    {
        if (!GameManager.Instance) return "status loading";
        UIManager ui = UIManager.Instance;
        return string.Format(CultureInfo.InvariantCulture,
            "status home={0} best=\"{1}\" game={2} score={3} alive={4} player={5} hook={6} p1={7} p2={8} p3={9}",
            ui.homeMenu.activeSelf ? "on" : "off", ui.homeMenu.GetComponent<MenuScript>().highScoreText.text,
            ui.inGameMenu.activeSelf ? "on" : "off", GameManager.Instance.scoreText.text,
            GameManager.Instance.isPlayerAlive ? "yes" : "no", Point(player.transform.position),
            Point(GameObject.FindWithTag("Hook").transform.position), Platform(0), Platform(1), Platform(2));
    }

    // The non-blank tiles of a platform holder, "1", "2" or "3" by index.
    public static List<Transform> PlatformTiles(int index)
    {
        // Holders are found by position under Platforms, so index 0 is the holder named "1".
        Transform holder = GameObject.FindWithTag("GameLayer").transform.Find("Platforms").GetChild(index);
        // Enumerating a Transform gives its direct children in order. Blank tiles are the gaps, so
        // they are left out.
        return holder.Cast<Transform>().Where(tile => tile.tag != "Blank").ToList();
    }

    /// <summary>
    /// Reports a platform as kind,firstX..lastX,y. For kept tiles at x 2, 3 and 4 with y -1 and a
    /// good first tile, this gives "good,2.00..4.00,-1.00". The kind comes from the first tile's
    /// platform child only, and any tag other than GoodPlatform reads as bad. A holder with no kept
    /// tiles gives none.
    /// </summary>
    static string Platform(int index)
    {
        List<Transform> platform = PlatformTiles(index);
        if (platform.Count == 0) return "none";
        return string.Format(CultureInfo.InvariantCulture, "{0},{1:F2}..{2:F2},{3:F2}",
            platform[0].GetChild(0).tag == "GoodPlatform" ? "good" : "bad",
            platform[0].position.x, platform[platform.Count - 1].position.x, platform[0].position.y);
    }

    static string Point(Vector3 point)
    {
        // Two decimals with a dot in any locale: (-1.5, 0.25) gives "-1.50,0.25".
        return string.Format(CultureInfo.InvariantCulture, "{0:F2},{1:F2}", point.x, point.y);
    }

    // Tile size 1 by 1: child 0 the platform (its top half a collider, but on Blank), child 1 the
    // ground (a tall collider below the platform), child 2 the light on the two light tiles.
    static GameObject Tile(string name)
    {
        GameObject tile = new GameObject(name) { tag = name };
        GameObject platform = Child(tile, "Platform");
        platform.layer = PlatformLayer;
        platform.AddComponent<SpriteRenderer>();
        // The box is 0.5 high with its centre 0.25 above the tile's centre. For a tile at y 0 it
        // therefore spans y 0 to 0.5, so nothing can land on a Blank tile.
        if (name != "Blank") Box(platform, 0.25f, 0.5f);
        GameObject ground = Child(tile, "Ground");
        ground.tag = "Ground";
        ground.layer = GroundLayer;
        ground.AddComponent<SpriteRenderer>();
        // The ground box is centred 10 below the tile and is 20 high. For a tile at y 0 it spans y
        // -20 to 0, so its top meets the bottom of the platform box.
        Box(ground, -10f, 20f);
        // Only these two mid tiles get the Light child, one unit above the tile's centre.
        if (name == "FriendlyMidTile" || name == "EvilMidTile") Child(tile, "Light").transform.localPosition = new Vector3(0f, 1f);
        return tile;
    }

    static void Box(GameObject gameObject, float offsetY, float height)
    {
        BoxCollider2D box = gameObject.AddComponent<BoxCollider2D>();
        box.offset = new Vector2(0f, offsetY);
        box.size = new Vector2(1f, height);
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child;
    }

    static AudioClip Clip(string name)
    {
        // Each clip is half a second long, so a source playing one reports isPlaying for 0.5 s of
        // engine time.
        return new AudioClip { name = name, length = 0.5f };
    }

    // The "Poka" scene: the hook stands at the origin, on the right end of the ledge, whose top is at 0.
    static void BuildPoka()
    {
        // The camera stands 10 units back on z; CameraShake moves it only in x and y.
        new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<CameraShake>().transform.position = new Vector3(0f, 0f, -10f);

        GameObject inGameMenu = new GameObject("InGameMenu");
        Text score = Child(inGameMenu, "Score").AddComponent<Text>();
        score.text = "0";
        GameObject homeMenu = new GameObject("HomeMenu");
        homeMenu.AddComponent<MenuScript>().highScoreText = Child(homeMenu, "BestScore").AddComponent<Text>();

        GameObject game = new GameObject("GameManager");
        // GameManager's Awake hands this source to the SoundController as its collectible audio,
        // with the collectible clip already set.
        game.AddComponent<AudioSource>().clip = SoundController.Instance.collectibleClip;
        GameManager gameManager = game.AddComponent<GameManager>();
        // -18 lies left of the start tile, whose 1-wide sprite at x -17 spans -17.5 to -16.5.
        gameManager.outOfBoundX = -18f;
        gameManager.scoreText = score;

        GameObject ui = new GameObject("UIManager");
        ui.AddComponent<AudioSource>();
        UIManager uiManager = ui.AddComponent<UIManager>();
        uiManager.soundOn = new Sprite { name = "SoundOn" };
        uiManager.soundOff = new Sprite { name = "SoundOff" };
        // UIManager's Awake reads the MenuScript from homeMenu, so this field must be set by the
        // time that Awake runs.
        uiManager.homeMenu = homeMenu;
        uiManager.inGameMenu = inGameMenu;

        GameObject toggle = new GameObject("SoundToggle");
        toggle.AddComponent<Image>();
        soundToggle = toggle.AddComponent<SoundToggle>();

        GameObject online = new GameObject("OnlineFunctions");
        OnlineFunctions onlineFunctions = online.AddComponent<OnlineFunctions>();
        onlineFunctions.noAdsButton = Child(online, "NoAdsButton");
        onlineFunctions.purchaseScreen = Child(online, "PurchaseScreen");

        GameObject gameLayer = new GameObject("GameLayer") { tag = "GameLayer" };
        GameObject currentLayer = Child(gameLayer, "CurrentLayer");
        Child(gameLayer, "NextLayer");
        GameObject platforms = Child(gameLayer, "Platforms");
        // Holders are named 1 to 3, and PlatformTiles reaches them by index 0 to 2.
        foreach (string holder in new[] { "1", "2", "3" }) Child(platforms, holder);
        GameObject pool = new GameObject("PoolLayer") { tag = "PoolLayer" };
        // One pool holder per tile prefab, in the same order as the tiles array.
        foreach (string holder in new[] { "LeftTiles", "MidTiles", "FriendlyMidTiles", "EvilMidTiles", "RightTiles", "BlankTiles" }) Child(pool, holder);
        GameObject startTile = Child(currentLayer, "StartTile");
        startTile.tag = "Platform";
        startTile.AddComponent<SpriteRenderer>().size = new Vector2(1f, 1f);
        // A 1 by 1 size centred at y -0.5 puts the tile's top at y 0, level with the hook.
        startTile.transform.position = new Vector3(-17f, -0.5f);

        GameObject hook = new GameObject("Hook") { tag = "Hook" };
        hook.AddComponent<Animator>();
        hook.AddComponent<LineRenderer>();
        hook.AddComponent<Rigidbody2D>();
        hook.AddComponent<PathPredictor>();

        GameObject playerObject = new GameObject("Player") { tag = "Player" };
        Child(playerObject, "Body").AddComponent<Animator>();
        GameObject ropeTarget = Child(playerObject, "RopeTarget");
        playerObject.AddComponent<AudioSource>();
        playerObject.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.7f);
        RaycastController raycasts = playerObject.AddComponent<RaycastController>();
        // Masks are bit sets. 1 << 8 is 256, which matches only the platform layer, and 1 << 9 is
        // 512, which matches only the ground layer.
        raycasts.platformLayer = 1 << PlatformLayer;
        raycasts.groundLayer = 1 << GroundLayer;
        playerObject.AddComponent<LineRenderer>();
        playerObject.AddComponent<Rigidbody2D>();
        player = playerObject.AddComponent<PlayerController>();
        player.playerRopeTarget = ropeTarget;
        player.playerMoveSpeed = 3f;

        new GameObject("TempTarget") { tag = "TempTarget" }.AddComponent<FollowPlayer>();

        LevelGenerator level = new GameObject("GameController") { tag = "GameController" }.AddComponent<LevelGenerator>();
        level.startTile = startTile;
        // Loaded from the prefabs Boot registered. These prefabs belong to no scene, so raycasts
        // and lookups skip them.
        level.goodParticleEffect = (GameObject)Resources.Load("GoodParticleEffect", typeof(GameObject));
        level.evilParticleEffect = (GameObject)Resources.Load("EvilParticleEffect", typeof(GameObject));
        level.midPlatformSprite = new Sprite { name = "MidPlatform" };
        level.midGroundSprite = new Sprite { name = "MidGround" };
        level.rightPlatformSprite = new Sprite { name = "RightPlatform" };
        level.rightGroundSprite = new Sprite { name = "RightGround" };

        gear = new GameObject("Gear").AddComponent<GearRotation>();
        gear.direction = GearRotation.Direction.Left;
    }
}
