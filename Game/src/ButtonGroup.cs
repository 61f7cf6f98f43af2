/*
 * A serializable group of UI buttons tagged with an integer. It lets callers switch the
 * interactable state of every button at once and find a member by GameObject name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class ButtonGroup {
    public int groupTag;

    public List<Button> buttons;

    private bool _interactable;

    /// <summary>
    /// The setter stores the value and pushes it to every listed button. The getter returns only
    /// the last value set, which starts as false, not the buttons' current state.
    /// </summary>
    public bool Interactable {
        get {
            return _interactable;
        }
        set {
            _interactable = value;
            if (buttons != null) {
                foreach (var item in buttons) {
                    item.interactable = _interactable;
                }
            }
        }
    }

    /// <summary>
    /// The name match is exact and case-sensitive; a null list gives false here, and Get gives
    /// null.
    /// </summary>
    public bool Includes (string buttonName) {
        if (buttons != null) {
            foreach (var item in buttons) {
                if (item.name.Equals (buttonName)) {
                    return true;
                }
            }
        }

        return false;
    }

    public Button Get (string buttonName) {
        if (buttons != null) {
            foreach (var item in buttons) {
                if (item.name.Equals (buttonName)) {
                    return item;
                }
            }
        }

        return null;
    }
}
