/*
 * Plays a special-attack cut-in and then runs its effect. Awake builds or reuses child quads for
 * the image layers, the movie and the plate, and gives them textures. Initialize stores the
 * caster, the aim direction, the actors and a sound callback for Action to use later. Action
 * freezes Time.timeScale, runs realtime tweens on the layers for CUTIN_TIME seconds, plays the
 * movie if one is set, then drives an effect coroutine named by `effect` against the targets from
 * FilterSpecaTargets, and finally restores the time scale. FilterSpecaTargets is static, so it can
 * pick targets without an instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Reflection;

public class SpecaBehaviour : CutinSequence
{
    /// <summary>
    /// Sizes both tweenParams and layerObjects; Awake also reads layers[0] to layers[LAYER_COUNT-1]
    /// while playing.
    /// </summary>
    public const int LAYER_COUNT = 3;
    private const float SPECA_WIDTH = 1024.0f;
    private const float SPECA_HEIGHT = 768.0f;
    private const float PLATE_WIDTH = 657.0f;
    private const float PLATE_HEIGHT = 159.0f;
    /// <summary>
    /// Together with z = -4 in Awake, this puts the plate below centre and further toward -z than
    /// the layers (z 0, -1, -2) and the movie (z -3).
    /// </summary>
    private const float PLATE_CENTER_Y = -256.0f;
    /// <summary>
    /// Seconds of real time that the layer tweens run before they are cut off and the layers are
    /// hidden.
    /// </summary>
    private const float CUTIN_TIME = 2f;

    [Serializable]
    public class TweenParams
    {
        public enum MethodType
        {
            MoveTo,
            ScaleTo,
            ColorTo
        }

        [Serializable]
        public class Param
        {
            public MethodType type;
            public Vector3 begin = Vector3.zero;
            public Vector3 end = Vector3.zero;
            public Color beginColor = new Color(0.5f, 0.5f, 0.5f, 0.0f);
            public Color endColor = new Color(0.5f, 0.5f, 0.5f, 1.0f);
            public iTween.EaseType easeType = iTween.EaseType.linear;
            public float delay;
            public float time;
        }

        public List<Param> list = new List<Param>();

        /// <summary>
        /// Builds a new Param for each entry, because Param is a class and copying only the
        /// references would share and mutate the same objects.
        /// </summary>
        public void CopyTo(out List<Param> other)
        {
            other = new List<Param>();
            foreach (var l in list)
            {
                var p = new Param();
                p.type = l.type;
                p.begin = l.begin;
                p.end = l.end;
                p.beginColor = l.beginColor;
                p.endColor = l.endColor;
                p.easeType = l.easeType;
                p.delay = l.delay;
                p.time = l.time;
                other.Add(p);
            }
        }
    }
    
    [Serializable]
    public class AreaType
    {
        public enum Form
        {
            None,
            All,
            Square,
            Circle,
            Torus,
        }

        /// <summary>
        /// With None, FilterSpecaTargets returns an empty array.
        /// </summary>
        public Form form = SpecaBehaviour.AreaType.Form.None;
        /// <summary>
        /// Square: shifts the rectangle forward. Circle: moves the centre forward. Torus: used as
        /// the inner radius.
        /// </summary>
        public float offset = 0f;
        /// <summary>
        /// Width for Square, radius for Circle, outer radius for Torus.
        /// </summary>
        public float width_radius = 0f;
        /// <summary>
        /// Depth for Square; the full cone angle in degrees for Circle and Torus.
        /// </summary>
        public float height_angle = 0f;
        /// <summary>
        /// When true, the area is turned to face the casting direction; when false, the facing
        /// depends only on the caster's team.
        /// </summary>
        public bool directional = true;
    }
    
    public enum FilterType
    {
        None,
        All,
        Self,
        AllyParty,
        AllyOutpost,
        EnemyParty,
        EnemyOutpost
    }

    public string specaName = "None";
    public int cost = 1;
    /// <summary>
    /// Must name a public static method on SpecaEffects that takes (caster, targets) and returns an
    /// IEnumerator, since Action finds and calls it by reflection.
    /// </summary>
    public string effect = string.Empty;
    public AreaType area = new AreaType();

    public FilterType filter;
    public bool isRandomTarget;

    /// <summary>
    /// One tween list per layer, matched to layerObjects by index.
    /// </summary>
    public TweenParams[] tweenParams = new TweenParams[LAYER_COUNT];

    public Texture2D[] layers;
    public MovieTexture movie;
    public Texture2D plate;

    public GameObject[] layerObjects = new GameObject[LAYER_COUNT];
    public GameObject movieObject;
    public GameObject plateObject;

    /// <summary>
    /// Runtime state filled by Initialize and kept out of serialization.
    /// </summary>
    [NonSerialized]
    private PartyBehaviour caster;
    [NonSerialized]
    private Vector3 direction;
    [NonSerialized]
    private BattleActor[] actors;
    [NonSerialized]
    private System.Action playSE;
    
    private static readonly Vector3[] normals = {Vector3.back, Vector3.back, Vector3.back, Vector3.back};
    private static readonly Vector2[] uv = { new Vector2(0f, 0f), new Vector2(1f, 0f), new Vector2(0f, 1f), new Vector2(1f, 1f) };
    /// <summary>
    /// Triangle-strip order: bottom-left, top-left, bottom-right, top-right. This gives two
    /// triangles covering the quad built in CreateSpriteObject.
    /// </summary>
    private static readonly int[] indices = { 0, 2, 1, 3 };

    /// <summary>
    /// Reuses any object, MeshFilter, mesh, renderer or material that already exists and creates
    /// only what is missing, so repeated Awake calls do not pile up components. The quad is centred
    /// on the object at z 0 and starts with its renderer disabled.
    /// </summary>
    private void CreateSpriteObject(ref GameObject go, string name, int layer, Vector3 position, float width, float height, Material material)
    {
        if (go == null)
            go = new GameObject();

        go.name = name;
        go.layer = layer;

        go.transform.parent = this.transform;
        go.transform.localPosition = position;

        MeshFilter mf = go.GetComponent<MeshFilter>();
        if (mf == null)
            mf = go.AddComponent<MeshFilter>();

        if (mf.sharedMesh == null)
            mf.sharedMesh = new Mesh();

        mf.sharedMesh.vertices = new Vector3[] {
                    new Vector3(-width / 2.0f, -height / 2.0f, 0.0f),
                    new Vector3(width / 2.0f, -height / 2.0f, 0.0f),
                    new Vector3(-width / 2.0f, height / 2.0f, 0.0f),
                    new Vector3(width / 2.0f, height / 2.0f, 0.0f),
                };
        mf.sharedMesh.normals = normals;
        mf.sharedMesh.uv = uv;
        mf.sharedMesh.SetTriangleStrip(indices, 0);

        MeshRenderer mr = go.GetComponent<MeshRenderer>();
        if (mr == null)
            mr = go.AddComponent<MeshRenderer>();

        // An existing material is kept, so a texture assigned earlier survives.
        if (mr.sharedMaterial == null)
            mr.sharedMaterial = material;

        mr.enabled = false;
        mr.castShadows = false;
        mr.receiveShadows = false;
    }

    private void Awake()
    {
        int layer = LayerMask.NameToLayer("GUI");

        gameObject.layer = layer;

        Material spMat = Resources.Load("Materials/Speca Material", typeof(Material)) as Material;
        Material mvMat = Resources.Load("Materials/Movie Material", typeof(Material)) as Material;

        // Each layer sits one unit further toward -z than the one before, and the movie quad
        // follows at z -3.
        for (int i = 0; i < LAYER_COUNT; ++i)
            CreateSpriteObject(ref layerObjects[i], "Layer" + i, layer, Vector3.back * i, SPECA_WIDTH, SPECA_HEIGHT, spMat);

        CreateSpriteObject(ref movieObject, "Movie", layer, Vector3.back * LAYER_COUNT, SPECA_WIDTH, SPECA_HEIGHT, mvMat);
        CreateSpriteObject(ref plateObject, "Plate", layer, new Vector3(0, PLATE_CENTER_Y, -4.0f), PLATE_WIDTH, PLATE_HEIGHT, spMat);

        if (Application.isPlaying)
        {
            for (int i = 0; i < LAYER_COUNT; ++i)
            {
                // Reading renderer.material gives each object its own material instance, so
                // setting mainTexture does not change the shared asset; a texture already present
                // is left alone.
                if (layerObjects[i].renderer.material.mainTexture == null)
                    layerObjects[i].renderer.material.mainTexture = layers[i];
            }

            if (movieObject.renderer.material.mainTexture == null)
                movieObject.renderer.material.mainTexture = movie;

            if (plateObject.renderer.material.mainTexture == null)
                plateObject.renderer.material.mainTexture = plate;
        }
    }

    /// <summary>
    /// Sets the start value at once, even before the delay, so the layer shows its initial state
    /// while it waits. The wait uses realtimeSinceStartup and the tween uses ignoretimescale
    /// because Action has set timeScale to 0.
    /// </summary>
    private IEnumerator DelayedRealtimeTween(GameObject target, TweenParams.Param p)
    {
        switch (p.type)
        {
            case TweenParams.MethodType.MoveTo:
                target.transform.localPosition = p.begin;
                break;
            case TweenParams.MethodType.ScaleTo:
                target.transform.localScale = p.begin;
                break;
            case TweenParams.MethodType.ColorTo:
                target.renderer.material.color = p.beginColor;
                break;
        }

        if (p.delay > 0.0f)
        {
            var start = Time.realtimeSinceStartup;
            while (Time.realtimeSinceStartup - start < p.delay)
                yield return null;
        }

        switch (p.type)
        {
            case TweenParams.MethodType.MoveTo:
                // islocal makes the move target localPosition, matching the start value set above.
                iTween.MoveTo(target, iTween.Hash("position", p.end, "easetype", p.easeType,
                    "time", p.time, "ignoretimescale", true, "islocal", true));
                break;
            case TweenParams.MethodType.ScaleTo:
                iTween.ScaleTo(target, iTween.Hash("scale", p.end, "easetype", p.easeType,
                    "time", p.time, "ignoretimescale", true));
                break;
            case TweenParams.MethodType.ColorTo:
                iTween.ColorTo(target, iTween.Hash("color", p.endColor, "easetype", p.easeType,
                    "time", p.time, "ignoretimescale", true));
                break;
        }
    }

    public void Initialize(PartyBehaviour caster, Vector3 direction, BattleActor[] actors, System.Action playSE)
    {
        this.caster = caster;
        this.direction = direction;
        this.actors = actors;
        this.playSE = playSE;
    }

    public override IEnumerator Action()
    {
        // halt if currently activated
        Halt();

        if (playSE != null)
            playSE();

        // From here on, everything waits on real time, because frame time is frozen.
        Time.timeScale = 0.0f;

        // layer animation (realtime)
        for (int i = 0; i < LAYER_COUNT; ++i)
        {
            // A layer with no texture stays hidden, but its tweens still run.
            if (layerObjects[i].renderer.material.mainTexture != null)
                layerObjects[i].renderer.enabled = true;

            foreach (var param in tweenParams[i].list)
                StartCoroutine(DelayedRealtimeTween(layerObjects[i], param));
        }

        // plate starts from hidden
        movieObject.renderer.enabled = false;
        plateObject.renderer.enabled = false;

        var intervalStart = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup - intervalStart < CUTIN_TIME)
            yield return null;

        for (int i = 0; i < LAYER_COUNT; ++i)
        {
            // Removes unfinished iTween components so they stop moving or recolouring the hidden
            // layers.
            foreach (var comp in layerObjects[i].GetComponents<iTween>())
                Destroy(comp);

            layerObjects[i].renderer.enabled = false;
        }

        if (movie)
        {
            // Stop then Play restarts the movie from the beginning; the loop below yields frames
            // until it ends.
            movie.Stop();
            movie.Play();
            movieObject.renderer.enabled = true;
            while (movie.isPlaying)
                yield return null;
            movieObject.renderer.enabled = false;
        }

        // start speca-effect
        plateObject.renderer.enabled = true;
        var effectMethod = typeof(SpecaEffects).GetMethod(effect, BindingFlags.Static | BindingFlags.Public);
        var targets = FilterSpecaTargets(area, filter, caster, actors, direction);
        IEnumerator effectSequence = effectMethod.Invoke(null, new object[] { caster, targets }) as IEnumerator;
        // Advances the effect once per frame; whatever the effect yields is thrown away, so
        // yielded wait objects do not add delay.
        while (effectSequence.MoveNext())
            yield return null;

        // Only reached once the effect has finished.
        Time.timeScale = 1.0f;
    }

    public void Halt()
    {
        // Also stops the delay loops inside DelayedRealtimeTween, so no tween starts after a halt.
        StopAllCoroutines();

        foreach (var comp in GetComponentsInChildren<iTween>())
            Destroy(comp);
    }

    /// <summary>
    /// None, and any value not listed, matches nothing. Team filters compare teamID and then check
    /// the actor's concrete type.
    /// </summary>
    private static bool IsMatch(BattleActor caster, BattleActor actor, FilterType filter)
    {
        switch (filter)
        {
            case FilterType.All:
                return true;
            case FilterType.Self:
                return actor == caster;
            case FilterType.AllyParty:
                return actor.teamID == caster.teamID && actor is PartyBehaviour;
            case FilterType.AllyOutpost:
                return actor.teamID == caster.teamID && actor is OutpostBehaviour;
            case FilterType.EnemyParty:
                return actor.teamID != caster.teamID && actor is PartyBehaviour;
            case FilterType.EnemyOutpost:
                return actor.teamID != caster.teamID && actor is OutpostBehaviour;
        }

        return false;
    }

    private static bool IsInRect(Vector3 point, Rect rect)
    {
        // Tests on the x/z ground plane and ignores height. Rect x maps to local x, and Rect y
        // maps to local z (forward).
        return rect.Contains(new Vector2(point.x, point.z));
    }

    /// <summary>
    /// Passes when inner &lt;= distance &lt;= outer and the angle from local +z is under half the
    /// cone. For example, with a 90° cone the limit is cos 45° ≈ 0.707, so (1,0,1) gives dot ≈
    /// 0.707 and fails the strict &gt;. A point at distance 0 divides to NaN, so it never passes.
    /// </summary>
    private static bool IsInCircle(Vector3 point, float outer, float inner, float delta)
    {
        var distance = point.magnitude;
        var dir = point / distance;
        var dot = Vector3.Dot(Vector3.forward, dir);

        return inner <= distance && distance <= outer && dot > delta;
    }

    /// <summary>
    /// Moves each living actor's offset from the caster into the area's local frame, where +z is
    /// forward, and then tests it against the chosen form.
    /// </summary>
    static public BattleActor[] FilterSpecaTargets(AreaType area, FilterType filter, BattleActor caster, BattleActor[] actors, Vector3 direction)
    {
        // When directional, the inverse look rotation maps world offsets so that `direction`
        // becomes +z. Otherwise it uses the look rotation toward +x for team 0 or -x for other
        // teams, without inverting it.
        var inv = area.directional ?
            Quaternion.Inverse(Quaternion.LookRotation(direction)) :
            Quaternion.LookRotation(caster.teamID == 0 ? Vector3.right : Vector3.left);
        var pivot = caster.position;

        switch (area.form)
        {
            case AreaType.Form.All:
                {
                    return (
                        from a in actors
                        where a.isDead == false && IsMatch(caster, a, filter) == true
                        select a
                    ).ToArray();
                }
            case AreaType.Form.Square:
                {
                    // For example, width 4, depth 6, offset 2 gives Rect(-2, -1, 4, 6): x from -2
                    // to 2 and z from -1 to 5.
                    var rect = new Rect(-area.width_radius / 2, -area.height_angle / 2 + area.offset, area.width_radius, area.height_angle);
                    return (
                        from a in actors
                        where a.isDead == false &&
                            IsMatch(caster, a, filter) == true &&
                            IsInRect(inv * (a.position - pivot), rect) == true
                        select a
                    ).ToArray();
                }
            case AreaType.Form.Circle:
                {
                    float radius = area.width_radius;
                    // The cone is measured from this shifted centre, not from the caster, and the
                    // inner radius is 0.
                    var center = Vector3.forward * area.offset;
                    float cosHalfAngle = Mathf.Cos(area.height_angle / 2 * Mathf.Deg2Rad);

                    return (
                        from a in actors
                        where a.isDead == false &&
                            IsMatch(caster, a, filter) == true &&
                            IsInCircle(inv * (a.position - pivot) - center, radius, 0, cosHalfAngle) == true
                        select a
                    ).ToArray();
                }
            case AreaType.Form.Torus:
                {
                    float outerRadius = area.width_radius;
                    // Both rings are centred on the caster, and only actors between the two radii
                    // and inside the cone are kept.
                    float innerRadius = area.offset;
                    float cosHalfAngle = Mathf.Cos(area.height_angle / 2 * Mathf.Deg2Rad);

                    return (
                        from a in actors
                        where a.isDead == false &&
                            IsMatch(caster, a, filter) == true &&
                            IsInCircle(inv * (a.position - pivot), outerRadius, innerRadius, cosHalfAngle) == true
                        select a
                    ).ToArray();
                }
        }

        // Reached for Form.None.
        return new BattleActor[0];
    }
}
