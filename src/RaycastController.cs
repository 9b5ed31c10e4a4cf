/*
 * Casts short 2D rays from the edges of the object's box collider, shrunk by a skin width, to
 * report platform hits below and ground hits to the left as CollisionInfo values. Ray counts and
 * spacing are fixed once in Awake from the collider's bounds. Each detection call refreshes the
 * ray origins from the current bounds before casting, and the first qualifying hit ends a scan.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class RaycastController : MonoBehaviour {
    
    private BoxCollider2D playerCollider;
    
    public CollisionInfo verticalCollisionInfo;
    public CollisionInfo horizontalCollisionInfo;
    public RaycastOriginPoints raycastOrigins;
    /// <summary>
    /// Rays start this far inside the collider on every side.
    /// </summary>
    public const float skinWidth = 0.015f;
    /// <summary>
    /// The target gap between neighbouring rays; CalcRaySpacing rounds the count and evens out the
    /// actual spacing.
    /// </summary>
    public float dstBetweenRays = 0.15f;

    [HideInInspector]
    public int maxHorizontalRays, maxVerticalRays;

    [HideInInspector]
    public float horizontalRaySpacing, verticalRaySpacing;

    public LayerMask platformLayer, groundLayer;


    private void Awake()
    {
        playerCollider = GetComponent<BoxCollider2D>();
        CalcRaySpacing();
    }

    public void UpdateRaycastOrigins()
    {
        Bounds bounds = playerCollider.bounds;
        // Expanding by -2 * skinWidth shrinks the box by skinWidth on each side.
        bounds.Expand(skinWidth * -2f);

        raycastOrigins.topLeft = new Vector2(bounds.min.x, bounds.max.y);
        raycastOrigins.topRight = new Vector2(bounds.max.x, bounds.max.y);
        raycastOrigins.bottomLeft = new Vector2(bounds.min.x, bounds.min.y);
        raycastOrigins.bottomRight = new Vector2(bounds.max.x, bounds.min.y);

    }

    private void CalcRaySpacing()
    {
        Bounds playerBound = playerCollider.bounds;
        playerBound.Expand(skinWidth * -2f);

        float playerBoundWidth = playerBound.size.x;
        float playerBoundHeight = playerBound.size.y;

        // For example, a collider 1 unit wide is 0.97 after the skin, and 0.97 / 0.15 rounds to 6
        // vertical rays. The spacing is then 0.97 / 5 = 0.194, so the first and last rays lie on
        // the edges.
        maxHorizontalRays = Mathf.RoundToInt(playerBoundHeight / dstBetweenRays);
        maxVerticalRays = Mathf.RoundToInt(playerBoundWidth / dstBetweenRays);

        horizontalRaySpacing = playerBoundHeight / (maxHorizontalRays - 1);
        verticalRaySpacing = playerBoundWidth / (maxVerticalRays - 1);

    }

    /// <summary>
    /// Casts maxVerticalRays rays 0.45 units down from the bottom edge, left to right, on
    /// platformLayer. Only hits tagged as a good or bad platform count, and the first such hit is
    /// returned.
    /// </summary>
    public CollisionInfo StartVerticalCollisionDetection()
    {
        UpdateRaycastOrigins();

        float ray_length = 0.45f;

        for (int i = 0; i < maxVerticalRays; i++)
        {
            Vector3 ray_Origin = raycastOrigins.bottomLeft;
            ray_Origin += Vector3.right * verticalRaySpacing * i;

            Debug.DrawRay(ray_Origin, Vector3.down * ray_length, Color.red);

            RaycastHit2D ray = Physics2D.Raycast(ray_Origin, Vector3.down, ray_length, platformLayer);

            if (ray.collider != null)
            {
                if(ray.collider.tag == Tags.goodPlatform || ray.collider.tag == Tags.badPlatform)
                    return new CollisionInfo(true, ray.collider.gameObject, ray.point); 
            }
        }

        return new CollisionInfo(false, null, Vector2.zero);
    }

    /// <summary>
    /// Casts two rays about 0.15 units to the left on groundLayer: one from the top-left corner and
    /// one a single spacing below it. It returns the first hit tagged as ground.
    /// </summary>
    public CollisionInfo StartHorizontalCollisionDetection()
    {
        UpdateRaycastOrigins();

        float ray_length = 0.14999999f;

        for (int i = 0; i < 2; i++)
        {
            Vector3 ray_Origin = raycastOrigins.topLeft;
            ray_Origin += Vector3.down * horizontalRaySpacing * i;

            Debug.DrawRay(ray_Origin, Vector3.left * ray_length, Color.red);

            RaycastHit2D ray = Physics2D.Raycast(ray_Origin, Vector3.left, ray_length, groundLayer);

            if (ray.collider)
            {
                if (ray.collider.tag == Tags.ground)
                    return new CollisionInfo(true, ray.collider.gameObject, ray.point);
            }
        }

        return new CollisionInfo(false, null, Vector2.zero);
    }

    public struct RaycastOriginPoints
    {
        public Vector2 bottomLeft, bottomRight;
        public Vector2 topLeft, topRight;
    }

    /// <summary>
    /// The result of one scan; a miss carries false, a null object and a zero hit point.
    /// </summary>
    public struct CollisionInfo
    {
        public GameObject collidedGameObject;
        public bool collisionDetected;
        public Vector2 hitPoint;

        public CollisionInfo(bool collisionDetected, GameObject collidedGameObject, Vector2 hitPoint)
        {
            this.collidedGameObject = collidedGameObject;
            this.collisionDetected = collisionDetected;
            this.hitPoint = hitPoint;
        }
    }

}
