/*
 * Closes the most recent GUI window layer when the right mouse button is released. It does nothing
 * in position-choice mode or while IsCloserEnabled is false.
 */
using UnityEngine;

public class GUICloser : MonoBehaviour {

    private bool isEnabled = true;

    public bool IsCloserEnabled {
        get {
            return isEnabled;
        }
        set {
            this.isEnabled = value;
        }
    }

    void Update() {
        if (PositionChoiceManager.IsChoiceMode()) { return; }
        if (Input.GetMouseButtonUp(1) && IsCloserEnabled) {
            GUIManager.Destroy();
        }
    }
}
