/*
 * Drives the player through a walk, swing and land cycle. The player walks toward negative x by
 * itself and shows a predicted rope path. A tap swings it from the hook: the hook rotates with the
 * player parented to it. After the first phase of the swing, RaycastController results decide the
 * outcome on each physics step. A good platform lands the player and hands scoring and level
 * shifting to GameManager and LevelGenerator. A bad platform, a ground hit, a fall or walking past
 * the bound ends play. LevelGenerator's shiftPlayerAllowed flag then starts ShiftPlayer, which
 * resets the swing flags so the cycle repeats.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(LineRenderer))]
[RequireComponent(typeof(RaycastController))]
public class PlayerController : MonoBehaviour {
    #region Variables

    #region Private
    private GameObject hookPoint, ropeEndPoint, tempTarget, tempParentPlatform;
    private LineRenderer rope;
    private Rigidbody2D rbody;
    private BoxCollider2D playerCollider;
    private Animator hookAnimator, characterAnimator;

    private RaycastController raycastCollisionDetection;
    private FollowPlayer followPlayerScript;
    private LevelGenerator levelGeneratorScript;
    private PathPredictor pathPredictor;

    private bool swingLeft = false;
    private bool swingIdle = false;
    /// <summary>
    /// canTapNow is set only after 0.15 s of walking and is cleared on each accepted tap.
    /// </summary>
    private bool canTapNow = false;
    private bool groundCollision = false, platformDetected = false, groundDetected = false, canRaycastDetect = false;

    private GameObject platform;
    /// <summary>
    /// startTime counts the first second after gameStart, during which Update does nothing;
    /// deadZone adds up walking time toward canTapNow.
    /// </summary>
    private float startTime = 0f, deadZone = 0f;
    private int landingPlatform;
    private Vector2 hitPoint;

    #endregion Private


    #region Public

    [HideInInspector]
    public bool isSwinging = false;

    public float ropeStartWidth = 0.5f, ropeEndWidth = 0.5f;
    public float swingSpeed = 1f;

    public GameObject playerRopeTarget;

    public float playerMoveSpeed; // Player moves in this direction always on screen!

    public float curveRadius = 0.5f;
    public int ropeResolution = 30;

    #endregion Public


    #endregion

    private void Awake()
    {
        characterAnimator = transform.GetChild(0).GetComponent<Animator>();
        SoundController.Instance.playerAudio = GetComponent<AudioSource>();
        raycastCollisionDetection = GetComponent<RaycastController>();

        levelGeneratorScript = GameObject.FindWithTag(Tags.gameController).GetComponent<LevelGenerator>();
        hookPoint = GameObject.FindWithTag(Tags.hook);
        hookAnimator = hookPoint.GetComponent<Animator>();
        pathPredictor = hookPoint.GetComponent<PathPredictor>();


        tempTarget = GameObject.FindWithTag(Tags.tempTarget);
        followPlayerScript = tempTarget.GetComponent<FollowPlayer>();

        ropeEndPoint = playerRopeTarget;
        rope = GetComponent<LineRenderer>();
        rbody = GetComponent<Rigidbody2D>();
        playerCollider = GetComponent<BoxCollider2D>();

        // The player starts 0.3 left of and 0.38 above the hook. ShiftPlayer returns it to the
        // same x offset, and landing uses the same 0.38 height offset.
        transform.position = new Vector3(hookPoint.transform.position.x - 0.3f, hookPoint.transform.position.y + 0.38f, transform.position.z);
        // PathPredictor reads these values in its own Start, so they are set here in Awake to be
        // in place before that runs.
        pathPredictor.ropeStartWidth = ropeStartWidth;
        pathPredictor.ropeEndWidth = ropeEndWidth;
        pathPredictor.target = playerRopeTarget.transform;
        pathPredictor.curveRadius = curveRadius;
        pathPredictor.resolution = ropeResolution;
    }

    private void Start()
    {
        rbody.isKinematic = true;
        hookAnimator.enabled = false;
        rope.enabled = false;
        rope.positionCount = 2;
        rope.numCapVertices = 3;

        rope.startWidth = ropeStartWidth;
        rope.endWidth = ropeEndWidth;

        // The rope has two points, anchor and free end, and DrawRope rewrites both each time it is
        // shown.
        rope.SetPosition(0, ropeEndPoint.transform.position);
        rope.SetPosition(1, transform.position);

    }

    private void FixedUpdate()
    {
        if (!GameStat.Instance.gameStart) return;

        if (canRaycastDetect)
        {
            // Results are written back into RaycastController's public fields, then copied into
            // flags. Because platforms are checked before ground, a platform hit wins when both
            // fire.
            raycastCollisionDetection.verticalCollisionInfo = raycastCollisionDetection.StartVerticalCollisionDetection();
            raycastCollisionDetection.horizontalCollisionInfo = raycastCollisionDetection.StartHorizontalCollisionDetection();

            platformDetected = raycastCollisionDetection.verticalCollisionInfo.collisionDetected;
            groundDetected = raycastCollisionDetection.horizontalCollisionInfo.collisionDetected;

            if (platformDetected)
            {
                // Detection stops at the first platform hit, so the landing logic runs once per
                // swing.
                canRaycastDetect = false;
                platform = raycastCollisionDetection.verticalCollisionInfo.collidedGameObject;

                if (platform.transform.tag == Tags.badPlatform)
                {
                    SoundController.Instance.PlayLandOnBadPlatform();
                    OnCollisionWithGround(); return;
                }
                else if (platform.tag == Tags.goodPlatform)
                {
                    characterAnimator.SetBool("HasLanded", true);
                    SoundController.Instance.PlayLandOnGoodPlatform();
                    tempParentPlatform = platform;
                    // Places the feet on the platform: platform centre y plus half a tile height
                    // plus the 0.38 offset used at spawn.
                    transform.position = new Vector3(transform.position.x, platform.transform.position.y + (levelGeneratorScript.tileHeight / 2f) + 0.38f, transform.position.z);
                    // The platform index comes from the name of the platform's grandparent object,
                    // which must parse as an integer or int.Parse throws.
                    landingPlatform = int.Parse(platform.transform.parent.parent.name);
                    // Order matters here. OnPlayerCollision sets gravityScale 5 and drag 1, then
                    // SetPlayerSettings overrides them to 0 and 100 and parents the player to the
                    // platform.
                    OnPlayerCollision(); SetPlayerSettings();
                    StartCoroutine(GameManager.Instance.UpdateScore(landingPlatform));
                    levelGeneratorScript.PlatformToNextLayer(landingPlatform);
                    StartCoroutine(levelGeneratorScript.MoveToCurrentPlatform(landingPlatform));
                }
                // Returning here skips the idle-swing check for this step.
                return;
            }
            else if (groundDetected)
            {
                SoundController.Instance.PlayDeath();
                OnCollisionWithGround();
            }
        }

        // swingIdle is raised by InitializeSwing only after a ground collision.
        if (swingIdle) StartCoroutine(SwingIdle());
    }

    private void Update()
    {
        if (!GameStat.Instance.gameStart) return;

        if (startTime < 1f) { startTime += Time.deltaTime; return; }

        if (!GameManager.Instance.isPlayerAlive) return;

        // Falling below y = -20 only clears isPlayerAlive; after that, every Update returns at the
        // check above.
        if (GameManager.Instance.isPlayerAlive)
            if (transform.position.y <= -20f)
            {
                GameManager.Instance.isPlayerAlive = false;
                return;
            }

        if (Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Space) || Input.touches.Length > 0)
        {
            // A press is ignored while swinging, before canTapNow is earned, or while a UI element
            // is selected, so a tap on a UI button does not also start a swing.
            if (!isSwinging && GameManager.Instance.isPlayerAlive && canTapNow && EventSystem.current.currentSelectedGameObject == null)
            {
                SoundController.Instance.PlaySwingClip();

                characterAnimator.SetBool("CanWalk", false);
                StartCoroutine(InitializeSwing());
                pathPredictor.DrawPath(false);
                canTapNow = false;
            }
        }

        // Walking continues only while x stays greater than outOfBoundX - 11.5. Since the player
        // moves toward negative x, walking too long without a tap reaches the death branch.
        if (GameManager.Instance.isPlayerAlive && !isSwinging)
            if (transform.position.x > GameManager.Instance.outOfBoundX - 11.5f)
            {
                deadZone += Time.deltaTime;
                if(deadZone >= 0.15f){ canTapNow = true; deadZone = 0f; }

                MovePlayer();
                SoundController.Instance.PlayFootStepClip();
                // GetAngle shrinks as the player walks away from the hook, so the hook tilts less.
                hookPoint.transform.rotation = Quaternion.Euler(0f, 0f, -GetAngle());
                pathPredictor.DrawPath(true);
            }
            else
            {
                // Past the bound, the player is unparented, made dynamic and pushed toward
                // negative x with gravityScale 5, and the rope's free end moves to tempTarget
                // before the game-over calls.
                GameManager.Instance.isPlayerAlive = false;
                transform.parent = null;
                ropeEndPoint = tempTarget;
                tempTarget.transform.parent = hookPoint.transform;
                followPlayerScript.followPlayerAllowed = false;
                rbody.isKinematic = false;
                rbody.AddForce(Vector2.right * -500f);
                rbody.drag = 1f;
                rbody.gravityScale = 5f;
                CameraShake.Instance.StartCameraShake(CameraShake.Instance.shakeProperties);
                Handheld.Vibrate();
                GameManager.Instance.GameOver();
                pathPredictor.DrawPath(false);
                DrawRope(false);
            }

        // ShiftPlayer clears shiftPlayerAllowed as soon as it starts, so only one copy starts per
        // request.
        if (levelGeneratorScript.shiftPlayerAllowed && GameManager.Instance.isPlayerAlive) StartCoroutine(ShiftPlayer());
    }

    #region Custom_Functions

    /// <summary>
    /// Shared ending for bad platforms and ground hits. Raycasts stop and the body turns dynamic
    /// with a small push toward +x and +y. The collider is disabled so the player keeps falling.
    /// groundCollision later makes InitializeSwing play the idle swing instead of finishing its
    /// arc.
    /// </summary>
    private void OnCollisionWithGround()
    {
        canRaycastDetect = false;
        CameraShake.Instance.StartCameraShake(CameraShake.Instance.shakeProperties);

        OnPlayerCollision();
        Handheld.Vibrate();
        rbody.isKinematic = false;
        rbody.AddForce(100f * Vector2.right);
        rbody.AddForce(100f * Vector2.up);

        groundCollision = true;
        playerCollider.enabled = false;
        GameManager.Instance.isPlayerAlive = false;
        GameManager.Instance.GameOver();

    }

    private void MovePlayer()
    {
        // Moves playerMoveSpeed units per second toward negative x, so the speed does not depend
        // on frame rate.
        transform.position -= new Vector3(playerMoveSpeed * Time.deltaTime, 0f, 0f);
        characterAnimator.SetBool("CanWalk", true);
        characterAnimator.SetBool("HasLanded", false);

    }

    private void DrawRope(bool state)
    {
        if (!state) { rope.enabled = false; return; }

        rope.enabled = true;
        rope.SetPosition(0, hookPoint.transform.position);
        rope.SetPosition(1, ropeEndPoint.transform.position);
    }

    /// <summary>
    /// Returns atan2(0.5, horizontal distance) in degrees: 0.5 units away gives 45, 5 units gives
    /// about 5.7, and the angle nears 0 as the gap grows.
    /// </summary>
    private float GetAngle()
    {
        float adjSide = Mathf.Abs(hookPoint.transform.position.x - transform.position.x);
        float opSide = Mathf.Atan2(0.5f, adjSide) * Mathf.Rad2Deg;
        return opSide;
    }

    private void SwingRope(float startAngle, float endAngle, float time)
    {
        DrawRope(true);

        // During a swing the player is a child of the rotating hook, so its world rotation is
        // reset every frame to keep it upright.
        transform.eulerAngles = Vector3.zero;
        // Mathf.SmoothStep clamps time to 0..1, so a time that overshoots 1 leaves the hook at
        // endAngle.
        hookPoint.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, Mathf.SmoothStep(startAngle, endAngle, time)));

    }

    /// <summary>
    /// Detaches the player from the hook and moves the rope's free end to tempTarget. tempTarget is
    /// parented to the hook, so the rope still hangs after the player leaves.
    /// </summary>
    private void OnPlayerCollision()
    {
        rbody.isKinematic = true;
        transform.parent = null;
        ropeEndPoint = tempTarget;
        tempTarget.transform.parent = hookPoint.transform;
        followPlayerScript.followPlayerAllowed = false;
        rbody.drag = 1f;
        rbody.gravityScale = 5f;
    }

    private IEnumerator InitializeSwing()
    {

        // The distance at tap time sets both the swing arc and the length of its second phase.
        float distance = Vector2.Distance(transform.position, hookPoint.transform.position);

        isSwinging = true;
        rbody.drag = 0f;
        rbody.isKinematic = true;
        transform.parent = hookPoint.transform;

        float t = 0f;
        while (t < 1f)
        {
            t += Time.deltaTime * swingSpeed;
            // Phase one rotates the hook from 0 to 210 - distance degrees in 1/swingSpeed seconds;
            // for example, 10 units away gives 200 degrees.
            SwingRope(0f, 210 - distance, t);
            yield return null;
        }

        // Collision raycasts start only after phase one, so no landing can happen during the first
        // part of the arc.
        canRaycastDetect = true;

        float t2 = 0f, t3 = 0f;
        if (t >= 1f)
        {
            swingLeft = true;
            playerCollider.enabled = true;

            // Phase two ends early if swingLeft is cleared, which ShiftPlayer does.
            while (t2 < 1f && swingLeft)
            {
                // Farther starts swing back more slowly: under 6 units about 1.2 s, 6 to 13 units
                // 1.7 s, and 13 or more 2 s.
                if (distance >= 6f && distance < 13)
                    t2 += Time.deltaTime / 1.7f;
                else if (distance >= 13f)
                    t2 += Time.deltaTime / 2f;
                else
                    t2 += Time.deltaTime / 1.2f;

                SwingRope(210 - distance, 45f, t2);
                yield return null;
            }

            swingLeft = false;

            // After a ground collision, FixedUpdate plays the hook's idle animation instead of
            // this arc finishing to 90 degrees.
            if (groundCollision)
                swingIdle = true;
            else
            {
                while (t3 < 1f)
                {
                    t3 += Time.deltaTime * swingSpeed;
                    SwingRope(45f, 90f, t3);
                    yield return null;
                }

                DrawRope(false);
            }

        }
        if (t2 >= 1f) yield break;

    }

    /// <summary>
    /// Runs the hook animator with the rope drawn for 2.15 s, then stops it, hides the rope and
    /// clears swingIdle.
    /// </summary>
    private IEnumerator SwingIdle()
    {
        transform.eulerAngles = Vector3.zero;
        hookAnimator.enabled = true;
        DrawRope(true);
        yield return new WaitForSeconds(2.15f);
        transform.eulerAngles = Vector3.zero;
        hookAnimator.enabled = false;
        DrawRope(false);
        swingIdle = false;
    }

    private void SetPlayerSettings()
    {
        transform.parent = tempParentPlatform.transform;
        rbody.isKinematic = true;
        rbody.gravityScale = 0f;
        rbody.drag = 100f;
        followPlayerScript.followPlayerAllowed = false;
    }

    private IEnumerator ShiftPlayer()
    {
        transform.parent = null;
        levelGeneratorScript.shiftPlayerAllowed = false;

        float t = 0f;
        while (t <= 1f)
        {
            t += Time.deltaTime * levelGeneratorScript.platformShiftSpeed;
            // Lerp from the current x with a growing t closes the gap faster as t rises, and
            // reaches the hook's x minus 0.3 once t passes 1.
            transform.position = new Vector3(Mathf.Lerp(transform.position.x, (hookPoint.transform.position.x - 0.3f), t), transform.position.y, transform.position.z);
            yield return null;
        }


        hookAnimator.enabled = false;
        DrawRope(false);
        // The rope's free end returns to the player, and tempTarget is released to follow the
        // player again.
        ropeEndPoint = gameObject;
        tempTarget.transform.parent = null;
        followPlayerScript.followPlayerAllowed = true;
        // isSwinging stays true through this half-second wait, so taps and walking stay blocked
        // until the flags reset.
        yield return new WaitForSeconds(0.5f);
        isSwinging = false;
        swingLeft = false;
        swingIdle = false;
        // This runs only after the swing flags are reset.
        levelGeneratorScript.TranferTheseObjects();
    }

    #endregion Custom_Functions
}
