// Stand-in for the engine: time, input, application, debug, resources, screen, scenes, the social API and the
// attributes the game's scripts use.
using System;
using System.IO;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    /// <summary>Fixed frames of 1/60 s of unscaled time; game time and deltaTime follow timeScale.</summary>
    public static class Time
    {
        internal static double timeValue;
        private static double unscaledValue;

        public static float time => (float)timeValue;

        public static float deltaTime { get; private set; }

        public static float unscaledTime => (float)unscaledValue;

        public static float timeScale { get; set; } = 1f;

        public static float fixedDeltaTime { get; set; } = 0.02f;

        internal static void Advance(double frameSeconds)
        {
            unscaledValue += frameSeconds;
            deltaTime = (float)(frameSeconds * timeScale);
            timeValue += frameSeconds * timeScale;
        }

        internal static void Reset()
        {
            timeValue = unscaledValue = 0;
            deltaTime = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }

    public enum TouchPhase
    {
        Began,
        Ended
    }

    public struct Touch
    {
        public TouchPhase phase { get; internal set; }

        public Vector2 position { get; internal set; }
    }

    public static class Input
    {
        public static int touchCount => Engine.touches.Length;

        public static Touch[] touches => Engine.touches;

        /// <summary>Only "Cancel", the phone's back key, is fed.</summary>
        public static bool GetButtonDown(string buttonName) => buttonName == "Cancel" && Engine.backDown;
    }

    public static class Application
    {
        /// <summary>GAME_DATA_PATH when set, else a GameData folder in the working directory.</summary>
        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Directory.GetCurrentDirectory(), "GameData");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static int targetFrameRate { get; set; }

        public static bool isPlaying => true;

        /// <summary>
        /// Only prints the address, while Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("Application.OpenURL " + url);

        /// <summary>Sends OnApplicationQuit and ends the run.</summary>
        public static void Quit() => Engine.Quit();
    }

    public static class Debug
    {
        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    public static class Resources
    {
        /// <summary>Objects of the loaded scenes, inactive ones too.</summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object =>
            Engine.SceneObjects().SelectMany(go => go.components).OfType<T>().Where(c => !c.destroyed).ToArray();

        /// <summary>No asset bundles are packed here.</summary>
        public static T Load<T>(string path) where T : Object => null;
    }

    public enum ScreenOrientation
    {
        Portrait,
        PortraitUpsideDown,
        LandscapeLeft,
        LandscapeRight
    }

    public static class Screen
    {
        public static ScreenOrientation orientation { get; set; }
    }

    /// <summary>Hands each call to the active social platform.</summary>
    public static class Social
    {
        /// <summary>
        /// Null until assigned, so each call below throws until then, while Unity falls back to its
        /// built-in local platform.
        /// </summary>
        public static ISocialPlatform Active { get; set; }

        public static ILocalUser localUser => Active.localUser;

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) =>
            Active.ReportProgress(achievementID, progress, callback);

        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);

        public static void LoadAchievements(Action<IAchievement[]> callback) => Active.LoadAchievements(callback);

        public static void ShowAchievementsUI() => Active.ShowAchievementsUI();

        public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type[] Types;

        public RequireComponent(Type requiredComponent, Type requiredComponent2 = null, Type requiredComponent3 = null) =>
            Types = new[] { requiredComponent, requiredComponent2, requiredComponent3 }.Where(t => t != null).ToArray();
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class FormerlySerializedAsAttribute : Attribute
    {
        /// <summary>
        /// The old name is dropped and no oldName property is kept, unlike Unity's attribute.
        /// </summary>
        public FormerlySerializedAsAttribute(string oldName)
        {
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void LoadAchievements(Action<IAchievement[]> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }

    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface IAchievement
    {
        string id { get; }
        double percentCompleted { get; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>Inside a frame, the scene is replaced at the frame's end.</summary>
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);

        public static void LoadScene(int sceneBuildIndex) => Engine.LoadScene(sceneBuildIndex);

        /// <summary>Progress climbs to 0.9 and holds there while allowSceneActivation is false.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName) => Engine.LoadSceneAsync(sceneName);

        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.activeSceneIndex };
    }
}
