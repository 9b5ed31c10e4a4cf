/*
 * Spins the object about its Z axis at a constant speed, with the sign taken from the chosen
 * direction.
 */
using UnityEngine;

public class GearRotation : MonoBehaviour 
{
    int rotationDir;
    public float rotationSpeed = 150f;
    public Direction direction;
    public enum Direction { Left, Right}

    private void Start()
    {
        if (direction == Direction.Left)
        {
            rotationDir = 1;
        }
        else
        {
            rotationDir = -1;
        }
    }

    void Update () 
	{
        // Scaled by frame time, so the default 150 gives 150 degrees per second.
        transform.Rotate(Vector3.forward * Time.deltaTime * rotationSpeed * rotationDir);
	}
}
