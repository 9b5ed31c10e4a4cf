// Stand-in for the Unity engine (UnityEngine): objects, components, transforms, scenes and the frame
// loop, only as much as the game's scripts use. Unity is not rebuilt: the host (example/) builds the
// scenes in code and calls Engine.RunFrame as Unity's player loop would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's object model and player loop for a 2D game. Objects, behaviours and
    /// colliders live in Engine's lists, and Engine.RunFrame walks them in a fixed order: pending
    /// scene builders, Awake, Start, FixedUpdate, Update, coroutines, Invoke calls. A frame then
    /// ends by clearing Input and advancing Engine.now by Time.deltaTime.
    /// </summary>
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            return Alive(a) ? ReferenceEquals(a, b) : !Alive(b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return Alive(o);
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        static bool Alive(Object o)
        {
            return !ReferenceEquals(o, null) && !o.destroyed;
        }

        /// <summary>
        /// Only a GameObject can be passed here, since the cast to GameObject throws for a
        /// component; Unity instead copies the component's whole object and returns the copied
        /// component.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)(Object)((GameObject)(Object)original).Clone();
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T copy = Instantiate(original);
            Transform transform = ((GameObject)(Object)copy).transform;
            transform.position = position;
            transform.rotation = rotation;
            return copy;
        }

        /// <summary>
        /// A component passed here is ignored, unlike Unity, which removes it. A GameObject is
        /// destroyed at once, not at the end of the frame as in Unity, and OnDestroy is never
        /// called.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject gameObject) Engine.Destroy(gameObject);
        }
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal string scene;
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            scene = Engine.building ?? Engine.FirstScene;
            transform = (Transform)Attach(new Transform());
            Engine.objects.Add(this);
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        // The scene the object is in: its root's; null for a prefab held by Resources.
        internal string Scene
        {
            get { return transform.root.gameObject.scene; }
        }

        /// <summary>
        /// This stub does not call OnEnable or OnDisable, which Unity calls when activation
        /// changes.
        /// </summary>
        public void SetActive(bool value)
        {
            active = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            return (T)Attach(new T());
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component component in components)
            {
                if (component is T found) return found;
            }
            return null;
        }

        /// <summary>
        /// A tag that is not defined gives null here, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindWithTag(string tag)
        {
            foreach (GameObject gameObject in Engine.objects)
            {
                if (gameObject.tag == tag && gameObject.activeInHierarchy && gameObject.Scene != null) return gameObject;
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindWithTag(tag);
        }

        Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            Engine.Register(component);
            return component;
        }

        internal GameObject Clone()
        {
            GameObject copy = new GameObject(name) { tag = tag, layer = layer, active = active };
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localAngle = transform.localAngle;
            foreach (Component component in components)
            {
                if (!(component is Transform)) copy.Attach(component.Copy());
            }
            foreach (Transform child in transform)
            {
                child.gameObject.Clone().transform.Adopt(copy.transform);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public string tag
        {
            get { return gameObject.tag; }
            set { gameObject.tag = value; }
        }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        internal Component Copy()
        {
            return (Component)MemberwiseClone();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.StartCoroutine(this, routine);
        }

        public void Invoke(string methodName, float time)
        {
            Engine.Later(this, time, () => Engine.Call(this, methodName));
        }
    }

    // Rotation is about z only: the game is 2D.
    public sealed class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        internal float localAngle;

        internal Transform()
        {
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public Transform root
        {
            get { return parentTransform == null ? this : parentTransform.root; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        float angle
        {
            get { return parentTransform == null ? localAngle : parentTransform.angle + localAngle; }
            set { localAngle = parentTransform == null ? value : value - parentTransform.angle; }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.position + Turn(localPosition, parentTransform.angle); }
            set { localPosition = parentTransform == null ? value : Turn(value - parentTransform.position, -parentTransform.angle); }
        }

        public Quaternion rotation
        {
            get { return Quaternion.Euler(0f, 0f, angle); }
            set { angle = value.degrees; }
        }

        public Vector3 eulerAngles
        {
            get { return new Vector3(0f, 0f, ((angle % 360f) + 360f) % 360f); }
            set { angle = value.z; }
        }

        public void Rotate(Vector3 eulers)
        {
            localAngle += eulers.z;
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>
        /// Only direct children are matched by name; a path such as "a/b", which Unity follows down
        /// the hierarchy, is not split.
        /// </summary>
        public Transform Find(string childName)
        {
            foreach (Transform child in children)
            {
                if (child.name == childName) return child;
            }
            return null;
        }

        // Keeps the world position and rotation, as Unity does.
        public void SetParent(Transform newParent)
        {
            Vector3 worldPosition = position;
            float worldAngle = angle;
            Adopt(newParent);
            position = worldPosition;
            angle = worldAngle;
        }

        // Keeps the local position; an object that leaves its parent stays in its root's scene.
        internal void Adopt(Transform newParent)
        {
            if (parentTransform != null)
            {
                if (newParent == null) gameObject.scene = root.gameObject.scene;
                parentTransform.children.Remove(this);
            }
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
        }

        // By index, as Unity does: a child that leaves inside the loop makes it skip one, not throw.
        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < children.Count; i++)
            {
                yield return children[i];
            }
        }

        static Vector3 Turn(Vector3 v, float degrees)
        {
            float radians = degrees * Mathf.Deg2Rad, cos = (float)Math.Cos(radians), sin = (float)Math.Sin(radians);
            return new Vector3(v.x * cos - v.y * sin, v.x * sin + v.y * cos, v.z);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    // The host's side of the engine: what Unity's player does between the scripts.
    public static class Engine
    {
        public const string FirstScene = "Boot";
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<BoxCollider2D> colliders = new List<BoxCollider2D>();
        internal static readonly List<string> loadedScenes = new List<string> { FirstScene };
        internal static readonly List<string> pendingLoads = new List<string>();
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static string building;
        internal static double now;
        static readonly List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<Routine> scheduled = new List<Routine>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        class Routine
        {
            public Object owner;
            public IEnumerator body;
            public Action action;
            public double due;
        }

        // Destroys everything and starts again from nothing, as a new launch of the game would.
        public static void Reset()
        {
            foreach (GameObject gameObject in objects.ToArray()) Destroy(gameObject);
            loadedScenes.Clear();
            loadedScenes.Add(FirstScene);
            pendingLoads.Clear();
            builders.Clear();
            pendingAwake.Clear();
            routines.Clear();
            scheduled.Clear();
            Resources.prefabs.Clear();
            Input.Clear();
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Social.Active = null;
            now = 0;
        }

        public static void Run(float seconds)
        {
            for (int frame = (int)Math.Round(seconds / Time.deltaTime); frame > 0; frame--) RunFrame();
        }

        public static void RunFrame()
        {
            foreach (string scene in pendingLoads.ToArray())
            {
                pendingLoads.Remove(scene);
                building = scene;
                builders[scene]();
                building = null;
                loadedScenes.Add(scene);
            }
            while (pendingAwake.Count > 0)
            {
                MonoBehaviour[] awaking = pendingAwake.ToArray();
                pendingAwake.Clear();
                // Awake runs at the next RunFrame, even on inactive objects; Unity runs it at once
                // when the component is added, and only on active objects.
                foreach (MonoBehaviour behaviour in awaking) if (behaviour) Call(behaviour, "Awake");
            }
            MonoBehaviour[] running = behaviours.ToArray();
            foreach (MonoBehaviour behaviour in running)
            {
                if (Runs(behaviour) && !behaviour.started)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in running) if (Runs(behaviour) && behaviour.started) Call(behaviour, "FixedUpdate");
            foreach (MonoBehaviour behaviour in running) if (Runs(behaviour) && behaviour.started) Call(behaviour, "Update");
            foreach (Routine routine in routines.ToArray())
            {
                // A coroutine here stops only when its owner is destroyed, unlike Unity, which
                // also stops it when the object is deactivated.
                if (!(routine.owner && now >= routine.due - 1e-6)) continue;
                if (!Step(routine)) routines.Remove(routine);
            }
            foreach (Routine later in scheduled.ToArray())
            {
                if (now < later.due - 1e-6) continue;
                scheduled.Remove(later);
                if (later.owner is null || later.owner) Guard(later.action);
            }
            routines.RemoveAll(routine => !routine.owner);
            Input.Clear();
            now += Time.deltaTime;
        }

        static bool Runs(MonoBehaviour behaviour)
        {
            return behaviour && behaviour.enabled && behaviour.gameObject.activeInHierarchy;
        }

        internal static void Register(Component component)
        {
            if (component is MonoBehaviour behaviour)
            {
                behaviours.Add(behaviour);
                pendingAwake.Add(behaviour);
            }
            if (component is BoxCollider2D box) colliders.Add(box);
        }

        // Message methods are found by name, private ones too, as Unity does.
        internal static void Call(MonoBehaviour behaviour, string methodName)
        {
            Type type = behaviour.GetType();
            string key = type.FullName + "." + methodName;
            if (!methods.TryGetValue(key, out MethodInfo method))
            {
                for (Type t = type; method == null && t != null; t = t.BaseType)
                {
                    method = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                methods[key] = method;
            }
            if (method != null) Guard(() => method.Invoke(behaviour, null));
        }

        // An exception in a script is printed and the frame goes on, as in Unity.
        static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Exception cause = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                Debug.LogError(cause);
            }
        }

        // The coroutine runs at once up to its first yield, then after each frame's Update.
        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine routine = new Routine { owner = owner, body = body };
            if (Step(routine)) routines.Add(routine);
        }

        static bool Step(Routine routine)
        {
            bool more = false;
            Guard(() => more = routine.body.MoveNext());
            if (!more) return false;
            // Any yield other than WaitForSeconds waits one frame. This includes a nested
            // IEnumerator, which Unity runs to its end before going on.
            WaitForSeconds wait = routine.body.Current as WaitForSeconds;
            routine.due = now + (wait == null ? Time.deltaTime : wait.seconds);
            return true;
        }

        internal static void Later(Object owner, float delay, Action action)
        {
            scheduled.Add(new Routine { owner = owner, action = action, due = now + delay });
        }

        internal static void Destroy(GameObject gameObject)
        {
            if (gameObject.destroyed) return;
            if (gameObject.transform.parent != null) gameObject.transform.Adopt(null);
            MarkDestroyed(gameObject);
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            colliders.RemoveAll(c => c.destroyed);
        }

        static void MarkDestroyed(GameObject gameObject)
        {
            gameObject.destroyed = true;
            foreach (Component component in gameObject.components) component.destroyed = true;
            foreach (Transform child in gameObject.transform) MarkDestroyed(child.gameObject);
        }
    }
}
