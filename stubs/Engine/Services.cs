// Stand-in for the game engine's services (UnityEngine): PlayerPrefs kept in a file, Resources,
// scene loading, JsonUtility on System.Text.Json, WWW posting a form with HttpClient, and
// AndroidJavaClass reaching the phone-side stand-in (Phone.cs) by the Java class's name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> values = new Dictionary<string, object>();
        private static string path;

        /// <summary>The file the prefs are kept in, set by the host; null keeps them in memory.</summary>
        public static string FilePath
        {
            get => path;
            set
            {
                path = value;
                values = new Dictionary<string, object>();
                if (path == null || !File.Exists(path)) return;
                foreach (var e in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path)))
                    values[e.Key] = e.Value.ValueKind == JsonValueKind.Number ? e.Value.GetInt32() : e.Value.GetString();
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);

        public static void DeleteAll()
        {
            values.Clear();
            Save();
        }

        /// <summary>
        /// In this stub each set writes the whole file at once, while Unity keeps changes in memory
        /// until PlayerPrefs.Save or the application quits.
        /// </summary>
        private static void Set(string key, object value)
        {
            values[key] = value;
            Save();
        }

        private static void Save()
        {
            if (path != null) File.WriteAllText(path, JsonSerializer.Serialize(values));
        }
    }

    public class TextAsset : Object
    {
        public string text { get; }

        public TextAsset(string text) { this.text = text; }
    }

    public static class Resources
    {
        public static Object Load(string path) => Load(path, typeof(Object));

        /// <summary>A prefab that the host registered, else a text file under Resources beside the build.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            // This stub ignores the type argument and gives a registered prefab or any text file
            // found. Unity returns only an asset of the given type.
            if (Engine.prefabs.TryGetValue(path, out Object prefab)) return prefab;
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string dir = Path.GetDirectoryName(full);
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(full) + ".*").FirstOrDefault() : null;
            return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
        }
    }

    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        /// <summary>
        /// With IncludeFields set, System.Text.Json also writes public properties, which Unity's
        /// JsonUtility skips.
        /// </summary>
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
    }

    /// <summary>Posts the form at once; error is null on success, else says what failed.</summary>
    public class WWW
    {
        public string text { get; }
        public string error { get; }

        /// <summary>
        /// This stub blocks until the response arrives or five seconds pass. Unity's WWW sends in
        /// the background and is polled or yielded on.
        /// </summary>
        public WWW(string url, WWWForm form)
        {
            try
            {
                using HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
                HttpResponseMessage response = client.PostAsync(url, new FormUrlEncodedContent(form.fields)).Result;
                text = response.Content.ReadAsStringAsync().Result;
                if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                error = e.GetBaseException().Message;
            }
        }
    }

    public class AndroidJavaClass
    {
        private readonly Type type;

        public AndroidJavaClass(string className)
        {
            type = typeof(AndroidJavaClass).Assembly.GetType("Phone." + className.Substring(className.LastIndexOf('.') + 1), true);
        }

        public void CallStatic(string methodName, params object[] args) => Call(methodName, args);
        public T CallStatic<T>(string methodName, params object[] args) => (T)Call(methodName, args);

        private object Call(string methodName, object[] args) =>
            type.GetMethod(methodName, BindingFlags.Public | BindingFlags.Static).Invoke(null, args);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Loads at the next frame: what was not kept is destroyed, then the host's builder runs.</summary>
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);
    }
}
