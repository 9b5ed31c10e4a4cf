/*
 * Holds string constants for Unity tags, which LevelGenerator also uses as Resources prefab names
 * and, with a suffix, as pool group names.
 */
using UnityEngine;

public class Tags : MonoBehaviour {

    /// <summary>
    /// Each value must match a project tag or prefab name exactly, since lookups compare the
    /// strings as written.
    /// </summary>
    public const string 
        gameController = "GameController",
        mainCamera = "MainCamera",

        poolLayer = "PoolLayer",
        gameLayer = "GameLayer",
        player = "Player",
        ground = "Ground",
        leftTile = "LeftTile",
        rightTile = "RightTile",
        friendlyMidTile = "FriendlyMidTile",
        evilMidTile = "EvilMidTile",
        midTile = "MidTile",
        blank = "Blank",
        platform = "Platform",
        platformHolder = "PlatformHolder",
        midPlatform = "MidPlatform",
        hook = "Hook",
        tempTarget = "TempTarget",
        killBox = "KillBox",
        cameraTarget = "CameraTarget",
        collectible = "Collectible",
        goodPlatform = "GoodPlatform",
        badPlatform = "BadPlatform",
        gameUI = "GameUI",
        transistor = "Transistor",
        midLayer = "MidLayer",
        farLayer = "FarLayer",
        lastLayer = "LastLayer",
        IAP_Manager = "IAPManager";
}
