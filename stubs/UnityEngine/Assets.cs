// Stand-in for the engine's assets, preferences, application and scene loading: files in the working directory, loads only logged.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly string m_Text;

        public TextAsset(string text) { m_Text = text; }

        public string text => m_Text;
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(TextAsset))
            {
                // Unity loads from the build's Resources folders; this stub reads
                // Assets/Resources/<path>.txt, searching from the working directory upward.
                for (DirectoryInfo dir = new DirectoryInfo(Directory.GetCurrentDirectory()); dir != null; dir = dir.Parent)
                {
                    string file = Path.Combine(dir.FullName, "Assets", "Resources", path + ".txt");
                    if (File.Exists(file)) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) } as T;
                }
                return null;
            }
            // Any path gives a sprite here, even one with no asset behind it, where Unity gives
            // null.
            if (typeof(T) == typeof(Sprite)) return new Sprite { name = path } as T;
            return null;
        }
    }

    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.txt";

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Read().TryGetValue(key, out string v) && v.StartsWith("int:") && int.TryParse(v.Substring(4), NumberStyles.Integer, CultureInfo.InvariantCulture, out int r) ? r : defaultValue;
        }

        public static void SetInt(string key, int value) { Set(key, "int:" + value.ToString(CultureInfo.InvariantCulture)); }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Read().TryGetValue(key, out string v) && v.StartsWith("float:") && float.TryParse(v.Substring(6), NumberStyles.Float, CultureInfo.InvariantCulture, out float r) ? r : defaultValue;
        }

        public static void SetFloat(string key, float value) { Set(key, "float:" + value.ToString("R", CultureInfo.InvariantCulture)); }

        public static bool HasKey(string key) { return Read().ContainsKey(key); }

        private static void Set(string key, string typedValue)
        {
            Dictionary<string, string> prefs = Read();
            prefs[key] = typedValue;
            Write(prefs);
        }

        private static Dictionary<string, string> Read()
        {
            Dictionary<string, string> prefs = new Dictionary<string, string>();
            string file = Path.Combine(Directory.GetCurrentDirectory(), FileName);
            if (!File.Exists(file)) return prefs;
            foreach (string line in File.ReadAllLines(file))
            {
                int eq = line.LastIndexOf('=');
                if (eq > 0) prefs[line.Substring(0, eq)] = line.Substring(eq + 1);
            }
            return prefs;
        }

        private static void Write(Dictionary<string, string> prefs)
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> p in prefs) lines.Add(p.Key + "=" + p.Value);
            File.WriteAllLines(Path.Combine(Directory.GetCurrentDirectory(), FileName), lines);
        }
    }

    public static class Application
    {
        /// <summary>
        /// Unity gives a per-application user data folder; this stub gives the working directory.
        /// </summary>
        public static string persistentDataPath => Directory.GetCurrentDirectory();
        public static string bundleIdentifier { get; set; } = "com.example.survival";
        public static string companyName { get; set; } = "ExampleCompany";

        public static void OpenURL(string url) { Host.Log("OpenURL " + url); }

        public static void Quit() { Host.Quit(); }

        public static void CaptureScreenshot(string path, int superSize = 0)
        {
            int scale = Math.Max(1, superSize);
            // The PNG is a blank texture of the screen's size, not the rendered screen as in
            // Unity.
            Texture2D shot = new Texture2D(Math.Max(1, Screen.width * scale), Math.Max(1, Screen.height * scale));
            File.WriteAllBytes(path, shot.EncodeToPNG());
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public float progress { get; private set; }
        public bool isDone { get; private set; }

        internal void Step()
        {
            if (isDone) return;
            // Progress rises by a quarter per host step, so every load finishes after exactly four
            // steps.
            progress = Math.Min(1f, progress + 0.25f);
            isDone = progress >= 1f;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static int lastLoaded = -1;
        public static List<int> loaded = new List<int>();
        private static readonly List<(AsyncOperation op, int index)> pending = new List<(AsyncOperation, int)>();

        public static void LoadScene(int sceneBuildIndex)
        {
            Host.Log("LoadScene " + sceneBuildIndex);
            // Unlike Unity, no scene is loaded; the index is only recorded.
            Record(sceneBuildIndex);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            Host.Log("LoadSceneAsync " + sceneBuildIndex);
            AsyncOperation op = new AsyncOperation();
            pending.Add((op, sceneBuildIndex));
            return op;
        }

        internal static void Step()
        {
            foreach ((AsyncOperation op, int index) in pending.ToArray())
            {
                op.Step();
                if (op.isDone) Record(index);
            }
            pending.RemoveAll(p => p.op.isDone);
        }

        internal static void Reset()
        {
            lastLoaded = -1;
            loaded.Clear();
            pending.Clear();
        }

        private static void Record(int index)
        {
            lastLoaded = index;
            loaded.Add(index);
        }
    }
}
