// Engine stand-in (UnityEngine): the object model (Object with Unity's fake null, GameObject, Component,
// Behaviour, MonoBehaviour, Transform), Instantiate as a deep clone, Destroy and the component lookups.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Models engine objects with Unity's fake null: a destroyed object compares equal to null and
    /// converts to false. GameObjects register with Host when built and own a component list whose
    /// first entry is their Transform. Transforms keep local position, rotation and scale and
    /// derive world values through their parents. Instantiate clones in three passes: it copies the
    /// hierarchy, then copies fields with references into the copy remapped, then reports the new
    /// components to Host.
    /// </summary>
    public class Object
    {
        internal bool destroyed;
        string objectName = string.Empty;
        public virtual string name { get { return objectName; } set { objectName = value; } }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return (an || bn) ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && destroyed); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        public static Object Instantiate(Object original) { return Cloner.Clone(original, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, position, rotation); }
        public static void Destroy(Object obj) { Host.Destroy(obj, false); }
        public static void DestroyImmediate(Object obj) { Host.Destroy(obj, true); }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            go.transform.root.gameObject.persistent = true;
        }
        public static Object FindObjectOfType(Type type)
        {
            Object[] all = FindObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in Host.LiveObjects())
            {
                if (!go.activeSelf) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.components) if (type.IsInstanceOfType(c) && !c.destroyed) found.Add(c);
            }
            Array arr = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) arr.SetValue(found[i], i);
            return (Object[])arr;
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    public enum Space { World, Self }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf = true, persistent, isAsset;
        internal readonly string scene = Host.BuildingScene;
        public int layer;
        public string tag = "Untagged";
        public Transform transform { get; private set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            Host.Register(this);
            transform = new Transform();
            Attach(transform);
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public bool active
        {
            get { return activeSelf; }
            set { Host.SetActive(this, value); }
        }
        public void SetActiveRecursively(bool state)
        {
            active = state;
            foreach (Transform child in transform.children.ToArray()) child.gameObject.SetActiveRecursively(state);
        }

        public Component AddComponent(string className)
        {
            Type t = Host.FindComponentType(className);
            return t == null ? null : AddComponent(t);
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type t)
        {
            foreach (RequireComponent req in t.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponentOfType(req.type) == null && !req.type.IsAbstract) AddComponent(req.type);
            var c = (Component)Activator.CreateInstance(t, true);
            Attach(c);
            Host.ComponentAdded(c);
            return c;
        }

        internal Component GetComponentOfType(Type t)
        {
            foreach (Component c in components) if (t.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }
        public T GetComponent<T>() where T : Component { return (T)GetComponentOfType(typeof(T)); }
        public T[] GetComponents<T>() where T : Component
        {
            var list = new List<T>();
            foreach (Component c in components) if (c is T && !c.destroyed) list.Add((T)c);
            return list.ToArray();
        }
        public T GetComponentInChildren<T>() where T : Component
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : null;
        }
        public T[] GetComponentsInChildren<T>() where T : Component
        {
            var list = new List<T>();
            Collect(this, list);
            return list.ToArray();
        }
        static void Collect<T>(GameObject go, List<T> list) where T : Component
        {
            if (!go.activeSelf) return;
            foreach (Component c in go.components) if (c is T && !c.destroyed) list.Add((T)c);
            foreach (Transform child in go.transform.children) Collect(child.gameObject, list);
        }

        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour && !c.destroyed) received |= Host.Invoke(c, methodName, value, true);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in GetComponentsInChildren<MonoBehaviour>()) received |= Host.Invoke(c, methodName, parameter, true);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public NetworkView networkView { get { return GetComponent<NetworkView>(); } }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in Host.LiveObjects()) if (go.activeSelf && go.name == name) return go;
            return null;
        }
    }

    public class Component : Object
    {
        internal bool awoken, started;
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() where T : Component { return gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() where T : Component { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() where T : Component { return gameObject.GetComponentsInChildren<T>(); }
        public void SendMessage(string methodName, SendMessageOptions options) { gameObject.SendMessage(methodName, null, options); }
        public void BroadcastMessage(string methodName, object parameter) { gameObject.BroadcastMessage(methodName, parameter); }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public GUIText guiText { get { return GetComponent<GUIText>(); } }
        public NetworkView networkView { get { return GetComponent<NetworkView>(); } }
        public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (awoken && gameObject.activeSelf && !destroyed) Host.Invoke(this, value ? "OnEnable" : "OnDisable", null, false);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine); }
        public void StopCoroutine(string methodName) { Host.StopCoroutines(this, methodName); }
        public void StopAllCoroutines() { Host.StopCoroutines(this, null); }
        public static void print(object message) { Debug.Log(message); }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 pos = position, scale = lossyScale;
                Quaternion rot = rotation;
                if (parentTransform != null) parentTransform.children.Remove(this);
                parentTransform = value;
                if (value != null) value.children.Add(this);
                position = pos;
                rotation = rot;
                Vector3 ps = value == null ? Vector3.one : value.lossyScale;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
        }
        static float Div(float a, float b) { return b == 0 ? a : a / b; }
        internal void SetParentLocal(Transform p)
        {
            parentTransform = p;
            if (p != null) p.children.Add(this);
        }
        public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
        public Transform GetChild(int i) { return children[i]; }
        public Transform FindChild(string n) { return Find(n); }
        /// <summary>
        /// Only direct children whose name equals n match. Unity also accepts a path such as "a/b"
        /// and walks down the hierarchy; here such a name finds nothing.
        /// </summary>
        public Transform Find(string n)
        {
            foreach (Transform c in children) if (c.name == n && !c.destroyed) return c;
            return null;
        }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        public Vector3 lossyScale
        {
            get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
        }
        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }
        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }
        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale, l = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(Div(l.x, s.x), Div(l.y, s.y), Div(l.z, s.z));
        }
        public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            if (relativeTo == Space.Self) localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
            else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }
        public void RotateAround(Vector3 axis, float angle) { Rotate(axis, angle, Space.World); }
        public void Translate(Vector3 t, Space relativeTo)
        {
            position += relativeTo == Space.Self ? rotation * t : t;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type type;
        public RequireComponent(Type type) { this.type = type; }
    }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RPC : Attribute { }

    /// <summary>Instantiate: a deep copy of a GameObject hierarchy, with references inside it remapped.</summary>
    static class Cloner
    {
        public static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var created = new List<Component>();
            GameObject root = CloneTree(source, map, created);
            root.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component) CopyFields((Component)pair.Key, (Component)pair.Value, map);
            if (position.HasValue) root.transform.position = position.Value;
            if (rotation.HasValue) root.transform.rotation = rotation.Value;
            foreach (Component c in created) Host.ComponentAdded(c);
            return map[original];
        }

        static GameObject CloneTree(GameObject s, Dictionary<Object, Object> map, List<Component> created)
        {
            var d = new GameObject(s.name);
            d.activeSelf = s.activeSelf;
            d.layer = s.layer;
            d.tag = s.tag;
            map[s] = d;
            map[s.transform] = d.transform;
            foreach (Component c in s.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                d.Attach(nc);
                map[c] = nc;
                created.Add(nc);
            }
            foreach (Transform child in s.transform.children)
            {
                GameObject dc = CloneTree(child.gameObject, map, created);
                dc.transform.SetParentLocal(d.transform);
            }
            return d;
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            var ts = src as Transform;
            if (ts != null)
            {
                var td = (Transform)dst;
                td.localPosition = ts.localPosition;
                td.localRotation = ts.localRotation;
                td.localScale = ts.localScale;
                return;
            }
            bool engine = src.GetType().Assembly == typeof(Object).Assembly;
            for (Type t = src.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                bool engineType = engine || t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly && !engineType) continue;
                    // User scripts get only their public fields copied. Unity also copies private
                    // fields marked SerializeField, so the clone leaves those at their constructed
                    // values.
                    if (!engineType && !f.IsPublic) continue;
                    object value;
                    if (CloneValue(f.GetValue(src), map, 0, engineType, out value)) f.SetValue(dst, value);
                }
            }
            var bs = src as Behaviour;
            if (bs != null) ((Behaviour)dst).enabled = bs.enabled;
        }

        static bool CloneValue(object v, Dictionary<Object, Object> map, int depth, bool engineType, out object result)
        {
            result = v;
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum || v.GetType().IsValueType) return true;
            var o = v as Object;
            if (!ReferenceEquals(o, null))
            {
                Object mapped;
                if (map.TryGetValue(o, out mapped)) result = mapped;
                return true;
            }
            if (depth > 8) return false;
            var arr = v as Array;
            if (arr != null)
            {
                Array copy = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++)
                {
                    object e;
                    if (CloneValue(arr.GetValue(i), map, depth + 1, engineType, out e)) copy.SetValue(e, i);
                }
                result = copy;
                return true;
            }
            Type t = v.GetType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)v)
                {
                    object e;
                    list.Add(CloneValue(item, map, depth + 1, engineType, out e) ? e : null);
                }
                result = list;
                return true;
            }
            if (t.IsSerializable && !(v is Delegate))
            {
                object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    object e;
                    if (!f.IsNotSerialized && CloneValue(f.GetValue(v), map, depth + 1, engineType, out e)) f.SetValue(copy, e);
                }
                result = copy;
                return true;
            }
            return engineType;
        }
    }
}
