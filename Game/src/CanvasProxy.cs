/*
 * Holds references to a Canvas and a scene Camera for other components.
 */
using UnityEngine;

public class CanvasProxy : MonoBehaviour
{
    public Canvas canvas;
    public Camera sceneCamera;
}
