// Stands in for Unity's Canvas, CanvasGroup and Camera: they hold the values the scripts read and
// set; nothing is rendered.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        /// <summary>The canvas covers the whole screen, in pixels.</summary>
        public Rect pixelRect
        {
            get { return new Rect(0f, 0f, Screen.width, Screen.height); }
        }
    }

    /// <summary>Fades and locks a UI subtree (Selectable.IsInteractable reads interactable).</summary>
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public class Camera : Behaviour
    {
        /// <summary>The viewport, as fractions of the screen.</summary>
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
    }
}
