// Stand-in for Unity's Time, Application, Screen, Debug, QualitySettings, WWW, Input, Gizmos, GUI and SceneManager (engine not available here).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public enum RuntimePlatform
    {
        WindowsPlayer = 2,
        IPhonePlayer = 8,
        Android = 11
    }

    public static class Application
    {
        /// <summary>
        /// Fixed in this stub; Unity reads these from the player settings.
        /// </summary>
        public static string version => "1.0";
        public static string bundleIdentifier => "com.ObtaNix.SwitchMe";
        public static RuntimePlatform platform => Engine.Platform;
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static int targetFrameRate { get; set; } = -1;

        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(Engine.DataPath);
                return Engine.DataPath;
            }
        }

        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
        public static void Quit() => Engine.QuitRequested = true;
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 720×1280 screen here, unlike Unity's real display size.
        /// </summary>
        public static int width => 720;
        public static int height => 1280;
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
        public static int antiAliasing { get; set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);

        // Every exception caught by the engine (callbacks, coroutines, listeners) ends here and is counted.
        public static void LogException(Exception exception)
        {
            Engine.ExceptionCount++;
            Console.Error.WriteLine("Exception: " + exception);
        }
    }

    // Reads a local file at once (file:// URLs or plain paths).
    public class WWW
    {
        public WWW(string url)
        {
            string path = url.StartsWith("file://") ? url.Substring(7) : url;
            // A missing file gives empty text here, with no error set as Unity's WWW does.
            text = File.Exists(path) ? File.ReadAllText(path) : "";
        }

        public string text { get; }
        public bool isDone => true;

        // The file was read whole at once: nothing is held.
        public void Dispose()
        {
        }
    }

    public enum KeyCode
    {
        Escape = 27
    }

    // Fed by Engine.Touch / Release / Back; the back key lasts for the next frame.
    public static class Input
    {
        public static Vector3 mousePosition => Engine.mousePosition;
        public static bool GetMouseButton(int button) => button == 0 && Engine.mouseHeld;
        public static bool GetKeyDown(KeyCode key) => key == KeyCode.Escape && Engine.escapeDown;
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    public class GUIStyle
    {
        public GUIStyle(string styleName) { }
        public int fontSize { get; set; }
    }

    // Nothing is drawn: a button is "pressed" once when the host pressed a label its text starts with.
    public static class GUI
    {
        public static bool Button(Rect position, string text, GUIStyle style)
        {
            if (Engine.inGui)
            {
                int i = Engine.guiLabels.FindIndex(label => text.StartsWith(label, StringComparison.Ordinal));
                if (i >= 0)
                {
                    Engine.guiLabels.RemoveAt(i);
                    return true;
                }
            }
            return false;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    // Loads happen at the start of the next frame, in the order asked; unloading destroys the scene's objects at the end of the frame.
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => Engine.QueueLoad(sceneBuildIndex, mode);

        /// <summary>
        /// An unknown scene name is silently ignored here; Unity logs an error.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            int index = Engine.SceneIndex(sceneName);
            if (index >= 0)
            {
                Engine.QueueLoad(index, mode);
            }
        }

        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex)
        {
            Engine.Unload(sceneBuildIndex);
            return new AsyncOperation();
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(Engine.SceneIndex(sceneName));
    }
}
