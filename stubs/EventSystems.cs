// Stands in for Unity's event system (UnityEngine.EventSystems): it keeps the selected object and
// tells the handlers on the old and new selection. There is no input module or raycasting.
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }

    public interface ISelectHandler : IEventSystemHandler
    {
        void OnSelect(BaseEventData eventData);
    }

    public interface IDeselectHandler : IEventSystemHandler
    {
        void OnDeselect(BaseEventData eventData);
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }

        /// <summary>The object being selected (also in OnDeselect of the one losing the selection).</summary>
        public GameObject selectedObject { get; set; }
    }

    public class EventSystem : UIBehaviour
    {
        private static EventSystem current_;
        private GameObject currentSelected;
        private bool selecting;

        /// <summary>
        /// The active event system. When no scene has one, one is made on first use and kept across
        /// scene loads.
        /// </summary>
        public static EventSystem current
        {
            get
            {
                if (current_ == null)
                {
                    GameObject go = new GameObject("EventSystem");
                    DontDestroyOnLoad(go);
                    current_ = go.AddComponent<EventSystem>();
                }
                return current_;
            }
            set { current_ = value; }
        }

        public GameObject currentSelectedGameObject
        {
            get { return currentSelected; }
        }

        private void OnEnable()
        {
            if (current_ == null)
                current_ = this;
        }

        private void OnDisable()
        {
            if (current_ == this)
                current_ = null;
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, new BaseEventData(this));
        }

        /// <summary>
        /// Calls OnDeselect on the old selection's handlers, then OnSelect on the new one's; both get
        /// data with selectedObject set to the new selection. Selecting the current one does nothing.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (selecting)
            {
                Debug.LogError("Attempting to select " + (selected != null ? selected.name : "null") + " while already selecting an object.");
                return;
            }
            if (selected == currentSelected)
                return;

            selecting = true;
            try
            {
                pointer.selectedObject = selected;
                GameObject old = currentSelected;
                foreach (IDeselectHandler handler in Handlers<IDeselectHandler>(old))
                    handler.OnDeselect(pointer);
                currentSelected = selected;
                foreach (ISelectHandler handler in Handlers<ISelectHandler>(selected))
                    handler.OnSelect(pointer);
            }
            finally
            {
                selecting = false;
            }
        }

        /// <summary>Like Unity's ExecuteEvents: only an active object's enabled components get the event.</summary>
        private static T[] Handlers<T>(GameObject go) where T : class
        {
            if (go == null || !go.activeInHierarchy)
                return new T[0];
            var handlers = new System.Collections.Generic.List<T>();
            foreach (Component c in go.GetComponents<Component>())
            {
                Behaviour b = c as Behaviour;
                if (c is T && (b == null || b.isActiveAndEnabled))
                    handlers.Add(c as T);
            }
            return handlers.ToArray();
        }
    }
}
