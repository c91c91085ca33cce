/*
 * Shows two speca name panels, one for the party leader and one for the fellow; activeIndex (0 or
 * 1) marks the leader's panel and Mathf.Abs(activeIndex - 1) gives the other. SetText fills the
 * panels, Activate and Swap slide and recolor them, Shake jiggles the whole display, and Update
 * pulses each panel's border while the team has power for that speca. Start fills names and the
 * gauge cost from the scene's PlayerController; without one, Update does nothing.
 */
using UnityEngine;
using System.Collections;

public class SpecaDisplay : MonoBehaviour {
    public SpriteText[] text = new SpriteText[2];
    public GameObject[] button = new GameObject[2];
    public GameObject[] border = new GameObject[2];
    public GameObject[] baseObj = new GameObject[2];

    private Vector3 basePos;

    private static readonly Color ACTIVE_COLOR = Color.gray;
    private static readonly Color DEACTIVE_COLOR = new Color(0.3f, 0.3f, 0.3f, 1);
    private static readonly Vector3 ACTIVE_POSITION = new Vector3(0, 0, 0);
    private static readonly Vector3 DEACTIVE_POSITION = new Vector3(20, 20, 1);

    private int activeIndex = 0;
    /// <summary>
    /// Static, so all displays share the shake direction, which flips on each frame of a shake.
    /// </summary>
    private static int shakeOffset = -1;


    private GameManager gameManager;
    private GameControllerBase controller;

    /// <summary>
    /// Panel 1 starts dimmed to match activeIndex 0.
    /// </summary>
    void Start() {
        basePos = transform.position;
        text[1].color = Color.gray;
        button[1].renderer.material.color = DEACTIVE_COLOR;
        border[1].renderer.material.color = DEACTIVE_COLOR;

        gameManager = GameObject.FindObjectOfType(typeof(GameManager)) as GameManager;
        controller = GameObject.FindObjectOfType(typeof(PlayerController)) as PlayerController;

        // Use currentParty's speca for name display
        if (controller != null) {
            string speca0 = string.Empty;
            string speca1 = string.Empty;
            if (controller.currentParty.leaderStatus.speca != null)
                speca0 = controller.currentParty.leaderStatus.speca.GetComponent<SpecaBehaviour>().specaName;
            if (controller.currentParty.fellowStatus.speca != null)
                speca1 = controller.currentParty.fellowStatus.speca.GetComponent<SpecaBehaviour>().specaName;
            SetText(speca0, speca1);

            // Updates for the position of the power gauge to reflect the consumption cost of each group leader's speca skill
            PowerGauge powerGauge = GameObject.FindObjectOfType(typeof(PowerGauge)) as PowerGauge;
            if (controller.currentParty.leaderStatus.speca != null)
                powerGauge.SetCost(controller.currentParty.leaderStatus.speca.GetComponent<SpecaBehaviour>().cost);
        }
    }

    /// <summary>
    /// The first name goes to the active leader panel, the second to the other; names over 12
    /// characters are squeezed to 80% width.
    /// </summary>
    public void SetText(string text1, string text2) {
        text[activeIndex].Text = text1;

        if (text1.Length > 12) {
            text[activeIndex].transform.localScale = new Vector3(0.8f, 1, 1);
        } else {
            text[activeIndex].transform.localScale = Vector3.one;
        }

        int inactiveIndex = Mathf.Abs(activeIndex - 1);
        text[inactiveIndex].Text = text2;
        if (text2.Length > 12) {
            text[inactiveIndex].transform.localScale = new Vector3(0.8f, 1, 1);
        } else {
            text[inactiveIndex].transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Make the display panel as active
    /// </summary>
    /// <param name="index">Index of the panel</param>
    public void Activate(int index) {
        // Activating the panel that is already active does nothing, so the tweens are not
        // restarted.
        if (activeIndex == index)
            return;

        text[index].Color = Color.white;
        text[activeIndex].Color = Color.gray;

        button[index].renderer.material.color = ACTIVE_COLOR;
        button[activeIndex].renderer.material.color = DEACTIVE_COLOR;

        // Over 0.2 seconds the new panel slides to its local origin and the old one to (20, 20,
        // 1).
        iTween.MoveTo(baseObj[index], iTween.Hash(
            "islocal", true,
            "position", ACTIVE_POSITION,
            "easetype", iTween.EaseType.easeInOutBack,
            "time", 0.2f
        ));
        iTween.MoveTo(baseObj[activeIndex], iTween.Hash(
            "islocal", true,
            "position", DEACTIVE_POSITION,
            "easetype", iTween.EaseType.easeInOutBack,
            "time", 0.2f
        ));

        // Updated last, since the lines above need the old index for the panel being deactivated.
        activeIndex = index;
    }

    /// <summary>
    /// Example: active 0 gives 1, and active 1 gives 0.
    /// </summary>
    public void Swap() {
        int toIndex = Mathf.Abs(activeIndex - 1);
        Activate(toIndex);
    }

    public void Shake() {
        StartCoroutine(ShakeCoroutine());
    }

    IEnumerator ShakeCoroutine() {
        float startTime = Time.timeSinceLevelLoad;

        // Runs at least one frame: the display jumps 4 units left or right, alternating each frame
        // for about 0.1 seconds, then returns to the position saved in Start.
        do {
            transform.position = basePos + new Vector3(shakeOffset * 4, 0, 0);
            shakeOffset *= -1;
            yield return null;
        } while (Time.timeSinceLevelLoad - startTime < 0.1f);

        transform.position = basePos;
    }

    void Update() {
        // gameManager and controller are only set in Start, so nothing is drawn before that or
        // without a player.
        if (gameManager == null || controller == null)
            return;

        // Border color
        float powerAmount = gameManager.GetSpecaPower(controller.currentParty.teamID);
        float fluctuation = Mathf.Abs(Mathf.Sin(Time.timeSinceLevelLoad * Mathf.PI)) * 0.5f;
        // The leader's border on the active panel pulses from gray 0.5 to 1 when power covers its
        // speca cost; otherwise it is dimmed.
        if (controller.currentParty.leaderStatus.speca != null && powerAmount >= controller.currentParty.leaderStatus.speca.GetComponent<SpecaBehaviour>().cost) {
            border[activeIndex].renderer.material.color = new Color(0.5f + fluctuation, 0.5f + fluctuation, 0.5f + fluctuation);
        } else {
            border[activeIndex].renderer.material.color = DEACTIVE_COLOR; 
        }

        // Same check for the fellow's speca on the other panel, against the same team power.
        if (controller.currentParty.fellowStatus.speca != null && powerAmount >= controller.currentParty.fellowStatus.speca.GetComponent<SpecaBehaviour>().cost) {
            border[Mathf.Abs(activeIndex - 1)].renderer.material.color = new Color(0.5f + fluctuation, 0.5f + fluctuation, 0.5f + fluctuation);
        } else {
            border[Mathf.Abs(activeIndex - 1)].renderer.material.color = DEACTIVE_COLOR;
        }
    }
}
