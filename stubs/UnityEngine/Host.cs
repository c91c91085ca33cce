// Engine stand-in (UnityEngine): the headless host. It keeps the live objects, runs Unity's frame order in
// fixed simulated frames, loads the scenes and resources the game registers, and reads the typed commands.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Something the host's `look` command shows (a text, a button, a bar).</summary>
    public interface IShownOnScreen { string ShownText { get; } }

    /// <summary>An EZ GUI control the host's `click` and `drag` commands reach.</summary>
    public interface IHostControl
    {
        void HostClick();
        bool HostDrag(GameObject target);
    }

    public static class Host
    {
        /// <summary>
        /// Every Step moves game time forward by exactly this amount, whatever real time passes,
        /// whereas Unity's frame time follows the real clock.
        /// </summary>
        public const float FrameTime = 0.02f;
        public static TextWriter Out = Console.Out;
        public static readonly List<string> Errors = new List<string>();
        public static bool QuitRequested { get; private set; }
        public static readonly Dictionary<string, int> ExecutionOrder = new Dictionary<string, int>();
        /// <summary>The project's layer names and numbers, as its settings held them.</summary>
        public static readonly Dictionary<string, int> Layers = new Dictionary<string, int>();

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> pendingAwake = new List<Component>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<string> sceneOrder = new List<string>();
        internal static readonly List<AsyncOperation> pendingLoads = new List<AsyncOperation>();
        internal static readonly List<string> loadedScenes = new List<string>();
        internal static readonly Dictionary<string, Func<Object>> resources = new Dictionary<string, Func<Object>>();
        static readonly Dictionary<string, Object> loadedResources = new Dictionary<string, Object>();
        static int deferAwake;
        static string building;
        internal static string BuildingScene { get { return building ?? Application.loadedLevelName; } }

        // ---------------- registration (the game's scene builders and resource table) ----------------
        public static void RegisterScene(string name, Action build)
        {
            if (!scenes.ContainsKey(name)) sceneOrder.Add(name);
            scenes[name] = build;
        }
        public static void RegisterResource(string path, Func<Object> load) { resources[path] = load; }
        internal static Object LoadResource(string path)
        {
            Object o;
            if (loadedResources.TryGetValue(path, out o) && o) return o;
            Func<Object> load;
            if (!resources.TryGetValue(path, out load)) return null;
            deferAwake++;
            o = load();
            deferAwake--;
            var go = o as GameObject;
            if (go != null) MakePrefab(go);
            loadedResources[path] = o;
            return o;
        }

        /// <summary>Turns a built hierarchy into a prefab: kept out of the scene, never awoken, only instantiated.</summary>
        internal static GameObject MakePrefab(GameObject go)
        {
            go.isAsset = true;
            objects.Remove(go);
            foreach (Transform child in go.transform.children) MakePrefab(child.gameObject);
            return go;
        }
        /// <summary>Builds a prefab: the components added inside build get no Awake.</summary>
        public static GameObject Prefab(string name, Action<GameObject> build)
        {
            deferAwake++;
            var go = new GameObject(name);
            if (build != null) build(go);
            deferAwake--;
            return MakePrefab(go);
        }

        /// <summary>Clears every object, scene and timer, as a fresh start of the engine.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
            objects.Clear(); pendingAwake.Clear(); pendingDestroy.Clear(); coroutines.Clear();
            pendingLoads.Clear(); loadedScenes.Clear(); loadedResources.Clear(); Errors.Clear();
            Network.Disconnect();
            Time.Reset();
            Input.Reset();
            GUI.Reset();
            PlayerPrefs.Forget();
            Application.loadedLevelName = string.Empty;
            QuitRequested = false;
            deferAwake = 0;
        }

        internal static void Register(GameObject go) { objects.Add(go); }
        internal static GameObject[] LiveObjects() { return objects.Where(o => !o.destroyed && !o.isAsset).ToArray(); }

        internal static Type FindComponentType(string name)
        {
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (a.IsDynamic) continue;
                Type t;
                try { t = a.GetTypes().FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x) && !x.IsAbstract); }
                catch (ReflectionTypeLoadException) { continue; }
                if (t != null) return t;
            }
            return null;
        }

        // ---------------- lifecycle ----------------
        internal static void ComponentAdded(Component c)
        {
            if (deferAwake > 0) pendingAwake.Add(c);
            else TryAwake(c);
        }
        static void FlushPending()
        {
            Component[] list = pendingAwake.ToArray();
            pendingAwake.Clear();
            foreach (Component c in list) TryAwake(c);
        }
        static void TryAwake(Component c)
        {
            GameObject go = c.gameObject;
            // Only activeSelf is checked here and in ActiveBehaviours. A component under an
            // inactive parent therefore still gets Awake and Update in this stub, unlike Unity,
            // which requires the object to be active in the hierarchy.
            if (c.awoken || c.destroyed || go.destroyed || go.isAsset || !go.activeSelf) return;
            c.awoken = true;
            Invoke(c, "Awake", null, false);
            var b = c as Behaviour;
            if (b != null && b.enabled && !c.destroyed) Invoke(c, "OnEnable", null, false);
        }
        internal static void SetActive(GameObject go, bool value)
        {
            if (go.activeSelf == value) return;
            go.activeSelf = value;
            if (go.destroyed || go.isAsset || !objects.Contains(go)) return;
            foreach (Component c in go.components.ToArray())
            {
                if (value && !c.awoken) { if (deferAwake > 0) pendingAwake.Add(c); else TryAwake(c); continue; }
                var b = c as Behaviour;
                if (b != null && b.enabled && c.awoken) Invoke(c, value ? "OnEnable" : "OnDisable", null, false);
            }
            if (!value) foreach (Coroutine co in coroutines) if (co.owner.gameObject == go) co.done = true;
        }

        internal static void Destroy(Object obj, bool immediate)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            if (immediate) DestroyNow(obj);
            else if (!pendingDestroy.Contains(obj)) pendingDestroy.Add(obj);
        }
        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            var go = obj as GameObject;
            if (go != null)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray()) DestroyComponent(c);
                go.destroyed = true;
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                objects.Remove(go);
                return;
            }
            var comp = obj as Component;
            if (comp != null) { DestroyComponent(comp); comp.gameObject.components.Remove(comp); }
            else obj.destroyed = true;
        }
        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            var b = c as Behaviour;
            if (c.awoken && b != null && b.enabled && c.gameObject.activeSelf) Invoke(c, "OnDisable", null, false);
            if (c.awoken) Invoke(c, "OnDestroy", null, false);
            c.destroyed = true;
        }

        // ---------------- messages by name ----------------
        static readonly Dictionary<string, MethodInfo[]> methodCache = new Dictionary<string, MethodInfo[]>();
        static MethodInfo[] FindMethods(Type type, string name)
        {
            string key = type.FullName + "::" + name;
            MethodInfo[] found;
            if (methodCache.TryGetValue(key, out found)) return found;
            var list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsAbstract && !list.Any(x => x.GetBaseDefinition() == m.GetBaseDefinition()))
                        list.Add(m);
                if (list.Count > 0) break;
            }
            found = list.ToArray();
            methodCache[key] = found;
            return found;
        }

        /// <summary>Calls the named method (any access, base classes too); an IEnumerator result runs as a coroutine.</summary>
        internal static bool Invoke(object target, string name, object arg, bool hasArg)
        {
            MethodInfo[] ms = FindMethods(target.GetType(), name);
            if (ms.Length == 0) return false;
            MethodInfo m = ms.FirstOrDefault(x => x.GetParameters().Length == (hasArg ? 1 : 0)) ?? ms[0];
            ParameterInfo[] ps = m.GetParameters();
            object[] args = new object[0];
            if (ps.Length == 1)
            {
                object a = arg;
                Type pt = ps[0].ParameterType;
                if (a == null && pt.IsValueType) a = Activator.CreateInstance(pt);
                else if (a != null && !pt.IsInstanceOfType(a) && a is IConvertible && !pt.IsEnum) a = Convert.ChangeType(a, pt, CultureInfo.InvariantCulture);
                else if (a != null && pt.IsEnum && !pt.IsInstanceOfType(a)) a = Enum.ToObject(pt, a);
                args = new object[] { a };
            }
            try
            {
                object result = m.Invoke(target, args);
                var routine = result as IEnumerator;
                var mb = target as MonoBehaviour;
                if (routine != null && mb != null) StartCoroutine(mb, routine);
            }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
            return true;
        }
        internal static void LogException(Exception e)
        {
            string line = e.GetType().Name + ": " + e.Message;
            Errors.Add(line + "\n" + e.StackTrace);
            Out.WriteLine("[exception] " + line);
            string frame = (e.StackTrace ?? string.Empty).Split('\n').FirstOrDefault();
            if (!string.IsNullOrEmpty(frame)) Out.WriteLine("    " + frame.Trim());
        }
        public static void Log(string line) { Out.WriteLine(line); }

        // ---------------- coroutines ----------------
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Advance(co);
            return co;
        }
        internal static void StopCoroutines(MonoBehaviour owner, string name)
        {
            // When a name is given, this stub stops nothing, whereas Unity's StopCoroutine with a
            // name stops the coroutines started from that method name.
            if (name != null) return; // only coroutines started by name can be stopped by name
            foreach (Coroutine co in coroutines) if (co.owner == (object)owner) co.done = true;
        }
        static void Advance(Coroutine co)
        {
            co.lastFrame = Time.frameCount;
            try
            {
                if (co.done || !co.routine.MoveNext()) { Finish(co); return; }
            }
            catch (Exception e) { LogException(e); Finish(co); return; }
            co.waitFor = co.routine.Current;
            var w = co.waitFor as WaitForSeconds;
            if (w != null) co.resumeAt = Time.time + w.seconds;
            var child = co.waitFor as Coroutine;
            if (child != null) { if (child.done) co.waitFor = null; else child.parent = co; }
        }
        static void Finish(Coroutine co)
        {
            co.done = true;
            Coroutine parent = co.parent;
            if (parent != null && !parent.done && parent.waitFor == co) Advance(parent);
        }
        static bool Ready(Coroutine co)
        {
            object w = co.waitFor;
            if (w == null) return true;
            if (w is WaitForSeconds) return Time.time >= co.resumeAt;
            if (w is Coroutine) return ((Coroutine)w).done;
            if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
            return true;
        }
        static void StepCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (!co.owner || !co.owner.gameObject.activeSelf) { co.done = true; continue; }
                if (co.lastFrame == Time.frameCount || !Ready(co)) continue;
                Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // ---------------- the frame ----------------
        static Behaviour[] ActiveBehaviours()
        {
            var list = new List<Behaviour>();
            foreach (GameObject go in LiveObjects())
            {
                if (!go.activeSelf) continue;
                foreach (Component c in go.components) { var b = c as Behaviour; if (b != null && b.enabled && b.awoken && !b.destroyed) list.Add(b); }
            }
            if (ExecutionOrder.Count > 0)
                return list.OrderBy(b => { int o; return ExecutionOrder.TryGetValue(b.GetType().Name, out o) ? o : 0; }).ToArray();
            return list.ToArray();
        }
        static bool StillActive(Behaviour b) { return !b.destroyed && b.enabled && b.gameObject.activeSelf && !b.gameObject.destroyed; }

        /// <summary>Runs one frame in Unity's order.</summary>
        public static void Step()
        {
            // Online, frames keep pace with real time so that both instances move together.
            if (Network.peerType != NetworkPeerType.Disconnected) System.Threading.Thread.Sleep((int)(FrameTime * 1000));
            Network.Pump();
            Time.Advance(FrameTime);
            Input.BeginFrame();
            Behaviour[] bs = ActiveBehaviours();
            foreach (Behaviour b in bs)
                if (b is MonoBehaviour && !b.started && StillActive(b)) { b.started = true; Invoke(b, "Start", null, false); }
            foreach (Behaviour b in bs) if (b.started && StillActive(b)) Invoke(b, "Update", null, false);
            StepCoroutines();
            foreach (Behaviour b in bs) if (b.started && StillActive(b)) Invoke(b, "LateUpdate", null, false);
            GUI.BeginPass();
            // OnGUI runs once per frame here, whereas Unity calls it once for each GUI event, with
            // at least a layout and a repaint call every frame.
            foreach (Behaviour b in ActiveBehaviours()) if (b.started && b is MonoBehaviour) Invoke(b, "OnGUI", null, false);
            GUI.EndPass();
            foreach (Behaviour b in ActiveBehaviours()) if (b.started && b.GetComponent<Camera>() != null) Invoke(b, "OnPostRender", null, false);
            EndOfFrame();
            Input.EndFrame();
        }
        static void EndOfFrame()
        {
            Object[] dead = pendingDestroy.ToArray();
            pendingDestroy.Clear();
            foreach (Object o in dead) DestroyNow(o);
            foreach (AsyncOperation op in pendingLoads.ToArray())
            {
                if (--op.framesLeft > 0) continue;
                pendingLoads.Remove(op);
                DoLoad(op.sceneName, op.additive);
                op.isDone = true;
            }
        }

        internal static AsyncOperation RequestLoad(string name, bool additive, bool async)
        {
            // A plain load counts 1 down to 0 at the end of the frame that asks for it and loads
            // there. An async one loads at the tenth end of frame. That is a fixed delay, whereas
            // Unity's async load takes as long as the loading itself.
            var op = new AsyncOperation { sceneName = name, additive = additive, framesLeft = async ? 10 : 1 };
            if (!scenes.ContainsKey(name))
            {
                Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
                op.isDone = true;
                return op;
            }
            pendingLoads.Add(op);
            return op;
        }
        /// <summary>Loads a registered scene now (the start's first scene).</summary>
        public static void LoadNow(string name) { DoLoad(name, false); }
        static void DoLoad(string name, bool additive)
        {
            if (!additive)
            {
                foreach (GameObject go in LiveObjects())
                    if (go.transform.parent == null && !go.persistent) DestroyNow(go);
                loadedScenes.Clear();
                Application.loadedLevelName = name;
                Time.LevelLoaded();
            }
            loadedScenes.Add(name);
            building = name;
            Out.WriteLine("[scene] " + name + (additive ? " (additive)" : string.Empty));
            deferAwake++;
            try { scenes[name](); }
            catch (Exception e) { LogException(e); }
            deferAwake--;
            building = null;
            FlushPending();
            // OnLevelWasLoaded gets the scene's place in registration order, whereas Unity passes
            // the scene's index in the build settings.
            if (!additive)
                foreach (Behaviour b in ActiveBehaviours()) Invoke(b, "OnLevelWasLoaded", sceneOrder.IndexOf(name), true);
        }

        /// <summary>Sends a message to every active script, as the engine does with network events.</summary>
        internal static void BroadcastAll(string name, object arg, bool hasArg)
        {
            foreach (Behaviour b in ActiveBehaviours()) if (b is MonoBehaviour) Invoke(b, name, arg, hasArg);
        }

        internal static void Quit() { QuitRequested = true; Out.WriteLine("[quit]"); }

        // ---------------- typed commands ----------------
        public static void Run(TextReader input)
        {
            string line;
            while (!QuitRequested && (line = input.ReadLine()) != null) Command(line);
        }

        static void Wait(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameTime - 1e-4);
            for (int i = 0; i < frames && !QuitRequested; i++) Step();
        }

        public static void Command(string line)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) return;
            int sp = line.IndexOf(' ');
            string cmd = sp < 0 ? line : line.Substring(0, sp);
            string rest = sp < 0 ? string.Empty : line.Substring(sp + 1).Trim();
            switch (cmd)
            {
                case "wait":
                    float s;
                    if (float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out s)) Wait(s);
                    else Out.WriteLine("usage: wait SECONDS");
                    break;
                case "click":
                    IHostControl control = FindControl(Unquote(rest));
                    if (control == null) Out.WriteLine("no active control named " + Unquote(rest));
                    else { control.HostClick(); Step(); }
                    break;
                case "drag":
                    string[] names = SplitArgs(rest);
                    IHostControl dragged = names.Length == 2 ? FindControl(names[0]) : null;
                    GameObject target = names.Length == 2 ? GameObject.Find(names[1]) : null;
                    if (dragged == null || target == null) Out.WriteLine("usage: drag NAME TARGET (both active objects)");
                    else if (!dragged.HostDrag(target)) Out.WriteLine(names[0] + " cannot be dragged");
                    else Step();
                    break;
                case "gui": GUI.pendingButton = Unquote(rest); Step(); break;
                case "type": GUI.pendingText = rest; Step(); break;
                case "key":
                    foreach (string button in SplitArgs(rest)) Input.Press(button);
                    Step();
                    break;
                case "mouse":
                    string[] xy = SplitArgs(rest);
                    float x, y;
                    if (xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
                        && float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y)) { Input.Click(x, y); Step(); }
                    else Out.WriteLine("usage: mouse X Y");
                    break;
                case "look": Look(); break;
                case "quit": Quit(); break;
                default: Out.WriteLine("unknown command: " + cmd + " (wait, click, drag, gui, type, key, mouse, look, quit)"); break;
            }
        }

        static string Unquote(string s) { s = s.Trim(); return s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"' ? s.Substring(1, s.Length - 2) : s; }
        static string[] SplitArgs(string s)
        {
            var parts = new List<string>();
            int i = 0;
            while (i < s.Length)
            {
                if (s[i] == ' ') { i++; continue; }
                int end;
                if (s[i] == '"') { end = s.IndexOf('"', i + 1); if (end < 0) end = s.Length; parts.Add(s.Substring(i + 1, end - i - 1)); i = end + 1; }
                else { end = s.IndexOf(' ', i); if (end < 0) end = s.Length; parts.Add(s.Substring(i, end - i)); i = end; }
            }
            return parts.ToArray();
        }

        /// <summary>
        /// The control on the active object NAME, or else the one whose shown text is NAME; "NAME#2" is the
        /// second of those.
        /// </summary>
        static bool InView(Camera view, Vector3 p)
        {
            Vector3 v = view.WorldToViewportPoint(p);
            return v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1;
        }

        static IHostControl FindControl(string name)
        {
            int nth = 1, hash = name.LastIndexOf('#');
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out nth)) name = name.Substring(0, hash);
            else nth = 1;
            var byName = new List<IHostControl>();
            var byText = new List<IHostControl>();
            foreach (GameObject go in LiveObjects())
            {
                if (!go.activeSelf) continue;
                foreach (Component c in go.components)
                {
                    if (!(c is IHostControl) || c.destroyed) continue;
                    if (go.name == name) byName.Add((IHostControl)c);
                    else if (go.GetComponentsInChildren<Component>().OfType<IShownOnScreen>().Any(t => t.ShownText == "\"" + name + "\"" || t.ShownText == "[" + name + "]"))
                        byText.Add((IHostControl)c);
                }
            }
            List<IHostControl> found = byName.Count > 0 ? byName : byText;
            return nth >= 1 && nth <= found.Count ? found[nth - 1] : null;
        }

        /// <summary>
        /// Prints the loaded scenes and what is on screen; a control's line also holds the texts of its
        /// children.
        /// </summary>
        public static void Look()
        {
            GameObject[] live = LiveObjects();
            Out.WriteLine("scenes: " + string.Join(", ", loadedScenes.Where(n => n == Application.loadedLevelName || live.Any(o => o.scene == n && !o.persistent)).Distinct()));
            // A menu is seen through an orthographic camera: what lies outside its view is off screen.
            Camera view = Camera.main != null && Camera.main.orthographic ? Camera.main : null;
            var printed = new HashSet<GameObject>();
            foreach (GameObject go in live)
            {
                if (!go.activeSelf || printed.Contains(go) || view != null && !InView(view, go.transform.position)) continue;
                if (InList(go.transform.parent)) continue;
                var texts = new List<string>();
                bool control = go.components.Any(c => c is IHostControl && !c.destroyed);
                foreach (GameObject part in control ? Tree(go) : new List<GameObject> { go })
                {
                    if (!part.activeSelf) continue;
                    printed.Add(part);
                    foreach (Component c in part.components)
                    {
                        var shown = c as IShownOnScreen;
                        string text = shown != null && !c.destroyed ? shown.ShownText : null;
                        if (text != null && text != "\"\"") texts.Add(text);
                    }
                }
                if (texts.Count > 0) Out.WriteLine("  " + go.name + ": " + string.Join(" ", texts));
            }
            foreach (string entry in GUI.lastPass) Out.WriteLine("  gui " + entry);
        }
        // Items of a scroll list are shown in the list's own line.
        static bool InList(Transform t)
        {
            return t != null && (t.GetComponent<UIScrollList>() != null || InList(t.parent));
        }
        static List<GameObject> Tree(GameObject go)
        {
            var all = new List<GameObject> { go };
            foreach (Transform child in go.transform.children) all.AddRange(Tree(child.gameObject));
            return all;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object waitFor;
        internal float resumeAt;
        internal int lastFrame;
        internal bool done;
        internal Coroutine parent;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;
        internal bool additive;
        internal int framesLeft;
        public bool isDone { get; internal set; }
    }
}
