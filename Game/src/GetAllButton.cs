using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs in edit mode too. Fills the interface's button list with every child Button, inactive ones
/// included.
/// </summary>
[ExecuteInEditMode]
public class GetAllButton : MonoBehaviour {
    GameplayGraphicInterface ggi;

    // Start is called before the first frame update
    void Start () {
        ggi = FindObjectOfType<GameplayGraphicInterface> ();
        ggi.allButtons = GetComponentsInChildren<Button> (true);
    }
}
