/*
 * Turns player input into orders for the current party each frame and keeps the helper objects
 * (cursor, move marker, range ring, move target, lock target) and the aiming area in step with
 * them. Start must run first: it caches the GameManager found by object name and the area renderer
 * on its main camera, which Update uses throughout. Update works in a fixed order: camera zoom and
 * mode, cursor raycast, group and leader switching, then, only for a living party, snapping,
 * moving, target lock, speca aiming and casting, and the range ring. Later steps reuse the cursor
 * position found early.
 */
using UnityEngine;
using System.Linq;

public class PlayerController : GameControllerBase {
    /// <summary>
    /// The camera aims 1.1 units above the party while not in bird view.
    /// </summary>
    private static readonly Vector3 CAMERA_TARGET_OFFSET = Vector3.up * 1.1f;
    /// <summary>
    /// Base colors for the range ring children: bluish while auto attack is on, green while it is
    /// off.
    /// </summary>
    private static readonly Color AUTOATTACK = new Color(.3f, .3f, 1, 1);
    private static readonly Color CEASE_FIRE = new Color(.2f, .5f, .2f, 1);
    /// <summary>
    /// Horizontal plane through the origin that the mouse ray is cast onto to place the cursor.
    /// </summary>
    private static readonly Plane GROUND_PLANE = new Plane(Vector3.up, Vector3.zero);
    /// <summary>
    /// Used twice: scaled by camera distance to widen the snap area, and as the squared distance
    /// under which the move marker is hidden.
    /// </summary>
    private const float SNAP_SIZE = 0.01f;
    public GameObject cursor;
    public GameObject marker;
    public GameObject range;
    public GameObject moveTarget;
    public GameObject lockTarget;

    SpecaAreaRenderer areaRenderer;
    GameManager gameManager;

    /// <summary>
    /// Hides each helper object when the controller is disabled; the null checks skip unassigned
    /// fields.
    /// </summary>
    void OnDisable() {
        if (cursor != null && cursor.active)
            cursor.SetActiveRecursively(false);
        if (marker != null && marker.active)
            marker.SetActiveRecursively(false);
        if (range != null && range.active)
            range.SetActiveRecursively(false);
        if (moveTarget != null && moveTarget.active)
            moveTarget.SetActiveRecursively(false);
        if (lockTarget != null && lockTarget.active)
            lockTarget.SetActiveRecursively(false);
    }

    void Start() {
        // Requires a scene object named GameManager that carries a GameManager component.
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();

        // Get the renderer of aim area
        areaRenderer = gameManager.mainCamera.GetComponent<SpecaAreaRenderer>();

        lockTarget.transform.GetChild(0).renderer.material.SetColor("_TintColor", Color.red);
    }

    /// <summary>
    /// The BirdView button always toggles; scrolling in (positive) leaves bird view, and scrolling
    /// out while already at the camera's maximum distance enters it.
    /// </summary>
    bool needToChangeCameraMode(float wheelDist, float cameraDistance) {
        if (Input.GetButtonDown("BirdView"))
            return true;

        if (gameManager.mainCamera.isBirdViewMode && wheelDist > 0)
            return true;

        if (!gameManager.mainCamera.isBirdViewMode && wheelDist < 0 && cameraDistance >= gameManager.mainCamera.maxDistance)
            return true;
        return  false; 
    }

    void Update() {
        if (Time.timeScale <= 0)
            return; // Ignore the player controller in pause

        // Positive values zoom in because the distance is reduced by axis times camera speed
        // below; the zoom buttons replace the wheel with a frame-rate independent step of 2 units
        // per second, and Zoom Out wins if both are held.
        float axis = Input.GetAxis("Mouse ScrollWheel") * 2.0f;
        if (Input.GetButton("Zoom In"))
            axis = 2.0f * Time.deltaTime;
        if (Input.GetButton("Zoom Out"))
            axis = -2.0f * Time.deltaTime;

        float camDist = gameManager.mainCamera.distance;

        // A mode toggle consumes this frame's zoom input, so the distance does not change in the
        // same frame. Example: in normal view at maximum distance, scrolling out enters bird view
        // instead of moving further.
        if (needToChangeCameraMode(axis, camDist))
            gameManager.mainCamera.isBirdViewMode = !gameManager.mainCamera.isBirdViewMode;
        else if (axis != 0)
            gameManager.mainCamera.distance -= axis * gameManager.mainCamera.speed;

        // In bird view the camera keeps its own target instead of following the party.
        if (!gameManager.mainCamera.isBirdViewMode)
            gameManager.mainCamera.SetTarget(currentParty.position + CAMERA_TARGET_OFFSET);

        // Raycast on mousePosition
        Vector3 cursorPos = Vector3.zero;
        float dist;
        Ray cameraRay = gameManager.mainCamera.camera.ScreenPointToRay(Input.mousePosition);
        // If the ray misses the plane, the cursor stays at the origin; hits are clamped to the
        // field bounds, fieldSize.x on X and fieldSize.y on Z.
        if (GROUND_PLANE.Raycast(cameraRay, out dist)) {
			cursorPos = cameraRay.GetPoint(dist); // cameraRay.GetPoint return new Vector3
			cursorPos.x = Mathf.Clamp(cursorPos.x, -gameManager.fieldSize.x, gameManager.fieldSize.x);
			cursorPos.z = Mathf.Clamp(cursorPos.z, -gameManager.fieldSize.y, gameManager.fieldSize.y);
		}
        cursor.transform.position = cursorPos;

        // Group switching
        int nextIndex = currentIndex;
        if (Input.GetButtonDown("Switch Group")) {
            // Tries the following groups in turn and stops at the first active one. Example: from
            // group 0 it tests 1, 2, then 0; if only group 0 is active, the last try lands back on
            // 0 and nothing changes.
            for (int i = 0; i < 3; ++i) {
                nextIndex = (currentIndex + 1 + i) % 3;
                if (parties[nextIndex].gameObject.active)
                    break;
            }
        }
        // Direct selection runs after cycling and overrides it; an inactive group is ignored, and
        // if several buttons are pressed the highest number wins.
        if (Input.GetButtonDown("Select Group 1") && parties[0].gameObject.active)
            nextIndex = 0;
        if (Input.GetButtonDown("Select Group 2") && parties[1].gameObject.active)
            nextIndex = 1;
        if (Input.GetButtonDown("Select Group 3") && parties[2].gameObject.active)
            nextIndex = 2;

        // On a group change the speca names and gauge cost are refreshed for the new party, and if
        // it is alive the cursor, range ring and any pending move marker are shown again.
        if (currentIndex != nextIndex) {
            currentIndex = nextIndex;
            SpecaDisplay specaDisplay = GameObject.FindObjectOfType(typeof(SpecaDisplay)) as SpecaDisplay;
            string speca0 = string.Empty;
            string speca1 = string.Empty;
            if (currentParty.leaderStatus.speca != null)
                speca0 = currentParty.leaderStatus.speca.GetComponent<SpecaBehaviour>().specaName;
            if (currentParty.fellowStatus.speca != null)
                speca1 = currentParty.fellowStatus.speca.GetComponent<SpecaBehaviour>().specaName;
            specaDisplay.SetText(speca0, speca1);

            // Updates for the position of the power gauge to reflect the consumption cost of each group leader's speca skill
            PowerGauge powerGauge = GameObject.FindObjectOfType(typeof(PowerGauge)) as PowerGauge;
            if (currentParty.leaderStatus.speca != null)
                powerGauge.SetCost(currentParty.leaderStatus.speca.GetComponent<SpecaBehaviour>().cost);

            // This is for the mouse position on the same position, but different group selected.

            if (!currentParty.isDead) {
                cursor.SetActiveRecursively(true);
                // The marker appears only while the new leader still has a move order, placed at
                // that order's destination.
                CharStateMoveTo moveTo = currentParty.leader.GetComponent<CharStateMoveTo>();
                if (moveTo != null) {
                    marker.SetActiveRecursively(true);
                    marker.transform.position = moveTo.destination;
                } else {
                    marker.SetActiveRecursively(false);
                }
                range.SetActiveRecursively(true);
                range.BroadcastMessage("ResetCursorAnim");
            }
        }

        // Leader switching
        if (Input.GetButtonDown("Switch Leader")) {
            // Swapping leaders also swaps which speca panel is active and updates the gauge cost
            // for the new leader's speca.
            currentParty.SwitchLeaderChar();
            SpecaDisplay specaDisplay = GameObject.FindObjectOfType(typeof(SpecaDisplay)) as SpecaDisplay;
            specaDisplay.Swap();

            PowerGauge powerGauge = GameObject.FindObjectOfType(typeof(PowerGauge)) as PowerGauge;
            if (currentParty.leaderStatus.speca != null)
                powerGauge.SetCost(currentParty.leaderStatus.speca.GetComponent<SpecaBehaviour>().cost);
        }

        // Toggle autoattack for current party
        if (Input.GetButtonDown("Switch Auto Attack")) {
            currentParty.SwitchAutoAttack();
        }

        // Everything below needs a living party; for a dead one all helpers are hidden and the
        // aiming area is cleared every frame.
        if (currentParty.isDead) {
            cursor.SetActiveRecursively(false);
            marker.SetActiveRecursively(false);
            range.SetActiveRecursively(false);
            moveTarget.SetActiveRecursively(false);
            lockTarget.SetActiveRecursively(false);

            areaRenderer.areaType = null; // Close areaRenderer if the group is dead
            return; // Dead can't be controlled. 
        }

        // Snap to npc or leader(for follow). BattleActor is general name, for concept(project), instead of class(code).
        BattleActor snapTarget = null;
        // Compared against squared distances, so this is a squared radius that grows with zoom.
        // Example: camera distance 20 gives 1.1 + 0.2 = 1.3, a radius of about 1.14 units.
        float snapSizeSqr = 1.1f + gameManager.mainCamera.distance * SNAP_SIZE;
        // Takes the nearest living actor other than the current party within the snap area, or
        // none.
        foreach (BattleActor target in gameManager.allActors.Where(a => a != currentParty && !a.isDead && (a.position - cursorPos).sqrMagnitude <= snapSizeSqr).OrderBy(a => (a.position - cursorPos).sqrMagnitude)) {
            snapTarget = target;
            break;
        }

        // The move target shows where a Move order would lead: the snapped actor, else the current
        // follow target, else it is hidden at the cursor.
        CharStateFollow charStateFollow = currentParty.leader.GetComponent<CharStateFollow>();
        if (snapTarget != null) {
            // Follow the snap target
            moveTarget.SetActiveRecursively(true);
            moveTarget.transform.position = snapTarget.position;
        } else if (charStateFollow != null) {
            // Keep current following target
            moveTarget.SetActiveRecursively(true);
            moveTarget.transform.position = charStateFollow.target.position;
        } else {
            // Snap to the cursor position
            moveTarget.SetActiveRecursively(false);
            moveTarget.transform.position = cursorPos;
        }

        // Move to the snap target or cursor position
        if (Input.GetButtonDown("Move")) {
            // A snapped actor is followed, and the marker is hidden since that destination moves;
            // otherwise any follow is cancelled before the party moves to the cursor.
            if (snapTarget != null) {
                currentParty.Follow(snapTarget);
                marker.SetActiveRecursively(false);
            } else {
                // Stop following
                if (charStateFollow != null) {
                    currentParty.Follow(null);
                }
                // Move to the cursor position
                currentParty.MoveTo(cursorPos);
                marker.SetActiveRecursively(true);
                marker.transform.position = cursorPos;
                marker.BroadcastMessage("ResetCursorAnim");
            }
        }

        //  Lock target. used when aiming at or attacking other parties.
        if (Input.GetButtonDown("Lock Target")) {
            // Only a party of another team can be locked; pressing the button over anything else,
            // or over nothing, clears the lock.
            if (snapTarget != null && snapTarget is PartyBehaviour && snapTarget.teamID != currentParty.teamID) {
                currentParty.LockTarget(snapTarget);
            }
            else {
                currentParty.LockTarget(null);
            }
        }

        if (currentParty.isTargetLock) {
            lockTarget.SetActiveRecursively(true);
            lockTarget.transform.position = currentParty.lockTarget.position;
        }
        else {
            lockTarget.SetActiveRecursively(false);
        }

        if (Input.GetButtonDown("Action Skill")) {
            // Sent to the party object, with no error if nothing there handles it.
            currentParty.SendMessage("FireScatteringBullet", SendMessageOptions.DontRequireReceiver);
        }

        // The renderer always gets the cursor and caster, even when the party has no speca.
        areaRenderer.cursorPos = cursorPos;
        areaRenderer.caster = currentParty;
        // Send parts of speca information to areaRenderer to draw aimming area.
        SpecaBehaviour speca = currentParty.specaPrefab != null ? currentParty.specaPrefab.GetComponent<SpecaBehaviour>() : null;
        if (speca != null) {
            // For areaRenderer
            areaRenderer.areaType = speca.area;
            areaRenderer.filterType = speca.filter;

            // For the specaTargetState.
            foreach (BattleActor target in gameManager.allActors) {
                // Every actor's caster mark is cleared first so actors that left the area lose it,
                // then each actor returned by the filter is marked, adding the component on first
                // use.
                SpecaTargetState state = target.GetComponent<SpecaTargetState>();
                if (state != null) {
                    state.caster = null;  // clear
                }
            }
            BattleActor[] targets = SpecaBehaviour.FilterSpecaTargets(speca.area, speca.filter, currentParty, gameManager.allActors, cursorPos - currentParty.position);
            foreach (BattleActor target in targets) {
                SpecaTargetState state = target.GetComponent<SpecaTargetState>();
                if (state == null)
                    state = target.gameObject.AddComponent<SpecaTargetState>();
                state.caster = currentParty;
            }
            // Use speca on current position
            if (gameManager.GetSpecaPower(currentParty.teamID) >= speca.cost) {
                // The renderer is told whether the team's power covers this speca's cost.
                areaRenderer.available = true;
                if (Input.GetButtonDown("Spell Card")) {
                    // Translate the local position to relative position (w.r.t. the leader)
                    Vector3 fwdPos;
                    // Picks the cast direction: toward the cursor for directional areas, otherwise
                    // Vector3.back. A circle or torus counts as directional only when its offset
                    // is nonzero or its width_radius is below 360.
                    switch (speca.area.form) {
                    case SpecaBehaviour.AreaType.Form.Circle:
                    case SpecaBehaviour.AreaType.Form.Torus:
                        if (speca.area.directional && ((speca.area.offset != 0) || (speca.area.width_radius < 360)))
                            fwdPos = cursorPos - currentParty.position;
                        else
                            fwdPos = Vector3.back;
                        break;
                    case SpecaBehaviour.AreaType.Form.Square:
                        if (speca.area.directional)
                            fwdPos = cursorPos - currentParty.position;
                        else
                            fwdPos = Vector3.back;
                        break;
                    default:
                        fwdPos = Vector3.back;
                        break;
                    }
                    // The leader turns to face the cast direction before the speca is invoked with
                    // that same direction.
                    currentParty.leader.transform.rotation = Quaternion.LookRotation(fwdPos);
                    // Remove the cost of spell and display spell.
                    gameManager.InvokeSpeca(currentParty, fwdPos);
                }
            } else {
                // Without enough power, pressing the button only shakes the speca display.
                if (Input.GetButtonDown("Spell Card")) {
                    // Flash the powerAmountText
                    SpecaDisplay specaDisplay = GameObject.FindObjectOfType(typeof(SpecaDisplay)) as SpecaDisplay;
                    specaDisplay.Shake();
                }
                areaRenderer.available = false;
            }
        } else {
            areaRenderer.areaType = null;
            areaRenderer.available = false;
        }

        // Shown again every frame because group changes and earlier steps may hide it.
        cursor.SetActiveRecursively(true); // cursor is always active in update operation
        if (marker.active) {
            // Hides the move marker once the party is within 0.1 units of it, a squared distance
            // under 0.01.
            if ((marker.transform.position - currentParty.position).sqrMagnitude < SNAP_SIZE)
                marker.SetActiveRecursively(false);
        }

        // Radius of range is as large as status.range
        Vector3 rangeScale = Vector3.one * currentParty.status.range;
        // The range ring is scaled to status.range on X and Z but keeps a height of 1.
        rangeScale.y = 1;
        range.transform.localScale = rangeScale;
        range.transform.position = currentParty.position;
        range.SetActiveRecursively(true);

        // Recolored every frame so toggling auto attack shows at once.
        foreach (CursorBehaviour c in range.GetComponentsInChildren<CursorBehaviour>()) {
            c.baseColor = currentParty.isAutoAttack ? AUTOATTACK : CEASE_FIRE;
        }
	}
}
