// Stand-in for Unity's built-in components and services (UnityEngine): renderers, colliders and
// Physics2D, audio, input, time, PlayerPrefs and the like, with only the members the game uses.
// Nothing is drawn or heard: a sound that plays prints "sound: <clip name>".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type)
        {
        }
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    public static class Time
    {
        /// <summary>
        /// Always a fixed 1/60 s per frame, whereas Unity measures each frame's real time.
        /// </summary>
        public static float deltaTime { get { return 1f / 60f; } }
    }

    public enum KeyCode { Space }

    public struct Touch
    {
    }

    public static class Input
    {
        static KeyCode? pressed;

        /// <summary>
        /// No touches and no mouse clicks ever arrive in this stub, only a key the host presses,
        /// unlike Unity, which reports the device's input.
        /// </summary>
        public static Touch[] touches { get { return new Touch[0]; } }

        public static bool GetMouseButtonDown(int button) { return false; }

        public static bool GetKeyDown(KeyCode key) { return pressed == key; }

        // The host presses a key for the next frame.
        public static void Press(KeyCode key) { pressed = key; }

        internal static void Clear() { pressed = null; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }

        public static void LogError(object message) { Console.WriteLine("error: " + message); }

        public static void DrawRay(Vector3 start, Vector3 direction, Color color) { }
    }

    // Kept in a small file in the working folder.
    public static class PlayerPrefs
    {
        const string file = "PlayerPrefs.txt";
        static Dictionary<string, int> values;

        static Dictionary<string, int> Values
        {
            get
            {
                if (values == null)
                {
                    values = File.Exists(file)
                        ? File.ReadAllLines(file).Select(line => line.Split('=')).ToDictionary(pair => pair[0], pair => int.Parse(pair[1]))
                        : new Dictionary<string, int>();
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            // Every change is written to the file at once, whereas Unity's PlayerPrefs writes on
            // Save or on quitting.
            Save();
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        static void Save()
        {
            File.WriteAllLines(file, values.Select(pair => pair.Key + "=" + pair.Value));
        }
    }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static int targetFrameRate;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
    }

    public static class Handheld
    {
        public static void Vibrate() { Debug.Log("vibrate"); }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        public static Object Load(string path, Type systemTypeInstance)
        {
            // The type argument is ignored and any registered prefab is returned, whereas Unity
            // returns null for an asset that is not of that type.
            return prefabs.TryGetValue(path, out GameObject prefab) ? prefab : null;
        }

        // The host registers a prefab: it is in no scene, so nothing finds, runs or hits it.
        public static void Register(string path, GameObject prefab)
        {
            prefab.scene = null;
            prefabs[path] = prefab;
        }
    }

    public struct RaycastHit2D
    {
        public BoxCollider2D collider;
        public Vector2 point;
    }

    public static class Physics2D
    {
        // Against the enabled box colliders of active objects on the mask's layers; the nearest hit.
        // A ray that starts inside a box hits it where it starts.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            RaycastHit2D nearest = new RaycastHit2D();
            float nearestDistance = float.MaxValue;
            foreach (BoxCollider2D box in Engine.colliders)
            {
                GameObject gameObject = box.gameObject;
                if (!box.enabled || (layerMask & (1 << gameObject.layer)) == 0 || !gameObject.activeInHierarchy || gameObject.Scene == null) continue;
                Bounds bounds = box.bounds;
                float enter = 0f, exit = distance;
                if (!Slab(origin.x, direction.x, bounds.min.x, bounds.max.x, ref enter, ref exit)) continue;
                if (!Slab(origin.y, direction.y, bounds.min.y, bounds.max.y, ref enter, ref exit)) continue;
                if (enter < nearestDistance)
                {
                    nearestDistance = enter;
                    nearest = new RaycastHit2D { collider = box, point = origin + direction * enter };
                }
            }
            return nearest;
        }

        static bool Slab(float origin, float direction, float min, float max, ref float enter, ref float exit)
        {
            if (Math.Abs(direction) < 1e-9f) return origin >= min && origin <= max;
            float near = (min - origin) / direction, far = (max - origin) / direction;
            enter = Math.Max(enter, Math.Min(near, far));
            exit = Math.Min(exit, Math.Max(near, far));
            return enter <= exit;
        }
    }

    // No physics is simulated: the body keeps what the code sets, and its position is the transform's.
    public class Rigidbody2D : Component
    {
        public bool isKinematic;
        public float drag, gravityScale = 1f;

        public Vector2 position { get { return transform.position; } }

        /// <summary>
        /// Forces are ignored here; in Unity they would push the body.
        /// </summary>
        public void AddForce(Vector2 force) { }
    }

    public class BoxCollider2D : Behaviour
    {
        public Vector2 size = new Vector2(1f, 1f), offset;

        public Bounds bounds { get { return new Bounds(transform.position + (Vector3)offset, size); } }
    }

    public class Sprite : Object
    {
    }

    // Its bounds come from a size that the host sets.
    public class Renderer : Behaviour
    {
        public Vector2 size;

        public Bounds bounds { get { return new Bounds(transform.position, size); } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class LineRenderer : Renderer
    {
        public Vector3[] positions = new Vector3[0];
        public int numCapVertices, numCornerVertices;
        public float startWidth, endWidth;

        public int positionCount
        {
            get { return positions.Length; }
            set { Array.Resize(ref positions, value); }
        }

        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
    }

    public class Animator : Behaviour
    {
        public readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) { parameters[name] = value; }
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        int plays;
        double end;

        public bool isPlaying { get { return Engine.now < end; } }

        public void Play()
        {
            plays++;
            end = Engine.now + (clip ? clip.length : 0f);
            if (!mute && clip) Debug.Log("sound: " + clip.name);
        }

        // A later Play or PlayDelayed takes its place.
        public void PlayDelayed(float delay)
        {
            int play = ++plays;
            end = Engine.now + delay + (clip ? clip.length : 0f);
            Engine.Later(this, delay, () => { if (play == plays) Play(); });
        }
    }
}
