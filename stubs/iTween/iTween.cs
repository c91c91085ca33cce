// Replacement for the iTween kit (outside code), written from the game's calls: each tween is an iTween
// component on its target that moves, scales, rotates, shakes or colours it over time with the given ease,
// honouring delay, islocal, looptype and ignoretimescale, calls onupdate/oncomplete by name, then removes
// itself. Hash keys are case-insensitive; numbers may be int, float or double; enums may be strings.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        /// <summary>
        /// Only these eases exist in this stub; iTween's own enum has more, such as easeInQuad and
        /// spring.
        /// </summary>
        easeOutQuad, easeInQuart, easeOutQuart, easeInExpo, easeOutExpo, easeInOutExpo, linear, easeOutBounce, easeInBack,
        easeOutBack, easeInOutBack
    }
    public enum LoopType { none, loop, pingPong }
    public enum NamedValueColor { _Color, _TintColor }

    enum Kind { MoveTo, MoveFrom, MoveBy, MoveAdd, ScaleTo, ScaleFrom, RotateAdd, RotateBy, ColorTo, ColorFrom, FadeTo, FadeFrom, Shake }

    Kind kind;
    Hashtable args;
    float time = 1f, delay, elapsed, lastRealtime;
    EaseType ease = EaseType.easeOutExpo;
    LoopType loop = LoopType.none;
    bool isLocal, ignoreTimeScale, began, reverse;
    Vector3 fromV, toV;
    Color fromC, toC;
    string colorName = "_Color";

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable(StringComparer.OrdinalIgnoreCase);
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, Kind.MoveTo, args); }
    public static void MoveFrom(GameObject target, Hashtable args) { Launch(target, Kind.MoveFrom, args); }
    public static void MoveBy(GameObject target, Hashtable args) { Launch(target, Kind.MoveBy, args); }
    public static void MoveAdd(GameObject target, Hashtable args) { Launch(target, Kind.MoveAdd, args); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, Kind.ScaleTo, args); }
    public static void ScaleFrom(GameObject target, Hashtable args) { Launch(target, Kind.ScaleFrom, args); }
    public static void RotateAdd(GameObject target, Hashtable args) { Launch(target, Kind.RotateAdd, args); }
    public static void RotateBy(GameObject target, Hashtable args) { Launch(target, Kind.RotateBy, args); }
    public static void ColorTo(GameObject target, Hashtable args) { Launch(target, Kind.ColorTo, args); }
    public static void ColorTo(GameObject target, Color color, float time) { Launch(target, Kind.ColorTo, Hash("color", color, "time", time)); }
    public static void ColorFrom(GameObject target, Color color, float time) { Launch(target, Kind.ColorFrom, Hash("color", color, "time", time)); }
    public static void FadeTo(GameObject target, Hashtable args) { Launch(target, Kind.FadeTo, args); }
    public static void FadeFrom(GameObject target, Hashtable args) { Launch(target, Kind.FadeFrom, args); }
    public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, Kind.Shake, args); }

    static int Family(Kind k)
    {
        if (k <= Kind.MoveAdd || k == Kind.Shake) return 0;
        if (k <= Kind.ScaleFrom) return 1;
        if (k <= Kind.RotateBy) return 2;
        return 3;
    }

    static void Launch(GameObject target, Kind kind, Hashtable args)
    {
        args = new Hashtable(args, StringComparer.OrdinalIgnoreCase);
        foreach (iTween running in target.GetComponents<iTween>())
            if (Family(running.kind) == Family(kind)) Destroy(running);
        var tw = target.AddComponent<iTween>();
        tw.kind = kind;
        tw.args = args;
        // The duration comes only from time; a speed key, which iTween accepts in place of time,
        // is ignored here and the tween runs the default 1 second.
        tw.time = Number(args, "time", 1f);
        tw.delay = Number(args, "delay", 0f);
        tw.isLocal = args["islocal"] is bool && (bool)args["islocal"];
        tw.ignoreTimeScale = args["ignoretimescale"] is bool && (bool)args["ignoretimescale"];
        if (args.ContainsKey("easetype")) tw.ease = EnumValue<EaseType>(args["easetype"]);
        if (args.ContainsKey("looptype")) tw.loop = EnumValue<LoopType>(args["looptype"]);
        if (args.ContainsKey("namedcolorvalue")) tw.colorName = args["namedcolorvalue"].ToString();
        tw.lastRealtime = Time.realtimeSinceStartup;
        if (kind == Kind.MoveFrom || kind == Kind.ScaleFrom || kind == Kind.ColorFrom || kind == Kind.FadeFrom) tw.Begin();
    }

    static float Number(Hashtable args, string key, float fallback)
    {
        object v = args[key];
        return v == null ? fallback : Convert.ToSingle(v, System.Globalization.CultureInfo.InvariantCulture);
    }
    static T EnumValue<T>(object v) where T : struct
    {
        return v is T ? (T)v : (T)Enum.Parse(typeof(T), v.ToString(), true);
    }
    Vector3 Axes(Vector3 start, bool add)
    {
        Vector3 v = add ? Vector3.zero : start;
        if (args.ContainsKey("x")) v.x = Number(args, "x", 0);
        if (args.ContainsKey("y")) v.y = Number(args, "y", 0);
        if (args.ContainsKey("z")) v.z = Number(args, "z", 0);
        return add ? start + v : v;
    }

    Vector3 Position
    {
        get { return isLocal ? transform.localPosition : transform.position; }
        set { if (isLocal) transform.localPosition = value; else transform.position = value; }
    }

    void Begin()
    {
        began = true;
        switch (kind)
        {
            case Kind.MoveTo:
                fromV = Position;
                toV = args.ContainsKey("position") ? (Vector3)args["position"] : Axes(fromV, false);
                break;
            case Kind.MoveFrom:
                toV = Position;
                fromV = args.ContainsKey("position") ? (Vector3)args["position"] : Axes(toV, false);
                Position = fromV;
                break;
            case Kind.MoveBy:
            case Kind.MoveAdd:
                fromV = Position;
                toV = args.ContainsKey("amount") ? fromV + (Vector3)args["amount"] : Axes(fromV, true);
                break;
            case Kind.ScaleTo:
                fromV = transform.localScale;
                toV = args.ContainsKey("scale") ? (Vector3)args["scale"] : Axes(fromV, false);
                break;
            case Kind.ScaleFrom:
                toV = transform.localScale;
                fromV = args.ContainsKey("scale") ? (Vector3)args["scale"] : Axes(toV, false);
                transform.localScale = fromV;
                break;
            case Kind.RotateAdd:
            case Kind.RotateBy:
                fromV = transform.localEulerAngles;
                toV = Axes(Vector3.zero, true) * (kind == Kind.RotateBy ? 360f : 1f);
                break;
            case Kind.Shake:
                fromV = Position;
                toV = args.ContainsKey("amount") ? (Vector3)args["amount"] : Axes(Vector3.zero, true);
                break;
            default:
                Color current = CurrentColor();
                // Only a whole color value is read; iTween also accepts separate r, g, b and a
                // keys, which this stub ignores.
                Color given = args.ContainsKey("color") ? (Color)args["color"] : current;
                // Fades read only alpha, so a fade given amount goes to 0 here, whereas iTween
                // takes amount as well.
                if (kind == Kind.FadeTo || kind == Kind.FadeFrom) { given = current; given.a = Number(args, "alpha", 0); }
                bool from = kind == Kind.ColorFrom || kind == Kind.FadeFrom;
                fromC = from ? given : current;
                toC = from ? current : given;
                if (from) ApplyColor(gameObject, fromC);
                break;
        }
    }

    Color CurrentColor()
    {
        if (renderer != null) return renderer.material.GetColor(colorName);
        var text = GetComponent<SpriteText>();
        return text != null ? text.color : Color.white;
    }
    void ApplyColor(GameObject go, Color c)
    {
        if (go.renderer != null) go.renderer.material.SetColor(colorName, c);
        var text = go.GetComponent<SpriteText>();
        if (text != null) text.SetColor(c);
        // Children are always coloured, since includechildren is never read; in iTween, false
        // keeps the change to the target alone.
        foreach (Transform child in go.transform) ApplyColor(child.gameObject, c);
    }

    void Update()
    {
        float now = Time.realtimeSinceStartup;
        elapsed += ignoreTimeScale ? now - lastRealtime : Time.deltaTime;
        lastRealtime = now;
        if (elapsed < delay) return;
        if (!began) Begin();
        float t = time <= 0 ? 1f : Mathf.Clamp01((elapsed - delay) / time);
        Apply(reverse ? 1f - t : t);
        Callback("onupdate");
        if (t < 1f) return;
        if (loop == LoopType.none)
        {
            if (kind == Kind.Shake) Position = fromV;
            Callback("oncomplete");
            Destroy(this);
            return;
        }
        elapsed = delay;
        if (loop == LoopType.pingPong) reverse = !reverse;
        else if (kind == Kind.RotateAdd || kind == Kind.RotateBy || kind == Kind.MoveBy || kind == Kind.MoveAdd) Begin();
    }

    void Apply(float t)
    {
        float e = Ease(ease, t);
        switch (kind)
        {
            case Kind.MoveTo: case Kind.MoveFrom: case Kind.MoveBy: case Kind.MoveAdd:
                Position = fromV + (toV - fromV) * e;
                break;
            case Kind.ScaleTo: case Kind.ScaleFrom:
                transform.localScale = fromV + (toV - fromV) * e;
                break;
            case Kind.RotateAdd: case Kind.RotateBy:
                transform.localEulerAngles = fromV + toV * e;
                break;
            case Kind.Shake:
                float left = 1f - t;
                Position = fromV + new Vector3(toV.x * UnityEngine.Random.Range(-1f, 1f), toV.y * UnityEngine.Random.Range(-1f, 1f), toV.z * UnityEngine.Random.Range(-1f, 1f)) * left;
                break;
            default:
                ApplyColor(gameObject, new Color(fromC.r + (toC.r - fromC.r) * e, fromC.g + (toC.g - fromC.g) * e, fromC.b + (toC.b - fromC.b) * e, fromC.a + (toC.a - fromC.a) * e));
                break;
        }
    }

    void Callback(string key)
    {
        object method = args[key];
        if (method == null) return;
        var target = args[key + "target"] as GameObject ?? gameObject;
        if (target) target.SendMessage(method.ToString(), args[key + "params"], SendMessageOptions.DontRequireReceiver);
    }

    static float Ease(EaseType type, float t)
    {
        const float s = 1.70158f;
        string n = type.ToString();
        Func<float, float> fIn;
        if (n.EndsWith("Quad")) fIn = x => x * x;
        else if (n.EndsWith("Quart")) fIn = x => x * x * x * x;
        else if (n.EndsWith("Expo")) fIn = x => x <= 0f ? 0f : Mathf.Pow(2f, 10f * (x - 1f));
        else if (n.EndsWith("Back")) fIn = x => x * x * ((s + 1f) * x - s);
        else if (n.EndsWith("Bounce")) fIn = x => 1f - Bounce(1f - x);
        else return t;
        if (n.StartsWith("easeInOut")) return t < 0.5f ? fIn(t * 2f) / 2f : 1f - fIn((1f - t) * 2f) / 2f;
        if (n.StartsWith("easeOut")) return 1f - fIn(1f - t);
        return fIn(t);
    }
    static float Bounce(float t)
    {
        if (t < 1f / 2.75f) return 7.5625f * t * t;
        if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
        if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
        t -= 2.625f / 2.75f;
        return 7.5625f * t * t + 0.984375f;
    }
}
