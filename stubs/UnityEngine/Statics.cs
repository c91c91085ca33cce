// Engine stand-in (UnityEngine): the static services the game calls: Time (simulated frames), Input (fed by
// the typed commands), Screen, Application (scene loads through the host), Debug, PlayerPrefs (kept in a
// file), Resources (the table the game registers) and GL (drawing is headless: calls are accepted).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float timeScale = 1f;
        public static float timeSinceLevelLoad { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float frame)
        {
            frameCount++;
            realtimeSinceStartup += frame;
            deltaTime = frame * timeScale;
            time += deltaTime;
            timeSinceLevelLoad += deltaTime;
        }
        internal static void LevelLoaded() { timeSinceLevelLoad = 0; }
        internal static void Reset()
        {
            deltaTime = time = timeSinceLevelLoad = realtimeSinceStartup = 0;
            timeScale = 1f;
            frameCount = 0;
        }
    }

    public static class Input
    {
        static readonly HashSet<string> pending = new HashSet<string>(), down = new HashSet<string>();
        static bool mousePending, mouseDown;
        public static Vector3 mousePosition { get; private set; }

        internal static void Press(string button) { pending.Add(button); }
        internal static void Click(float x, float y) { mousePosition = new Vector3(x, y, 0); mousePending = true; }
        internal static void BeginFrame()
        {
            down.UnionWith(pending);
            pending.Clear();
            mouseDown = mousePending;
            mousePending = false;
        }
        internal static void EndFrame() { down.Clear(); mouseDown = false; }
        internal static void Reset() { pending.Clear(); down.Clear(); mousePending = mouseDown = false; mousePosition = Vector3.zero; }

        public static bool GetButtonDown(string name) { return down.Contains(name); }
        /// <summary>
        /// Gives the same answer as GetButtonDown, so a button reads true only in the frame its
        /// press arrives, unlike Unity, where GetButton stays true for every frame the button is
        /// held.
        /// </summary>
        public static bool GetButton(string name) { return down.Contains(name); }
        /// <summary>
        /// Only button 0 can ever report a press in this stub, since a click carries no button
        /// number; Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        // An axis named as a button with `key` stands at 1 for that frame.
        public static float GetAxis(string name) { return down.Contains(name) ? 1f : 0f; }
        public static float GetAxisRaw(string name) { return GetAxis(name); }
    }

    public static class Screen
    {
        /// <summary>
        /// Always 1024 by 768 in this stub, unlike Unity, which reports the actual window size.
        /// </summary>
        public static int width { get { return 1024; } }
        public static int height { get { return 768; } }
    }

    public static class Application
    {
        public static string loadedLevelName { get; internal set; }
        public static bool isLoadingLevel { get { return Host.pendingLoads.Count > 0; } }
        /// <summary>
        /// Fixed here to a running player outside the editor, whereas Unity reports the context the
        /// game really runs in.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static void LoadLevel(string name) { Host.RequestLoad(name, false, false); }
        public static void LoadLevelAdditive(string name) { Host.RequestLoad(name, true, false); }
        public static AsyncOperation LoadLevelAsync(string name) { return Host.RequestLoad(name, false, true); }
        public static AsyncOperation LoadLevelAdditiveAsync(string name) { return Host.RequestLoad(name, true, true); }
        public static void OpenURL(string url) { Host.Log("[open url] " + url); }
        public static void Quit() { Host.Quit(); }
    }

    public static class Debug
    {
        public static void Log(object message) { Host.Log(message == null ? "Null" : message.ToString()); }
        public static void LogWarning(object message) { Host.Log("[warning] " + message); }
        public static void LogError(object message) { Host.Log("[error] " + message); }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string FilePath
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), "UnityPlayerPrefs.txt"); }
        }
        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        int eq = line.IndexOf('=');
                        if (eq > 0) values[line.Substring(0, eq)] = line.Substring(eq + 1);
                    }
                return values;
            }
        }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static string GetString(string key) { string v; return Values.TryGetValue(key, out v) ? v : string.Empty; }
        /// <summary>
        /// Each SetString rewrites the whole file at once, unlike Unity, which holds changes in
        /// memory until PlayerPrefs.Save or quit.
        /// </summary>
        public static void SetString(string key, string value)
        {
            Values[key] = value;
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            var lines = new List<string>();
            foreach (KeyValuePair<string, string> kv in Values) lines.Add(kv.Key + "=" + kv.Value);
            File.WriteAllLines(FilePath, lines);
        }
        internal static void Forget() { values = null; }
    }

    public static class Resources
    {
        public static Object Load(string path) { return Host.LoadResource(path); }
        public static Object Load(string path, Type type)
        {
            Object o = Host.LoadResource(path);
            return o != null && type.IsInstanceOfType(o) ? o : null;
        }
    }

    public static class GL
    {
        public const int TRIANGLES = 4, QUADS = 7, LINES = 1;
        public static void Begin(int mode) { }
        public static void End() { }
        public static void Color(Color c) { }
        public static void Vertex(Vector3 v) { }
        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void MultMatrix(Matrix4x4 m) { }
    }
}
