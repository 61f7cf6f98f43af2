// Stands in for Unity's UI package (UnityEngine.UI, UnityEngine.Events): the components keep the
// values the scripts set; `show` reads them through Describe(). Nothing is drawn or laid out.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>A list of listeners called in the order they were added.</summary>
    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void RemoveListener(UnityAction call) { listeners.Remove(call); }

        public void RemoveAllListeners() { listeners.Clear(); }

        public void Invoke()
        {
            // A listener may add or remove listeners; this call runs the ones there when it began.
            foreach (UnityAction call in listeners.ToArray())
                call();
        }

        /// <summary>Adds this event's listeners to another one, each passed through map first.</summary>
        internal void CopyListenersTo(UnityEvent other, Func<UnityAction, UnityAction> map)
        {
            foreach (UnityAction call in listeners)
                other.listeners.Add(map(call));
        }
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>Base of the UI components. Start is virtual so derived texts can extend it.</summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Start() { }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public abstract class Graphic : UIBehaviour
    {
        public Color color = new Color(1f, 1f, 1f, 1f);

        public RectTransform rectTransform { get { return (RectTransform)transform; } }

        /// <summary>Asks for a redraw; nothing is drawn here.</summary>
        public virtual void SetAllDirty() { }
    }

    public class Text : Graphic
    {
        public string text = "";

        internal override string Describe() { return "text " + name + ": " + text; }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
        public bool fillClockwise = true;

        internal override string Describe()
        {
            return "image " + name + ": " + (sprite != null ? sprite.name : "none");
        }
    }

    /// <summary>How focus moves between selectables with keys or a gamepad.</summary>
    public struct Navigation
    {
        public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }

        public Mode mode;
        public Selectable selectOnUp;
        public Selectable selectOnDown;
        public Selectable selectOnLeft;
        public Selectable selectOnRight;

        public static Navigation defaultNavigation
        {
            get { return new Navigation { mode = Mode.Automatic }; }
        }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public Navigation navigation = Navigation.defaultNavigation;

        /// <summary>False when this or an enclosing CanvasGroup is not interactable, as in Unity.</summary>
        public virtual bool IsInteractable()
        {
            if (!interactable)
                return false;
            for (Transform t = transform; t != null; t = t.parent)
                foreach (CanvasGroup group in t.gameObject.GetComponents<CanvasGroup>())
                    if (group.enabled && !group.interactable)
                        return false;
            return true;
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        internal override string Describe()
        {
            return "button " + name + (IsInteractable() ? "" : " off");
        }

        /// <summary>
        /// The copy gets its own onClick with the same listeners; a listener that is a method of an
        /// object inside the copied hierarchy is bound to that object's copy, as Unity does with the
        /// listeners set in the editor.
        /// </summary>
        internal override void OnCloned(Func<object, object> remap)
        {
            ButtonClickedEvent original = onClick;
            onClick = new ButtonClickedEvent();
            original.CopyListenersTo(onClick, call =>
            {
                Object target = call.Target as Object;
                object copy = target != null ? remap(target) : null;
                if (copy == null || ReferenceEquals(copy, target))
                    return call;
                return (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), copy, call.Method);
            });
        }
    }

    public class CanvasScaler : UIBehaviour
    {
        /// <summary>0 scales by width, 1 by height.</summary>
        public float matchWidthOrHeight;
    }

    public class GridLayoutGroup : UIBehaviour
    {
        public enum Constraint { Flexible = 0, FixedColumnCount = 1, FixedRowCount = 2 }

        public Vector2 cellSize = new Vector2(100f, 100f);
        public Vector2 spacing = new Vector2(0f, 0f);
        public RectOffset padding = new RectOffset(0, 0, 0, 0);
        public Constraint constraint = Constraint.Flexible;
        public int constraintCount = 2;
    }
}
