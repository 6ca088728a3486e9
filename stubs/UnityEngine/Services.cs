// Stand-in for the Unity engine's services: time, log, application, screen, input, PlayerPrefs, Resources,
// assets (TextAsset, Sprite, Material, Font) and the web calls (WWW, WWWForm, Ping).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            string line = message?.ToString();
            Host.log.Add(line);
            if (Echo) Console.WriteLine(line);
        }

        // Whether the log is printed as well as kept.
        public static bool Echo = true;
    }

    public static class Application
    {
        public static void LoadLevel(int index) { Host.RequestLevel(index); }
        /// <summary>
        /// Only logs the address; Unity opens it in the browser.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1280 by 720 unless set here; in Unity these are read-only and give the real
        /// display size.
        /// </summary>
        public static int width = 1280;
        public static int height = 720;
    }

    public static class TouchScreenKeyboard
    {
        /// <summary>
        /// Always false; Unity reports true while the touch keyboard is on screen.
        /// </summary>
        public static bool visible { get { return false; } }
    }

    // The mouse, as the host sets it for each frame.
    public static class Input
    {
        static bool held, down, up;
        public static Vector3 mousePosition { get; private set; }
        /// <summary>
        /// Only button 0 is tracked; other buttons always read as up, unlike Unity.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }

        public static void Set(Vector3 position, bool pressed)
        {
            mousePosition = position;
            down |= pressed && !held;
            up |= !pressed && held;
            held = pressed;
        }

        internal static void EndFrame() { down = up = false; }
    }

    // Kept in a file, in the folder that the setting UNITY_PLAYERPREFS (or PlayerPrefs.folder) names.
    public static class PlayerPrefs
    {
        static string _folder = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS") ?? Path.Combine(AppContext.BaseDirectory, "PlayerPrefs");
        static Dictionary<string, string> values;

        public static string folder
        {
            get { return _folder; }
            set { _folder = value; values = null; }
        }

        static string FilePath { get { return Path.Combine(_folder, "playerprefs.json"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
                return values;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static string GetString(string key) { return Values.TryGetValue(key, out var v) ? v : ""; }
        /// <summary>
        /// Kept in memory until Save writes the file; Unity also writes the prefs when the
        /// application quits.
        /// </summary>
        public static void SetString(string key, string value) { Values[key] = value; }

        public static void Save()
        {
            Directory.CreateDirectory(_folder);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Sprite : Object { }

    public class Font : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public void SetColor(string name, Color color) { colors[name] = color; }
        public Color GetColor(string name) { colors.TryGetValue(name, out var c); return c; }
    }

    // The game's Resources folder, shipped beside the program; prefabs the host registers are served first.
    public static class Resources
    {
        static readonly string[] images = { ".png", ".jpg" };
        static readonly string[] texts = { ".xml", ".txt", ".json", ".bytes" };

        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static Object Load(string path, Type systemTypeInstance)
        {
            var prefab = Host.Prefab(path);
            if (prefab is GameObject g && typeof(Component).IsAssignableFrom(systemTypeInstance)) return g.GetComponent(systemTypeInstance);
            if (prefab != null) return systemTypeInstance.IsInstanceOfType(prefab) ? prefab : null;
            string file = Path.Combine(Root, path);
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                var found = texts.Select(e => file + e).FirstOrDefault(File.Exists);
                if (found != null) return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(found) };
            }
            if (systemTypeInstance.IsAssignableFrom(typeof(Sprite)) && images.Any(e => File.Exists(file + e)))
                return new Sprite { name = Path.GetFileName(path) };
            if (systemTypeInstance.IsAssignableFrom(typeof(AnimationClip)) && File.Exists(file + ".anim"))
                return new AnimationClip { name = Path.GetFileName(path) };
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string file = Path.Combine(Root, path);
            // Only .png and .jpg files are gathered; Unity loads every asset at the path that
            // matches T.
            var found = Directory.Exists(file) ? Directory.GetFiles(file).Where(f => images.Contains(Path.GetExtension(f)))
                : images.Select(e => file + e).Where(File.Exists);
            return found.Select(f => Load(Path.ChangeExtension(Path.GetRelativePath(Root, f), null), typeof(T))).OfType<T>().ToArray();
        }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
    }

    // A web call over HttpClient, which honours the standard proxy setting (http_proxy).
    public class WWW
    {
        readonly Task<(string text, string error)> call;

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form)
        {
            call = Send(url, form);
        }

        static int pending;

        // Whether a web call is still on its way.
        public static bool anyPending { get { return pending > 0; } }

        static async Task<(string, string)> Send(string url, WWWForm form)
        {
            System.Threading.Interlocked.Increment(ref pending);
            try
            {
                // Each call gives up after 10 seconds; Unity's WWW sets no such limit.
                using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) })
                {
                    var answer = form == null ? await client.GetAsync(url) : await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
                    string text = await answer.Content.ReadAsStringAsync();
                    return (text, answer.IsSuccessStatusCode ? null : (int)answer.StatusCode + " " + answer.ReasonPhrase);
                }
            }
            catch (Exception e)
            {
                return ("", e.GetBaseException().Message);
            }
            finally { System.Threading.Interlocked.Decrement(ref pending); }
        }

        public bool isDone { get { return call.IsCompleted; } }
        public string text { get { return isDone ? call.Result.text : ""; } }
        public string error { get { return isDone ? call.Result.error : null; } }
    }

    // There is no network device here: a ping never answers.
    public class Ping
    {
        public Ping(string address) { }
        public bool isDone { get { return false; } }
    }
}
