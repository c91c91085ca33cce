/*
 * Draws a full-screen colored overlay that fades between colors, using one instance kept across
 * scene loads and static methods that act on it. Fade starts a blend from the previous target
 * color to the new one over the given time. isFading reports whether that time has not yet passed,
 * and OnGUI paints the blended color on each GUI pass. A FadeManager added later hands its texture
 * to the existing instance and destroys its own object.
 */
using UnityEngine;

public class FadeManager : MonoBehaviour {
    public Texture2D texture;

    private float startTime = 0;
    private float fadeTime = 0;


    // Fades, default to clear
    private GUIStyle guiStyle = new GUIStyle();
    private Color startColor = Color.clear;
    private Color endColor = Color.clear;

    static FadeManager instance = null;

    /// <summary>
    /// Fades to the color specified at speed.
    /// </summary>
    /// <param name="color">Color.</param>
    /// <param name="time">Time.</param>
    public static void Fade(Color color, float time) {
        if (instance == null) {
            Debug.LogError("No FadeManager exists in the scene!");
        }

        // The blend starts from the previous target color, not from the partly blended color still
        // on screen.
        instance.startColor = instance.endColor;
        instance.endColor = color;

        instance.startTime = Time.time;
        instance.fadeTime = time;
    }

    public static void SetTexture(Texture2D texture) {
        if (instance == null) {
            Debug.LogError("No FadeManager exists in the scene!");
        }

        instance.texture = texture;
    }

    public static bool isFading {
        get {
            if (instance == null) {
                Debug.LogError("No FadeManager exists in the scene!");
            }
            // True from the call to Fade until fadeTime seconds have passed.
            return (Time.time - instance.startTime) <= instance.fadeTime;
        }
    }

    /// <summary>
    /// The first instance registers itself and survives scene loads; any later one passes on a
    /// texture it holds and removes its whole object.
    /// </summary>
    void Awake() {
        if (instance == null) {
            instance = this;
        } else if (instance != this) {
            if (texture != null)
                instance.texture = texture;
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(this);
    }


    void OnGUI() {
        // Elapsed seconds since Fade. Example: with fadeTime 2 and 0.5 seconds elapsed, the color
        // is blended 25% toward endColor.
        float lerpFactor = Time.time - startTime;

        // If the lerp factor is greater than the fade time, it'll stop lerping.
        if (lerpFactor >= fadeTime) {
            GUI.color = endColor;
        } else {
            GUI.color = Color.Lerp(startColor, endColor, lerpFactor / fadeTime);
        }

        // If the color is transparent (alpha = 0), there's no need to draw it.
        if (GUI.color.a > 0) {
            // Fully transparent colors skip drawing; a missing texture becomes a 1x1 white one, so
            // GUI.color alone sets the tint.
            if (texture == null) {
                texture = new Texture2D(1, 1);
                texture.SetPixel(0, 0, Color.white);
                texture.Apply(false, true);
            }
            guiStyle.normal.background = texture;
            // An empty area covering the screen paints only its style background.
            GUILayout.BeginArea(new Rect(0, 0, Screen.width, Screen.height), guiStyle);
            GUILayout.EndArea();
        }
    }
}
