/*
 * Shakes the camera. Awake makes the last awoken CameraShake the shared instance. StartCameraShake
 * then runs a coroutine that, each frame, sets the local position to the starting point plus a
 * random offset. The offset's bound shrinks linearly to zero over the duration, and at the end the
 * starting point is restored exactly.
 */
using System.Collections;
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    private static CameraShake instance;

    public Properties shakeProperties = new Properties();

    [System.Serializable]
    public class Properties
    {
        public float duration = 0.3f;
        public float strength = 0.3f;
    }

    public static CameraShake Instance
    {
        get { return instance; }
    }

    private void Awake()
    {
        instance = this;
    }

    public void StartCameraShake(Properties properties)
    {
        StartCoroutine(Shake(properties));
    }

    // Moves the camera at random around where it stands, less and less, then puts it back
    private IEnumerator Shake(Properties properties)
    {
        Vector3 startPosition = transform.localPosition;
        float elapsed = 0f;
        while (elapsed < properties.duration)
        {
            elapsed += Time.deltaTime;
            // With the defaults, after one 1/60 s frame the bound is 0.3 × (1 − 0.0167/0.3) ≈
            // 0.283, and it reaches 0 at 0.3 s.
            float strength = properties.strength * (1f - elapsed / properties.duration);
            transform.localPosition = startPosition + new Vector3(Random.Range(-strength, strength), Random.Range(-strength, strength));
            yield return null;
        }
        transform.localPosition = startPosition;
    }
}
