/*
 * Sets the Animator bool isHighlightable to true each time the object is enabled.
 */
using UnityEngine;

public class ButtonHilightable : MonoBehaviour
{
    Animator myAnim;
    void Awake()
    {
        myAnim = GetComponent<Animator>();
    }

    private void OnEnable() {
        myAnim.SetBool("isHighlightable", true);
    }
}
