/*
 * Holds a reference to the camera assigned to this scene.
 */
using Facebook.Unity;
using UnityEngine;

public class SceneRoot : MonoBehaviour
{
	public Camera sceneCamera;
}
