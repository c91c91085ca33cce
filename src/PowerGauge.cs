/*
 * Draws the team's speca power as up to 12 lights and marks the current speca cost with rings.
 * SetCost shows the first cost rings. Update reads the power each frame (team 0 offline or on the
 * server, team 1 on a client), fills whole units gray, tints the partly filled light by its
 * fraction, and pulses the rings once enough whole units are stored. Extend spawns an effect at
 * one light.
 */
using UnityEngine;

public class PowerGauge : MonoBehaviour {
	/// <summary>
	/// Fixed size of both arrays; every entry must be assigned, as each loop touches all 12.
	/// </summary>
	private const int POWER_GAUGE_MAX = 12;
    private static readonly Vector3 FX_OFFSET = new Vector3(0, 0, -5);
	public GameObject[] ring = new GameObject[POWER_GAUGE_MAX];
	public GameObject[] lights = new GameObject[POWER_GAUGE_MAX];
    public GameObject powerExtendFx;

    private GameManager gameManager;

    private int cost;

    /// <summary>
    /// Example: cost 3 shows rings 0 to 2 and hides the rest.
    /// </summary>
    public void SetCost(int cost) {
        this.cost = cost;
        for (int i = 0; i < POWER_GAUGE_MAX; ++i) {
            ring[i].renderer.enabled = (i < cost);
        }
    }

    public void Extend(int i) {
        Vector3 v = lights[i].transform.position + FX_OFFSET;
        Quaternion q = powerExtendFx.transform.rotation;
        Instantiate(powerExtendFx, v, q);
    }

	void Start () {
        gameManager = GameObject.FindObjectOfType(typeof(GameManager)) as GameManager;
        // Everything starts hidden until SetCost and Update turn parts on.
        for (int i = 0; i < POWER_GAUGE_MAX; ++i) {
            ring[i].renderer.enabled = false;
            lights[i].renderer.enabled = false;
        }
	}


    void Update() {
        // Get the power amount manager in single player or two players, or in client mode in two players
        float powerAmount = 0;
        if (Network.peerType == NetworkPeerType.Disconnected || Network.isServer) {
            powerAmount = gameManager.GetSpecaPower(0);
        } else if (Network.isClient) {
            powerAmount = gameManager.GetSpecaPower(1);
        }

        // Example: power 4.25 lights 0 to 3 in gray, light 4 with tint 0.075 (0.25 times 0.3), and
        // hides 5 to 11; power 12 lights all twelve.
        int fillingLightIndex = Mathf.FloorToInt(powerAmount);
        float fillingLightAmount = powerAmount - fillingLightIndex;

        // Pulses between 0 and 0.5 once per second.
        float fluctuation = Mathf.Abs(Mathf.Sin(Time.timeSinceLevelLoad * Mathf.PI)) * 0.5f;

        // Rings pulse between red and orange only when whole units reach the cost; then every ring
        // below the filled count pulses, though only the first cost rings are visible.
        for (int i = 0; i < POWER_GAUGE_MAX; ++i) {
            // Color for the power gauge
            if (fillingLightIndex >= cost && i < fillingLightIndex)
                ring[i].renderer.material.color = new Color(1, fluctuation, 0, 1);
            else
                ring[i].renderer.material.color = new Color(0.5f, 0.7f, 1.0f, 1);
            // Color for the lights
            if (i < fillingLightIndex) {
                lights[i].renderer.enabled = true;
                lights[i].renderer.material.SetColor("_TintColor", Color.gray);
            } else if (i == fillingLightIndex) {
                lights[i].renderer.enabled = true;
                lights[i].renderer.material.SetColor("_TintColor", new Color(fillingLightAmount * 0.3f, fillingLightAmount * 0.3f, fillingLightAmount * 0.3f, 1));
            } else {
                lights[i].renderer.enabled = false;
                lights[i].renderer.material.SetColor("_TintColor", Color.black);
            }
        } 
    }
}
