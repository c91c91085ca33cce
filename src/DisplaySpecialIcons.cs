/*
 * Shows skill icons at fixed locator points. Each locator lazily gets one panel from PanelPrefab,
 * whose texture comes from the passive, active or composition array according to the skill id.
 * This class only deactivates panels, so later calls reuse them.
 */
using UnityEngine;
using System.Collections.Generic;

public class DisplaySpecialIcons : MonoBehaviour {

    public Transform[] Locators;
    public Texture[] PassiveTexs;
    public Texture[] ActiveTexs;
    public Texture[] CompositionTexs;

    public GameObject PanelPrefab;

    private GameObject[] panels;

    private void Awake () {
         // panels is sized here, so Set and ClearAll rely on Awake having run.
         panels = new GameObject[Locators.Length];
    }
    
    public void Set (int index, SpecialSkillDisplay.ID id) {
        // Indexes outside the locators are ignored. An id with no texture hides the panel at that
        // index.
        if (0 <= index && index < Locators.Length) {
            Texture tex = getTexture (id);
            if (tex != null) {
                if (panels[index] == null) {
                    // 生成
                    GameObject panel = Instantiate(PanelPrefab) as GameObject;
                    panel.transform.parent = Locators [index];
                    panel.transform.localPosition = Vector3.zero;
                    panels [index] = panel;
                }
                panels [index].active = true;
                // テクスチャのセット
                Renderer renderer = panels[index].GetComponent<Renderer>();
                renderer.material.mainTexture = tex;
            } else if (panels[index] != null) {
                panels [index].active = false;
            }
        }
    }

    public void Set (List<SpecialSkillDisplay.ID> idList) {
        // Clearing first hides panels beyond the list's length; entries past the last locator are
        // dropped.
        ClearAll ();
        for (int i = 0; i < idList.Count; i++) {
            Set (i, idList[i]);
        }
    }
    
    public void ClearAll () {
        for (int i = 0; i < panels.Length; i++) {
            if (panels[i] != null) {
                panels [i].active = false;
            }
        }
    }
    
    /// <summary>
    /// Ids are grouped by flag base values: below Active is passive, below Composition is active,
    /// the rest composition; the offset from the group base indexes that texture array.
    /// </summary>
    protected Texture getTexture (SpecialSkillDisplay.ID id) {
        int index = 0;
        if (id == SpecialSkillDisplay.ID.None) {
            return null;
        } else if (id < SpecialSkillDisplay.ID.Active) {
            index = id - SpecialSkillDisplay.ID.Passive;
            return index < PassiveTexs.Length ? PassiveTexs[index] : null;
        } else if (id < SpecialSkillDisplay.ID.Composition) {
            // Active + 2 gives index 2 into ActiveTexs, or null when that array holds fewer than
            // three textures.
            index = id - SpecialSkillDisplay.ID.Active;
            return index < ActiveTexs.Length ? ActiveTexs[index] : null;
        } else {
            index = id - SpecialSkillDisplay.ID.Composition;
            return index < CompositionTexs.Length ? CompositionTexs[index] : null;
        }
    }

}
