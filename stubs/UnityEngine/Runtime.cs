// Stand-in for the Unity engine's runtime services: Time, Input, Screen, Camera, Application,
// PlayerPrefs (kept in a file in the data folder), JsonUtility, Debug and SceneManager.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Input is fed by the host's Touch and Key calls, the time fields are plain settable values,
    /// the screen stays at 1920 by 1080, and OpenURL and Quit print to the console instead of
    /// acting, Quit also flagging the engine.
    /// </summary>
    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime, unscaledDeltaTime, time;

        internal static void Reset()
        {
            timeScale = 1f;
            deltaTime = unscaledDeltaTime = time = 0f;
        }
    }

    public enum KeyCode
    {
        None,
        Escape,
        R
    }

    public static class Input
    {
        public static Vector3 mousePosition;
        static bool held, down, up;
        static KeyCode key;

        /// <summary>
        /// The button number is ignored, so every button reports the one host touch, unlike Unity,
        /// which tracks each button apart.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => down;
        public static bool GetMouseButtonUp(int button) => up;
        public static bool GetKeyDown(string name) => key != KeyCode.None && string.Equals(key.ToString(), name, StringComparison.OrdinalIgnoreCase);
        public static bool GetKey(KeyCode code) => key == code;

        /// <summary>The host's finger: x and y in pixels; down and up last one frame.</summary>
        public static void Touch(float x, float y, bool press, bool release)
        {
            mousePosition = new Vector3(x, y, 0f);
            down = press;
            up = release;
            held = press || (held && !release);
        }

        /// <summary>The host's key, down for one frame.</summary>
        public static void Key(KeyCode code)
        {
            key = code;
        }

        internal static void EndFrame()
        {
            down = up = false;
            key = KeyCode.None;
        }

        internal static void Reset()
        {
            EndFrame();
            held = false;
            mousePosition = Vector3.zero;
        }
    }

    public static class Screen
    {
        public static int width = 1920, height = 1080;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        public static Camera main => Engine.objects.Where(go => go.tag == "MainCamera" && go.activeInHierarchy)
            .Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        // Perspective projection with a vertical field of view, as Unity's cameras use.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = p.z * Mathf.Sin(fieldOfView * Mathf.Deg2Rad / 2f) / Mathf.Cos(fieldOfView * Mathf.Deg2Rad / 2f);
            float aspect = (float)Screen.width / Screen.height;
            return new Vector3(0.5f + p.x / (h * aspect) / 2f, 0.5f + p.y / h / 2f, p.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
        }
    }

    public static class Application
    {
        public static string identifier = "com.example.archery";

        static string dataPath = Environment.GetEnvironmentVariable("ARCHERY_DATA")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "archery");

        /// <summary>Set from the ARCHERY_DATA setting, so each run and test picks its folder.</summary>
        public static string persistentDataPath
        {
            // Unity's persistentDataPath is read-only; here it can be set, and each read creates
            // the folder.
            get => Directory.CreateDirectory(dataPath).FullName;
            set => dataPath = value;
        }

        public static void OpenURL(string url) => Console.WriteLine("[OpenURL] " + url);

        public static void Quit()
        {
            Console.WriteLine("[Application.Quit]");
            Engine.quitting = true;
        }
    }

    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Store store;
        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        static Store Data
        {
            get
            {
                if (store == null)
                    store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
                return store;
            }
        }

        static void Save()
        {
            // Each Set and DeleteAll writes the whole file at once, while Unity's PlayerPrefs
            // reach disk on Save or on quit.
            File.WriteAllText(FilePath, JsonSerializer.Serialize(store));
        }

        internal static void Reload() => store = null;

        public static int GetInt(string key, int defaultValue = 0) => Data.ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Data.floats.TryGetValue(key, out float v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data.strings.TryGetValue(key, out string v) ? v : defaultValue;

        public static void SetInt(string key, int value)
        {
            Data.ints[key] = value;
            Save();
        }

        public static void SetFloat(string key, float value)
        {
            Data.floats[key] = value;
            Save();
        }

        public static void SetString(string key, string value)
        {
            Data.strings[key] = value;
            Save();
        }

        public static void DeleteAll()
        {
            store = new Store();
            Save();
        }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// System.Text.Json here also writes public properties and skips private fields, even those
        /// that Unity's JsonUtility takes through SerializeField.
        /// </summary>
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    /// <summary>Loads take effect at the end of the frame, from the build list the host registers.</summary>
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Engine.pendingScene = sceneBuildIndex;
        public static void LoadScene(string sceneName) => LoadScene(Engine.scenes.FindIndex(s => s.name == sceneName));
        public static void LoadSceneAsync(int sceneBuildIndex) => LoadScene(sceneBuildIndex);
        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };
    }
}
