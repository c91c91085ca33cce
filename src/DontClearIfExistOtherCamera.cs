/*
 * When another camera exists at startup, this camera becomes an overlay that clears depth only, is
 * untagged and has its listener disabled; otherwise the component removes itself.
 */
using UnityEngine;

public class DontClearIfExistOtherCamera : MonoBehaviour {
    void Awake() {
        foreach (Camera c in FindObjectsOfType(typeof(Camera))) {
            if (c != camera) {
                tag = "Untagged";
                camera.clearFlags = CameraClearFlags.Depth;
                GetComponent<AudioListener>().enabled = false;
                return;
            }
        }
        Destroy(this);
    }
}
