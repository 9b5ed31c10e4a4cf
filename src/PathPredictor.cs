/*
 * Draws a predicted rope curve on a LineRenderer, from this object to a target. The curve is a
 * parabola that first dips curveRadius units below its start and then rises to the target's
 * height. PlayerController fills the public fields in its Awake. Start then configures the
 * renderer, and each DrawPath call rebuilds the curve from the start velocity and flight time that
 * CalculatePathData gives.
 */
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
[RequireComponent(typeof(Rigidbody2D))]
public class PathPredictor : MonoBehaviour
{
    /// <summary>
    /// Gravity is positive and is added along +y in DrawPath, so the curve bends upward; it sets
    /// the curve's shape, not world gravity.
    /// </summary>
    private float gravity = 18f;
    private Rigidbody2D rbody;
    private LineRenderer pathRenderer;

    private Vector3 [] nodePosition;
    private GameObject lastNode;

    [HideInInspector]
    public Transform target;
    [HideInInspector]
    public float ropeStartWidth, ropeEndWidth;
    [HideInInspector]
    public float curveRadius;
    [HideInInspector]
    public int resolution;

    private void Awake()
    {
        rbody = GetComponent<Rigidbody2D>();
        pathRenderer = GetComponent<LineRenderer>();
    }

    private void Start()
    {
        // curveRadius is made zero or negative so the square roots below get non-negative
        // arguments.
        if (curveRadius > 0) curveRadius = -curveRadius;

        pathRenderer.numCapVertices = 3;
        pathRenderer.numCornerVertices = 3;

        pathRenderer.positionCount = resolution + 1;
        pathRenderer.enabled = false;

        pathRenderer.startWidth = ropeStartWidth;
        pathRenderer.endWidth = ropeEndWidth;

        lastNode = gameObject;
    }

    private PathData CalculatePathData()
    {
        float targetOverNodeHeight = target.position.y - rbody.position.y;
        Vector3 targetOverNodeAhead = new Vector3(target.position.x - rbody.position.x, 0f);


        // With gravity 18 and curveRadius -0.5, the start speed is sqrt(18) ≈ 4.24 aimed downward
        // (see the -Sign below), and the curve bottoms out 0.5 below the start.
        Vector3 nodeVelocityUp = Vector3.up * Mathf.Sqrt(-2f * gravity * curveRadius);
        // The first term is the time to the dip's bottom, sqrt(1/18) ≈ 0.236 in the example; the
        // second is the time to rise from there to the target height. A target lower than
        // |curveRadius| below the start makes the second root NaN.
        float timeToApex = Mathf.Sqrt(-2f * curveRadius / gravity) + Mathf.Sqrt(2f * (targetOverNodeHeight - curveRadius) / gravity);
        // Constant horizontal speed, so x reaches the target exactly when the flight time runs
        // out.
        Vector3 nodeVelocityAhead = targetOverNodeAhead / timeToApex;
        Vector3 nodeInitialVelocity = nodeVelocityAhead + nodeVelocityUp * -Mathf.Sign(gravity);

        return new PathData(nodeInitialVelocity, timeToApex);
    }

    public void DrawPath(bool canDrawPath)
    {
        if (!canDrawPath) { pathRenderer.enabled = false; return; }

        pathRenderer.enabled = true;
        PathData Node = CalculatePathData();
        pathRenderer.SetPosition(0, transform.position);

        nodePosition = new Vector3[resolution + 1];
        nodePosition[0] = transform.position;

        // Samples resolution + 1 points evenly in time from 0 to the full flight time, so the
        // first point is the start and the last lies on the target.
        for(int i = 0; i <= resolution; i++)
        {
            float timePosition = (float)i / resolution * Node.time;
            Vector3 deltaPosition = Node.initialVelocity * timePosition + Vector3.up * gravity * timePosition * timePosition / 2.0f;

            Vector3 eachPosition = transform.position + deltaPosition;

            nodePosition[i] = eachPosition;

            pathRenderer.SetPosition(i, eachPosition);
        }
    }

    private struct PathData
    {
        public readonly Vector3 initialVelocity;
        public readonly float time;

        public PathData(Vector3 initialVelocity, float time)
        {
            this.initialVelocity = initialVelocity;
            this.time = time;
        }
    }


}
