// Stand-in for Unity's engine: the object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, RectTransform). Not Unity: only what the scripts and player/ call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's object model: objects whose null checks treat destroyed ones as null,
	/// GameObjects holding component lists, and a Transform tree whose roots Engine keeps. Changes
	/// to activity, enabled state and parenting call Engine.Refresh, which sends the lifecycle
	/// messages.
	/// </summary>
	public class Object
	{
		internal bool destroyed;
		string objectName;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		internal object MemberwiseCloneInternal () { return MemberwiseClone (); }

		/// <summary>
		/// RuntimeHelpers.GetHashCode can repeat across live objects, so IDs can collide here,
		/// unlike Unity's unique instance IDs.
		/// </summary>
		public int GetInstanceID () { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode (this); }

		static bool IsNull (Object o) { return ReferenceEquals (o, null) || o.destroyed; }
		public static bool operator == (Object a, Object b) {
			bool an = IsNull (a), bn = IsNull (b);
			return an || bn ? an && bn : ReferenceEquals (a, b);
		}
		public static bool operator != (Object a, Object b) { return !(a == b); }
		public static implicit operator bool (Object o) { return !IsNull (o); }
		public override bool Equals (object o) { return o is Object ? this == (Object)o : o == null && IsNull (this); }
		public override int GetHashCode () { return GetInstanceID (); }
		public override string ToString () { return name; }

		public static T Instantiate<T> (T original) where T : Object { return (T)Instantiate ((Object)original, null); }
		public static T Instantiate<T> (T original, Transform parent) where T : Object { return (T)Instantiate ((Object)original, parent); }
		public static Object Instantiate (Object original) { return Instantiate (original, null); }
		public static Object Instantiate (Object original, Transform parent) {
			if (original is ScriptableObject) {
				Object copy = (Object)original.MemberwiseClone ();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			GameObject source = original is Component ? ((Component)original).gameObject : (GameObject)original;
			var map = new Dictionary<object, object> ();
			GameObject clone = Engine.Clone (source, map);
			clone.name = source.name + "(Clone)";
			clone.transform.SetParentSilently (parent);
			Engine.Refresh (clone);
			return (Object)map[original];
		}

		public static void Destroy (Object obj) { Destroy (obj, 0f); }
		public static void Destroy (Object obj, float t) { if (!IsNull (obj)) Engine.ScheduleDestroy (obj, Time.time + t); }
		public static void DestroyImmediate (Object obj) { if (!IsNull (obj)) Engine.DestroyNow (obj); }

		public static void DontDestroyOnLoad (Object target) {
			GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
			if (go != null) go.transform.root.gameObject.keep = true;
		}

		public static T FindObjectOfType<T> () where T : Object { return (T)FindObjectOfType (typeof (T)); }
		public static Object FindObjectOfType (Type type) {
			foreach (GameObject go in Engine.Walk (true))
				foreach (Component c in go.components)
					if (type.IsInstanceOfType (c)) return c;
			return null;
		}
		public static T[] FindObjectsOfType<T> () where T : Object {
			var found = new List<T> ();
			foreach (GameObject go in Engine.Walk (true))
				foreach (Component c in go.components)
					if (c is T) found.Add ((T)(Object)c);
			return found.ToArray ();
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component> ();
		internal bool keep;
		bool active = true;

		public GameObject () : this ("New Game Object") { }
		public GameObject (string name, params Type[] types) {
			this.name = name;
			// Every new object gets a RectTransform here, unlike Unity, which gives a new
			// GameObject a plain Transform.
			components.Add (new RectTransform { gameObject = this });
			Engine.roots.Add (this);
			foreach (Type t in types) if (!typeof (Transform).IsAssignableFrom (t)) AddComponent (t);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public string tag { get; set; }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy {
			get { return !destroyed && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		internal void SetActiveSilently (bool value) { active = value; }

		public void SetActive (bool value) {
			if (active == value) return;
			active = value;
			Engine.Refresh (this);
		}

		public T AddComponent<T> () where T : Component { return (T)AddComponent (typeof (T)); }
		public Component AddComponent (Type type) {
			if (typeof (Transform).IsAssignableFrom (type)) return transform;
			var c = (Component)Activator.CreateInstance (type, true);
			c.gameObject = this;
			components.Add (c);
			Engine.Refresh (this, c);
			return c;
		}

		public T GetComponent<T> () { return (T)(object)GetComponent (typeof (T)); }
		public Component GetComponent (Type type) {
			foreach (Component c in components) if (type.IsInstanceOfType (c)) return c;
			return null;
		}
		public T[] GetComponents<T> () {
			var found = new List<T> ();
			foreach (Component c in components) if (c is T) found.Add ((T)(object)c);
			return found.ToArray ();
		}

		public T GetComponentInChildren<T> () { return GetComponentInChildren<T> (false); }
		public T GetComponentInChildren<T> (bool includeInactive) {
			T[] all = GetComponentsInChildren<T> (includeInactive);
			return all.Length > 0 ? all[0] : default (T);
		}
		public T[] GetComponentsInChildren<T> () { return GetComponentsInChildren<T> (false); }
		public T[] GetComponentsInChildren<T> (bool includeInactive) {
			var found = new List<T> ();
			foreach (GameObject go in Engine.Subtree (this, !includeInactive))
				foreach (Component c in go.components) if (c is T) found.Add ((T)(object)c);
			return found.ToArray ();
		}
		public T GetComponentInParent<T> () {
			for (Transform t = transform; t != null; t = t.parent) {
				T c = t.gameObject.GetComponent<T> ();
				if (c != null) return c;
			}
			return default (T);
		}

		public void SendMessage (string methodName) { SendMessage (methodName, null); }
		/// <summary>
		/// The options are ignored, so a missing receiver is never reported, unlike Unity, where
		/// RequireReceiver logs an error.
		/// </summary>
		public void SendMessage (string methodName, SendMessageOptions options) { SendMessage (methodName, null); }
		public void SendMessage (string methodName, object value) {
			foreach (Component c in components.ToArray ()) Engine.Send (c, methodName, value);
		}
	}

	public class Component : Object
	{
		internal GameObject owner;
		internal bool awoken, onEnabled, started;
		internal Action update;

		public GameObject gameObject { get { return owner; } internal set { owner = value; } }
		public Transform transform { get { return owner.transform; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }

		public T GetComponent<T> () { return owner.GetComponent<T> (); }
		public Component GetComponent (Type type) { return owner.GetComponent (type); }
		public T[] GetComponents<T> () { return owner.GetComponents<T> (); }
		public T GetComponentInChildren<T> () { return owner.GetComponentInChildren<T> (); }
		public T GetComponentInChildren<T> (bool includeInactive) { return owner.GetComponentInChildren<T> (includeInactive); }
		public T[] GetComponentsInChildren<T> () { return owner.GetComponentsInChildren<T> (); }
		public T[] GetComponentsInChildren<T> (bool includeInactive) { return owner.GetComponentsInChildren<T> (includeInactive); }
		public T GetComponentInParent<T> () { return owner.GetComponentInParent<T> (); }
		public void SendMessage (string methodName) { owner.SendMessage (methodName); }
		public void SendMessage (string methodName, object value) { owner.SendMessage (methodName, value); }

		internal bool Live { get { return owner.activeInHierarchy && !(this is Behaviour && !((Behaviour)this).enabled); } }

		/// <summary>Called on a copy made by Instantiate; remap turns a reference into the copy's.</summary>
		internal virtual void OnCloned (Func<object, object> remap) { }

		/// <summary>The line `show` prints for this component, or null.</summary>
		internal virtual string Describe () { return null; }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		public bool enabled {
			get { return isEnabled; }
			set { if (isEnabled == value) return; isEnabled = value; Engine.Refresh (gameObject); }
		}
		public bool isActiveAndEnabled { get { return Live; } }
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine (IEnumerator routine) { return Engine.StartCoroutine (this, routine); }
		public Coroutine StartCoroutine (string methodName) {
			return StartCoroutine ((IEnumerator)Engine.FindMethod (GetType (), methodName).Invoke (this, null));
		}
		public void StopCoroutine (Coroutine routine) { if (routine != null) routine.done = true; }
		public void StopCoroutine (IEnumerator routine) { Engine.StopCoroutines (this, routine); }
		public void StopAllCoroutines () { Engine.StopCoroutines (this, null); }
		public void Invoke (string methodName, float time) { StartCoroutine (Engine.Delayed (this, methodName, time)); }
		/// <summary>
		/// Stops every coroutine of this behaviour, not only pending Invoke calls as in Unity.
		/// </summary>
		public void CancelInvoke () { StopAllCoroutines (); }
		public static void print (object message) { Debug.Log (message); }
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentTransform;
		internal List<Transform> children = new List<Transform> ();
		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = new Vector3 (1, 1, 1);
		public Vector3 position {
			// Only parent positions are added; parent rotation and scale are ignored, unlike
			// Unity.
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}

		public Transform parent { get { return parentTransform; } set { SetParent (value); } }
		public Transform root { get { return parent == null ? this : parent.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild (int index) { return children[index]; }
		public int GetSiblingIndex () { return parent == null ? Engine.roots.IndexOf (gameObject) : parent.children.IndexOf (this); }
		public void SetSiblingIndex (int index) {
			// Root objects keep their order here, unlike Unity, which reorders roots in the scene.
			if (parent == null) return;
			parent.children.Remove (this);
			parent.children.Insert (Math.Min (index, parent.children.Count), this);
		}
		public void SetAsLastSibling () { SetSiblingIndex (int.MaxValue); }
		public void SetAsFirstSibling () { SetSiblingIndex (0); }
		public Transform Find (string n) {
			// Only direct children with exactly this name match; Unity also takes a path with
			// slashes.
			foreach (Transform c in children) if (c.name == n) return c;
			return null;
		}
		public bool IsChildOf (Transform t) { for (Transform p = this; p != null; p = p.parent) if (p == t) return true; return false; }
		public IEnumerator GetEnumerator () { return children.ToArray ().GetEnumerator (); }

		public void SetParent (Transform p) { SetParent (p, true); }
		public void SetParent (Transform p, bool worldPositionStays) {
			Vector3 world = position;
			SetParentSilently (p);
			if (worldPositionStays) position = world;
			Engine.Refresh (gameObject);
		}

		internal void SetParentSilently (Transform p) {
			if (parentTransform != null) parentTransform.children.Remove (this);
			else Engine.roots.Remove (gameObject);
			parentTransform = p;
			if (p != null) p.children.Add (this);
			else Engine.roots.Add (gameObject);
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta { get; set; }
		public Vector2 offsetMin { get; set; }
		public Vector2 offsetMax { get; set; }
		public Vector2 anchoredPosition { get; set; }
		public Vector2 anchorMin { get; set; }
		public Vector2 anchorMax { get; set; }
		public Vector2 pivot { get; set; }
		/// <summary>
		/// Size comes from sizeDelta alone and the corner sits at zero, unlike Unity, which derives
		/// rect from anchors, parent size and pivot.
		/// </summary>
		public Rect rect { get { return new Rect (0, 0, sizeDelta.x, sizeDelta.y); } }
	}
}
