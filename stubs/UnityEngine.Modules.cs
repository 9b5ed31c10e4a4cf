// Stand-in for Unity's modules UnityEngine.SceneManagement, .UI, .EventSystems and .SocialPlatforms,
// with only the members the game uses. Scenes are built by builders that the host registers.
using System;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Additive }

    public struct Scene
    {
        public bool isLoaded;
    }

    public static class SceneManager
    {
        // The host registers the builder that makes a scene's objects.
        public static void Register(string sceneName, Action builder)
        {
            Engine.builders[sceneName] = builder;
        }

        // The builder runs on the next frame; what it makes belongs to the scene.
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Engine.pendingLoads.Add(sceneName);
        }

        public static Scene GetSceneByName(string name)
        {
            return new Scene { isLoaded = Engine.loadedScenes.Contains(name) };
        }

        public static void UnloadSceneAsync(string sceneName)
        {
            Engine.loadedScenes.Remove(sceneName);
            foreach (GameObject gameObject in Engine.objects.Where(o => o.transform.parent == null && o.scene == sceneName).ToArray())
            {
                Object.Destroy(gameObject);
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }
}

namespace UnityEngine.EventSystems
{
    // No UI element is ever selected here: buttons are clicked by the host.
    public class EventSystem
    {
        public static EventSystem current = new EventSystem();
        public GameObject currentSelectedGameObject;
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }

        void ReportScore(long score, string board, Action<bool> callback);
    }
}

namespace UnityEngine
{
    // Hands on to the active platform (Google Play Games once it is activated).
    public static class Social
    {
        public static ISocialPlatform Active;

        public static ILocalUser localUser { get { return Active.localUser; } }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Active.ReportScore(score, board, callback);
        }
    }
}
