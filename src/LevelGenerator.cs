/*
 * Builds an endless row of tile platforms from pooled prefabs. Start fills the pools, lays a
 * starting ground strip, then generates three platforms, each under its own child of the platform
 * holder. When the player lands, PlatformToNextLayer gathers the crossed platforms into the next
 * layer. MoveToCurrentPlatform slides them onto the end of the ground and hands them to the
 * current layer. The game layer then scrolls left while the remaining platforms close up and new
 * ones are generated. FixedUpdate returns tiles that pass the left boundary to their pool groups.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelGenerator : MonoBehaviour
{
    /// <summary>
    /// tempTile holds the tile most recently taken from a pool by SetupTile.
    /// </summary>
    GameObject poolLayer, gameLayer, currentGamelayer, nextGameLayer, platformLayer, tempTile;
    Renderer platformSprite;
    [HideInInspector]
    public bool shiftPlayerAllowed;
    Transform lastLayerTransform;
    float spawnHeight, startTilePosY;
    /// <summary>
    /// blankCounter and midCounter persist between GenerateTiles calls, so a platform is built one
    /// step per call. shiftedTileCounter is how many tiles the last NextToCurrentLayer moved.
    /// </summary>
    int blankCounter, midCounter, shiftedTileCounter;
    /// <summary>
    /// The type of the tile placed last; GenerateTiles picks the next tile from it.
    /// </summary>
    string lastTileType;
    public bool randomHieghtAllowed = true;
    /// <summary>
    /// gameStart is true only while Start builds the opening scene. During that time,
    /// isStartingPlatform decides whether SetupTile parents tiles under a platform holder or under
    /// the next layer.
    /// </summary>
    bool isStartingPlatform, gameStart = true;
    public GameObject friendlyLight, evilLight, startTile, evilParticleEffect, goodParticleEffect;
    [Range (0f, 2f)]
    public float platformShiftSpeed = 1f;
    /// <summary>
    /// These hold the light tile type and platform tag chosen by GetLightType for the platform
    /// being built. The single-space starting values match no tag, so the first choice is
    /// unrestricted.
    /// </summary>
    string lastLight = " ", lastLightTag = " ";
    [HideInInspector]
    public float tileWidth, tileHeight;
    /// <summary>
    /// Left edge tiles detached in MoveToCurrentPlatform, kept until TranferTheseObjects returns
    /// them to the pool.
    /// </summary>
    List<GameObject> gameObjectToTransfer = new List<GameObject>();
    public Sprite midPlatformSprite, midGroundSprite, rightPlatformSprite, rightGroundSprite;



    void Awake()
    {
        isStartingPlatform = false;
        platformSprite = GameObject.FindWithTag(Tags.platform).GetComponent<Renderer>();
        gameLayer = GameObject.FindWithTag(Tags.gameLayer);
        currentGamelayer = gameLayer.transform.Find("CurrentLayer").gameObject;
        nextGameLayer = gameLayer.transform.Find("NextLayer").gameObject;
        platformLayer = gameLayer.transform.Find("Platforms").gameObject;
        poolLayer = GameObject.FindWithTag(Tags.poolLayer);
        // Captured once, because SetupTile later reassigns startTile to each placed tile.
        startTilePosY = startTile.transform.position.y;
    }

    void Start()
    {
        if (platformSprite)
        {
            // Tile sizes come from the platform renderer's world bounds; without a renderer they
            // stay 0.
            tileWidth = platformSprite.bounds.size.x;
            tileHeight = platformSprite.bounds.size.y;
        }
        CreateTilePool();
        SetupStartScene();
        // Drawn before the first platforms so all three share one height.
        GetRandomHeight();
        // Set before generation so SetupTile parents these tiles under platform holders 0 to 2
        // instead of the next layer.
        isStartingPlatform = true;
        for (int i = 0; i < 3; i++)
        {
            CreateNewPlatform(i);
        }
        // From here on, SetupTile spawns tiles at y -10, and TransitNewPlatformToGameView raises
        // them.
        gameStart = false;
        isStartingPlatform = true;
        if (GameStat.Instance.gameStart)
        {
            UIManager.Instance.HideHomeMenu();
            UIManager.Instance.inGameMenu.SetActive(true);
        }
        else if (!GameStat.Instance.gameStart)
        {
            if (!GameStat.Instance.gameReloaded)
            {
                StartCoroutine(UIManager.Instance.ShowHomeMenu(0.35f));
            }
            else
            {
                StartCoroutine(UIManager.Instance.ShowHomeMenu(1f));
            }
            UIManager.Instance.inGameMenu.SetActive(false);
        }
    }

    void FixedUpdate()
    {
        foreach (Transform child in currentGamelayer.transform)
        {
            // Only tiles already left of GameManager's boundary are recycled.
            if (child.transform.position.x < GameManager.Instance.outOfBoundX)
            {
                switch (child.tag)
                {
                    case Tags.leftTile:
                        MoveToTilePoolHelper(child, Tags.leftTile + "s");
                        break;
                    case Tags.rightTile:
                        MoveToTilePoolHelper(child, Tags.rightTile + "s");
                        // Right edges get their edge sprites back, because MoveToCurrentPlatform
                        // may have swapped them for middle sprites.
                        child.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = rightPlatformSprite;
                        child.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = rightGroundSprite;
                        break;
                    case Tags.midTile:
                        MoveToTilePoolHelper(child, Tags.midTile + "s");
                        break;
                    case Tags.friendlyMidTile:
                        MoveToTilePoolHelper(child, Tags.friendlyMidTile + "s");
                        // The light child is re-enabled because PlatformToNextLayer switched it
                        // off; the same happens for evil tiles below.
                        child.transform.GetChild(2).gameObject.SetActive(true);
                        break;
                    case Tags.evilMidTile:
                        MoveToTilePoolHelper(child, Tags.evilMidTile + "s");
                        child.transform.GetChild(2).gameObject.SetActive(true);
                        break;
                    case Tags.blank:
                        MoveToTilePoolHelper(child, Tags.blank + "Tiles");
                        break;
                    default:
                        // Anything without a tile tag is destroyed rather than pooled.
                        Destroy(child.gameObject);
                        break;
                }
            }
        }
    }

    void MoveToTilePoolHelper(Transform child, string nameOfTile)
    {
        // Pool group names are the tag plus "s"; blanks use "BlankTiles". A local position of zero
        // stacks the tile at the group's origin.
        child.transform.SetParent(poolLayer.transform.Find(nameOfTile).transform);
        child.transform.localPosition = Vector2.zero;
    }

    void CreateTilePool()
    {
        // There are 21 passes. Edge and light tiles are made only in the first 15, giving 15 of
        // each, while the mid and blank groups get 2 per pass, or 42 each.
        for (int i = 0; i <= 20; i++)
        {
            if (i < 15)
            {
                CreateTilePoolHelper(Tags.leftTile, Tags.leftTile + "s");
                CreateTilePoolHelper(Tags.friendlyMidTile, Tags.friendlyMidTile + "s");
                CreateTilePoolHelper(Tags.evilMidTile, Tags.evilMidTile + "s");
                CreateTilePoolHelper(Tags.rightTile, Tags.rightTile + "s");
            }

            CreateTilePoolHelper(Tags.midTile, Tags.midTile + "s");
            CreateTilePoolHelper(Tags.midTile, Tags.midTile + "s");
            CreateTilePoolHelper(Tags.blank, Tags.blank + "Tiles");
            CreateTilePoolHelper(Tags.blank, Tags.blank + "Tiles");
        }
        // Moving the pool layer to x -50 keeps the pooled tiles out of the play area.
        poolLayer.transform.position = new Vector2(-50f, 0f);
    }

    void CreateTilePoolHelper(string nameOfTileToInstantiate, string newParentOfTile)
    {
        // The prefab is loaded from Resources by the tag name, so each tag string must match a
        // prefab name.
        GameObject tile = Instantiate(Resources.Load(nameOfTileToInstantiate, typeof(GameObject))) as GameObject;
        tile.transform.SetParent(poolLayer.transform.Find(newParentOfTile).transform);
        tile.transform.localPosition = Vector3.zero;
    }

    void SetupStartScene()
    {
        // Sixteen middle tiles plus a right edge form the ground. While isStartingPlatform is
        // false they go to the next layer, and NextToCurrentLayer then makes them the current
        // ground.
        for (int indexInPlatform = 0; indexInPlatform < 16; indexInPlatform++)
        {
            SetupTile(Tags.midTile, 0, Tags.platform);
        }
        SetupTile(Tags.rightTile, 0, Tags.platform);
        NextToCurrentLayer();
    }

    void SetupTile(string tileType, int index, string tagOfPlatform)
    {
        switch (tileType)
        {
            case Tags.leftTile:
                tempTile = GetTempTile(Tags.leftTile + "s");
                break;
            case Tags.midTile:
                tempTile = GetTempTile(Tags.midTile + "s");
                break;
            case Tags.friendlyMidTile:
                tempTile = GetTempTile(Tags.friendlyMidTile + "s");
                break;
            case Tags.evilMidTile:
                tempTile = GetTempTile(Tags.evilMidTile + "s");
                break;
            case Tags.rightTile:
                tempTile = GetTempTile(Tags.rightTile + "s");
                break;
            case Tags.blank:
                tempTile = GetTempTile(Tags.blank + "Tiles");
                break;
            default:
                break;
        }

        if (gameStart)
        {
            if (isStartingPlatform)
            {
                tempTile.transform.SetParent(platformLayer.transform.GetChild(index).transform);
            }
            else { tempTile.transform.SetParent(nextGameLayer.transform); }
            // Each tile sits one tileWidth right of the previous one. For example, startTilePosY
            // 0, spawnHeight -3 and tileHeight 0.5 give y = -1.5.
            tempTile.transform.position = new Vector2(startTile.transform.position.x + tileWidth, startTilePosY + spawnHeight * tileHeight);
        }
        else
        {
            // Placed below the view; TransitNewPlatformToGameView lifts it to the spawn height.
            tempTile.transform.position = new Vector2(startTile.transform.position.x + tileWidth , -10f);
            tempTile.transform.SetParent(platformLayer.transform.GetChild(index).transform);
        }
        // The tile's first child receives the platform tag passed in.
        tempTile.transform.GetChild(0).tag = tagOfPlatform;
        // Advancing startTile makes the next tile chain to the right of this one.
        startTile = tempTile;
        lastTileType = tileType;
    }

    GameObject GetTempTile(string location)
    {
        // Always takes the first pooled tile. SetupTile reparents it, so the next call gets the
        // following one; the group must hold at least one tile.
        return poolLayer.transform.Find(location).GetChild(0).gameObject;
    }

    void CreateNewPlatform(int index)
    {
        GetLightType(index);
        // The integer range excludes the upper bound: mpCount is drawn from 1 to 4 and blnkCount
        // from 1 to 11.
        int mpCount = Random.Range(1, 5);
        int blnkCount = Random.Range(1, 12);
        if ((mpCount % 2) == 0)
        {
            // Even counts are bumped, so mpCount ends as 1, 3 or 5 and the platform has a true
            // centre tile.
            mpCount = mpCount + 1;
        }
        // midPoint is the countdown value at the centre: 1 gives 1, 3 gives 2, and 5 gives 3.
        int midPoint = mpCount / 2 + 1;

        // The loop makes mpCount + blnkCount + 1 calls. That matches the calls GenerateTiles needs
        // for the blanks, the left edge with its first middle tile, the other middle tiles, and
        // the right edge.
        for (int loop = mpCount + blnkCount; loop >= 0; loop--)
        {
            GenerateTiles(mpCount, blnkCount, midPoint, index);
        }
        // Started for every platform, including the opening ones that already sit at their height.
        StartCoroutine(TransitNewPlatformToGameView(index));
    }

    /// <summary>
    /// Each call advances a state machine driven by lastTileType and the counters. After a right
    /// edge, blnkCount blanks are placed, then a left edge, then the middle tiles, then a right
    /// edge. For example, with 2 blanks and mpCount 3, the sequence is blank, blank, left, mid,
    /// light, mid, right.
    /// </summary>
    void GenerateTiles(int _midCounter, int _blankCounter, int _midPoint, int index)
    {
        if (blankCounter > 0)
        {
            SetupTile(Tags.blank, index, lastLightTag);
            blankCounter--;
            return;
        }
        if (midCounter > 0)
        {
            // The counter counts down, so the light tile lands in the centre: with 5 middle tiles
            // it is placed when the counter reads 3.
            if (midCounter == _midPoint)
            {
                SetupTile(lastLight, index, lastLightTag);
                midCounter--;
                return;
            }
            else
            {
                SetupTile(Tags.midTile, index, lastLightTag);
                midCounter--;
                return;
            }
        }
        // After the left edge is placed, lastTileType is leftTile, so the branch below also runs
        // in this same call and places the first middle tile.
        if (lastTileType == Tags.blank) { SetupTile(Tags.leftTile, index, lastLightTag); }
        if (lastTileType == Tags.leftTile)
        {
            midCounter = _midCounter;
            // With a single middle tile, that tile is the light tile itself.
            if (midCounter == 1)
            {
                SetupTile(lastLight, index, lastLightTag);
            }
            else { SetupTile(Tags.midTile, index, lastLightTag); }
            midCounter--;
        }
        else if (lastTileType == Tags.rightTile)
        {
            // This call places one blank, so the counter holds the rest.
            blankCounter = _blankCounter - 1;
            SetupTile(Tags.blank, index, lastLightTag);
        }
        else if (lastTileType == Tags.midTile || lastTileType == Tags.evilMidTile || lastTileType == Tags.friendlyMidTile)
        {
            // Any middle or light tile ends the run once the counters reach zero.
            SetupTile(Tags.rightTile, index, lastLightTag);
        }
    }

    void GetLightType(int index)
    {
        float value = Random.value;
        // An evil platform never follows another evil one. With last evil and value above 0.5, the
        // second branch picks friendly instead. Friendly can repeat, and a value of exactly 0.5
        // after a friendly platform keeps it.
        if (value > 0.5f && lastLight != Tags.evilMidTile)
        {
            lastLight = Tags.evilMidTile;
            lastLightTag = Tags.badPlatform;
        }
        else if (value < 0.5f || lastLight != Tags.friendlyMidTile)
        {
            lastLight = Tags.friendlyMidTile;
            lastLightTag = Tags.goodPlatform;
        }
    }

    void GetRandomHeight()
    {
        // The float range gives a value between -8 and -1, which is multiplied by tileHeight when
        // tiles are placed.
        spawnHeight = Random.Range(-1f, -8f);
    }

    void NextToCurrentLayer()
    {
        shiftedTileCounter = 0;
        int iterationCount = nextGameLayer.transform.childCount;
        while (iterationCount > 0)
        {
            // Taking child 0 each time keeps the tiles in order, since each move removes the first
            // child.
            nextGameLayer.transform.GetChild(0).SetParent(currentGamelayer.transform);
            iterationCount--;
            shiftedTileCounter++;
        }
        // The last ground tile is the anchor for placing tiles that join it; the current layer
        // must not be empty.
        lastLayerTransform = currentGamelayer.transform.GetChild(currentGamelayer.transform.childCount - 1);
    }

    public void PlatformToNextLayer(int landingPlatformNumber)
    {
        GameObject effect;
        // Holders 0 up to landingPlatformNumber - 1 are emptied; for example, landing on 2 moves
        // holders 0 and 1.
        for (int indexInParent = 0; indexInParent < landingPlatformNumber; indexInParent++)
        {
            GameObject currentParent = platformLayer.transform.GetChild(indexInParent).gameObject;
            // Child 0 is read on every pass because each reparent removes it from this holder.
            for (int childCount = currentParent.transform.childCount; childCount > 0; childCount--)
            {
                if (currentParent.transform.GetChild(0).tag == Tags.friendlyMidTile || currentParent.transform.GetChild(0).tag == Tags.evilMidTile)
                {
                    // Child 2 of a light tile is its light; it is turned off and an effect is
                    // spawned in its place.
                    GameObject light = currentParent.transform.GetChild(0).GetChild(2).gameObject;
                    light.SetActive(false);
                    if (currentParent.transform.GetChild(0).tag == Tags.friendlyMidTile)
                    {
                        effect = Instantiate(goodParticleEffect, light.transform.position, Quaternion.identity);
                    }
                    else
                    {
                        effect = Instantiate(evilParticleEffect, light.transform.position, Quaternion.identity);
                    }
                    // Effects are kept until PlatformGlobalShift destroys them in batches.
                    GameStat.Instance.effectPool.Add(effect);
                }
                currentParent.transform.GetChild(0).SetParent(nextGameLayer.transform);
            }
        }
        SoundController.Instance.PlayCollectibleSound();
    }

    public IEnumerator MoveToCurrentPlatform(int landingPlatform)
    {
        float t = 0;
        // The movement starts after a fixed 0.35 second delay.
        yield return new WaitForSeconds(0.35f);

        while (t < 1f)
        {
            // At a speed of 1, t reaches 1 after about one second of frames.
            t += Time.deltaTime * platformShiftSpeed;
            int childCount = nextGameLayer.transform.childCount;
            for (int child = 0; child < childCount; child++)
            {
                GameObject currentChild = nextGameLayer.transform.GetChild(child).gameObject;
                if (currentChild.tag == Tags.blank || currentChild.tag == Tags.leftTile)
                {
                    if (currentChild.tag == Tags.blank)
                    {
                        currentChild.transform.SetParent(poolLayer.transform.Find("BlankTiles").transform);
                        currentChild.transform.localPosition = Vector3.zero;
                    }
                    else if (currentChild.tag == Tags.leftTile)
                    {
                        // The left edge is parented to the tile after it so it travels along;
                        // TranferTheseObjects later returns it to the pool.
                        currentChild.transform.SetParent(nextGameLayer.transform.GetChild(child + 1).transform);
                        gameObjectToTransfer.Add(currentChild);
                    }
                    // Removing a tile shifts the sibling indices, so the scan restarts and the
                    // count shrinks.
                    child = 0;
                    childCount--;
                }
                else
                {
                    // Right edges that are not the last tile take middle sprites so joined
                    // platforms read as one strip.
                    if (currentChild.tag == Tags.rightTile && child != childCount - 1)
                    {
                        currentChild.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = midPlatformSprite;
                        currentChild.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = midGroundSprite;
                    }
                    // Targets continue the ground at its height. For example, with the last ground
                    // tile at x 10 and tileWidth 1, child 0 goes to x 11.
                    Vector3 targetPosition = new Vector3(lastLayerTransform.position.x + ((child + 1) * tileWidth), lastLayerTransform.position.y);
                    // t reaches at least 1 on the final frame, and Slerp clamps it, so each tile
                    // ends exactly on its target.
                    currentChild.transform.position = Vector3.Slerp(currentChild.transform.position, targetPosition, t);
                }
            }
            yield return null;
            // The former last ground tile now has tiles after it, so it gets middle sprites.
            GameObject lastCurrentlayerTile = currentGamelayer.transform.GetChild(currentGamelayer.transform.childCount - 1).gameObject;
            lastCurrentlayerTile.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = midPlatformSprite;
            lastCurrentlayerTile.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = midGroundSprite;
        }
        // Holders are compacted before NextToCurrentLayer moves the landed tiles and sets
        // shiftedTileCounter, which the scroll below uses.
        SwitchPlatformIndex(landingPlatform);
        NextToCurrentLayer();
        shiftPlayerAllowed = true;
        StartCoroutine(PlatformGlobalShift(shiftedTileCounter));
        // A landing below 3 leaves platforms to close up; landing on the third means all three are
        // generated afresh.
        if (landingPlatform < 3)
        {
            StartCoroutine(ShiftRemainingPlatform(landingPlatform));
        }
        else
        {
            for (int i = 0; i < 3; i++)
            {
                CreateNewPlatform(i);
            }
        }
    }

    public void TranferTheseObjects()
    {
        int iterationCount = gameObjectToTransfer.Count;
        int index = 0;
        // Each stored left edge goes back to the LeftTiles group at its origin, and the list is
        // then emptied.
        while (iterationCount > 0)
        {
            gameObjectToTransfer[index].transform.SetParent(poolLayer.transform.Find("LeftTiles").transform);
            gameObjectToTransfer[index].transform.localPosition = Vector3.zero;
            iterationCount--;
            index++;
        }
        gameObjectToTransfer.Clear();
    }

    void SwitchPlatformIndex(int landingPlatform)
    {
        // Landing on 1 moves holder 1 into 0 and holder 2 into 1. Landing on 2 moves holder 2 into
        // 0. Landing on 3 or any other value moves nothing.
        switch (landingPlatform)
        {
            case 1:
                SwitchPlatformIndexHelper(platformLayer, 1, 0);
                SwitchPlatformIndexHelper(platformLayer, 2, 1);
                break;
            case 2:
                SwitchPlatformIndexHelper(platformLayer, 2, 0);
                break;
            case 3:
                return;
        }
    }

    void SwitchPlatformIndexHelper(GameObject parent, int fromChildIndex, int toChildIndex)
    {
        GameObject child = parent.transform.GetChild(fromChildIndex).gameObject;
        // Every child of the source holder is moved, in order, to the end of the target holder.
        for (int childOfChild = child.transform.childCount; childOfChild > 0; childOfChild--)
        {
            child.transform.GetChild(0).SetParent(parent.transform.GetChild(toChildIndex).transform);
        }
    }

    public IEnumerator ShiftRemainingPlatform(int landingPlatform)
    {
        // The remaining platforms now sit in holders 0 up to remainingPlatform - 1; landing on 1
        // leaves 2.
        int remainingPlatform = 3 - landingPlatform;
        float t = 0;
        int i = 0;
        while (t < 1f)
        {
            int tileIndex = 0;
            // This runs at twice the shift speed, so it finishes in about half a second at speed
            // 1.
            t += Time.deltaTime * platformShiftSpeed *2;
            for (i = 0; i < remainingPlatform; i++)
            {
                GameObject parentObject = platformLayer.transform.GetChild(i).gameObject;
                int iterationCount = parentObject.transform.childCount;
                for (int childCount = 0; childCount < iterationCount; childCount++)
                {
                    // The count continues across holders, so the second holder's first tile
                    // follows the first holder's last tile.
                    tileIndex++;
                    GameObject child = parentObject.transform.GetChild(childCount).gameObject;
                    Vector3 targetPosition = new Vector3(lastLayerTransform.position.x + tileIndex * tileWidth, startTilePosY + spawnHeight * tileHeight);
                    child.transform.position = Vector3.Lerp(child.transform.position, targetPosition, t);
                }
            }
            yield return null;
        }
        // After the loop, i equals remainingPlatform, so i - 1 is the last remaining holder, and
        // its last tile becomes the anchor.
        GameObject currentPlatform = platformLayer.transform.GetChild(i - 1).gameObject;
        int childcount = currentPlatform.transform.childCount;
        lastLayerTransform = currentPlatform.transform.GetChild(childcount - 1).transform;
        if (randomHieghtAllowed) { GetRandomHeight(); }
        // The emptied holders from remainingPlatform to 2 receive new platforms.
        for (int index = remainingPlatform; index < 3; index++)
        {
            CreateNewPlatform(index);
        }
    }

    public IEnumerator PlatformGlobalShift(int tilesAdded)
    {
        float t = 0;
        // The target is fixed at the start. For example, with 8 added tiles and tileWidth 1, the
        // layer moves 8 units left.
        Vector3 gameLayerDesiredPositon = new Vector3(gameLayer.transform.position.x - (tilesAdded * tileWidth), gameLayer.transform.position.y, 0);
        while (t < 1f)
        {
            t += Time.deltaTime * platformShiftSpeed;
            gameLayer.transform.position = Vector3.Lerp(gameLayer.transform.position, gameLayerDesiredPositon, t);
            yield return null;
        }
        // Pooled effects are destroyed only once there are at least 10.
        if (GameStat.Instance.effectPool.Count >= 10)
        {
            foreach (GameObject effect in GameStat.Instance.effectPool)
            {
                Destroy(effect);
            }
            GameStat.Instance.effectPool.Clear();
        }
    }

    IEnumerator TransitNewPlatformToGameView(int index)
    {
        float t = 0;
        while (t < 1f)
        {
            t += Time.deltaTime * platformShiftSpeed;
            GameObject thisPlatform = platformLayer.transform.GetChild(index).gameObject;
            int childCount = thisPlatform.transform.childCount;
            for (int child = 0; child < childCount; child++)
            {
                GameObject currentChild = thisPlatform.transform.GetChild(child).gameObject;
                // X is kept, and only the height moves toward the spawn level.
                Vector3 targetPosition = new Vector2(currentChild.transform.position.x, startTilePosY + spawnHeight * tileHeight);
                currentChild.transform.position = Vector3.Lerp(currentChild.transform.position, targetPosition, t);
            }
            yield return null;
        }
        // Afterwards the anchor points back to the last tile of the current ground.
        lastLayerTransform = currentGamelayer.transform.GetChild(currentGamelayer.transform.childCount - 1).transform;
    }
}
