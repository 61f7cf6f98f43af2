// Stand-in for Unity's engine: the player loop (messages found by name, coroutines, end-of-frame
// destroy), Time, Instantiate's copy and SceneManager with scenes built by code. Not Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	/// <summary>
	/// Runs the imitated player loop: each Frame advances a fixed clock, loads pending scenes,
	/// sends Start and Update to live components, steps coroutines by what they last yielded, then
	/// carries out due destroys. Messages are found by name through reflection and cached. Refresh
	/// and DestroyNow send Awake, OnEnable, OnDisable and OnDestroy. Clone copies a tree and remaps
	/// references to the copies, and SceneManager runs registered scene builders.
	/// </summary>
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext () { return keepWaiting; }
		public void Reset () { }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object waitFor;
		internal float resumeAt;
		internal int lastFrame;
		internal bool done;
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get { return isDone ? 1f : 0f; } }
		/// <summary>
		/// Ignored: loads finish on the next frame whatever its value, unlike Unity, which holds a
		/// load short of activation while it is false.
		/// </summary>
		public bool allowSceneActivation { get; set; } = true;
	}

	public static class Time
	{
		internal const float step = 1f / 30f;
		public static int frameCount { get; internal set; }
		public static float time { get { return (float)(frameCount * (double)step); } }
		public static float deltaTime { get { return step * timeScale; } }
		public static float unscaledDeltaTime { get { return step; } }
		public static float timeScale { get; set; } = 1f;
		/// <summary>
		/// Game time is frame count times a fixed thirtieth of a second, and realtimeSinceStartup
		/// repeats it, unlike Unity, whose real time follows the clock.
		/// </summary>
		public static float realtimeSinceStartup { get { return time; } }
	}

	internal static class Engine
	{
		internal static readonly List<GameObject> roots = new List<GameObject> ();
		internal static int building;
		static readonly List<Coroutine> coroutines = new List<Coroutine> ();
		static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>> ();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo> ();

		internal static void Clear () {
			foreach (GameObject go in roots.ToArray ()) DestroyNow (go);
			roots.Clear ();
			coroutines.Clear ();
			doomed.Clear ();
		}

		// ---- hierarchy ----
		/// <summary>
		/// go and, depth-first in child order, the objects under it; activeOnly leaves out inactive
		/// children and their subtrees (go itself is searched whatever its state, as the scripts
		/// expect when they look into a hidden panel).
		/// </summary>
		internal static IEnumerable<GameObject> Subtree (GameObject go, bool activeOnly) {
			yield return go;
			foreach (Transform child in go.transform.children.ToArray ())
				if (!activeOnly || child.gameObject.activeSelf)
					foreach (GameObject g in Subtree (child.gameObject, activeOnly)) yield return g;
		}

		internal static List<GameObject> Walk (bool activeOnly) {
			var all = new List<GameObject> ();
			foreach (GameObject root in roots.ToArray ())
				if (!activeOnly || root.activeSelf) all.AddRange (Subtree (root, activeOnly));
			return all;
		}

		// ---- messages ----
		internal static MethodInfo FindMethod (Type type, string name, int args = 0) {
			string key = type.FullName + ":" + name + ":" + args;
			MethodInfo found;
			if (methods.TryGetValue (key, out found)) return found;
			for (Type t = type; found == null && t != null && t != typeof (Component); t = t.BaseType)
				found = t.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault (m => m.Name == name && m.GetParameters ().Length == args && !m.IsGenericMethod);
			return methods[key] = found;
		}

		internal static void Send (Component c, string message, object arg = null) {
			if (c.destroyed) return;
			MethodInfo m = arg == null ? FindMethod (c.GetType (), message) ?? FindMethod (c.GetType (), message, 1)
				: FindMethod (c.GetType (), message, 1);
			if (m == null) return;
			try {
				object result = m.Invoke (c, m.GetParameters ().Length == 1 ? new[] { arg } : null);
				if (result is IEnumerator && c is MonoBehaviour) StartCoroutine ((MonoBehaviour)c, (IEnumerator)result);
			} catch (TargetInvocationException e) {
				Report (e.InnerException);
			}
		}

		internal static void Report (Exception e) {
			Host.Errors.Add (e);
			Debug.LogError (e.ToString ());
		}

		/// <summary>Sends Awake/OnEnable/OnDisable that the active state of go's subtree now calls for.</summary>
		internal static void Refresh (GameObject go, Component only = null) {
			if (building > 0 || go.destroyed) return;
			foreach (GameObject g in Subtree (go, false).ToList ()) {
				foreach (Component c in g.components.ToArray ()) {
					if (c.destroyed || (only != null && c != only)) continue;
					if (g.activeInHierarchy && !c.awoken) { c.awoken = true; Send (c, "Awake"); }
					bool live = !c.destroyed && c.awoken && c.Live;
					if (live && !c.onEnabled) { c.onEnabled = true; Send (c, "OnEnable"); }
					else if (!live && c.onEnabled) { c.onEnabled = false; Send (c, "OnDisable"); }
				}
				if (!g.activeInHierarchy)
					foreach (Coroutine co in coroutines) if (co.owner.gameObject == g) co.done = true;
			}
		}

		// ---- destroy ----
		internal static void ScheduleDestroy (Object obj, float at) { doomed.Add (new KeyValuePair<Object, float> (obj, at)); }

		internal static void DestroyNow (Object obj) {
			if (obj.destroyed) return;
			if (obj is GameObject) {
				var go = (GameObject)obj;
				foreach (GameObject g in Subtree (go, false).ToList ()) {
					foreach (Component c in g.components.ToArray ()) Kill (c);
					g.destroyed = true;
				}
				if (go.transform.parent != null) go.transform.parent.children.Remove (go.transform);
				roots.Remove (go);
			} else if (obj is Transform) {
				// Destroying a Transform destroys its whole object here; Unity refuses and logs an
				// error.
				DestroyNow (((Transform)obj).gameObject);
			} else if (obj is Component) {
				Kill ((Component)obj);
				((Component)obj).gameObject.components.Remove ((Component)obj);
			} else obj.destroyed = true;
		}

		static void Kill (Component c) {
			if (c.onEnabled) { c.onEnabled = false; Send (c, "OnDisable"); }
			if (c.awoken) Send (c, "OnDestroy");
			c.destroyed = true;
			foreach (Coroutine co in coroutines) if (co.owner == c) co.done = true;
		}

		// ---- Instantiate ----
		internal static GameObject Clone (GameObject source, Dictionary<object, object> map) {
			var pairs = new List<KeyValuePair<Component, Component>> ();
			GameObject copy = CloneTree (source, map, pairs);
			Func<object, object> remap = o => o != null && map.ContainsKey (o) ? map[o] : o;
			foreach (var pair in pairs) {
				for (Type t = pair.Value.GetType (); t != typeof (Component); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (f.DeclaringType == typeof (Transform)) continue;
						object value = f.GetValue (pair.Value);
						if (value is Object) f.SetValue (pair.Value, remap (value));
						else if (value is Array && !(value is byte[])) {
							var array = (Array)((Array)value).Clone ();
							for (int i = 0; i < array.Length; i++) array.SetValue (remap (array.GetValue (i)), i);
							f.SetValue (pair.Value, array);
						} else if (value is IList && value.GetType ().IsGenericType && !(value is IDictionary)) {
							var list = (IList)Activator.CreateInstance (value.GetType ());
							foreach (object item in (IList)value) list.Add (remap (item));
							f.SetValue (pair.Value, list);
						}
					}
				pair.Value.OnCloned (remap);
			}
			return copy;
		}

		static GameObject CloneTree (GameObject source, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs) {
			var go = new GameObject (source.name);
			go.SetActiveSilently (source.activeSelf);
			go.tag = source.tag;
			map[source] = go;
			go.components.Clear ();
			foreach (Component c in source.components) {
				var copy = (Component)c.MemberwiseCloneInternal ();
				copy.gameObject = go;
				copy.awoken = copy.onEnabled = copy.started = false;
				copy.update = null;
				go.components.Add (copy);
				map[c] = copy;
				pairs.Add (new KeyValuePair<Component, Component> (c, copy));
			}
			var t = go.transform;
			t.children = new List<Transform> ();
			t.parentTransform = null;
			foreach (Transform child in source.transform.children) {
				GameObject childCopy = CloneTree (child.gameObject, map, pairs);
				childCopy.transform.SetParentSilently (t);
			}
			return go;
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine (MonoBehaviour owner, IEnumerator routine) {
			if (!owner.gameObject.activeInHierarchy) {
				Debug.LogError ("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = owner, routine = routine, lastFrame = Time.frameCount };
			coroutines.Add (co);
			Advance (co);
			return co;
		}

		internal static void StopCoroutines (MonoBehaviour owner, IEnumerator routine) {
			foreach (Coroutine co in coroutines)
				if (co.owner == owner && (routine == null || co.routine == routine)) co.done = true;
		}

		static void Advance (Coroutine co) {
			try {
				if (!co.routine.MoveNext ()) { co.done = true; return; }
			} catch (Exception e) {
				co.done = true;
				Report (e);
				return;
			}
			object y = co.routine.Current;
			if (y is IEnumerator) y = StartCoroutine (co.owner, (IEnumerator)y);
			if (y is WaitForSeconds) co.resumeAt = Time.time + ((WaitForSeconds)y).seconds;
			co.waitFor = y;
		}

		static bool Ready (Coroutine co) {
			object w = co.waitFor;
			if (w is WaitForSeconds) return Time.time >= co.resumeAt - 0.0001f;
			if (w is Coroutine) return ((Coroutine)w).done;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			if (w is CustomYieldInstruction) return !((CustomYieldInstruction)w).keepWaiting;
			// WaitForEndOfFrame and null both resume on the next frame here, unlike Unity, which
			// resumes WaitForEndOfFrame at the end of the same frame.
			return true;
		}

		internal static IEnumerator Delayed (MonoBehaviour owner, string method, float time) {
			yield return new WaitForSeconds (time);
			Send (owner, method);
		}

		// ---- the frame ----
		internal static void Frame () {
			Time.frameCount++;
			SceneManager.LoadPending ();
			List<GameObject> live = Walk (true);
			foreach (GameObject go in live)
				foreach (Component c in go.components.ToArray ())
					if (!c.started && c.awoken && c.Live) { c.started = true; Send (c, "Start"); }
			foreach (GameObject go in live)
				foreach (Component c in go.components.ToArray ())
					if (c.started && c.Live) CallUpdate (c);
			foreach (Coroutine co in coroutines.ToArray ()) {
				if (co.done) continue;
				if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
				if (co.lastFrame != Time.frameCount && Ready (co)) { co.lastFrame = Time.frameCount; Advance (co); }
			}
			coroutines.RemoveAll (co => co.done);
			var due = doomed.Where (d => d.Value <= Time.time).ToList ();
			doomed.RemoveAll (d => d.Value <= Time.time);
			foreach (var d in due) DestroyNow (d.Key);
		}

		static void CallUpdate (Component c) {
			if (c.update == null) {
				MethodInfo m = FindMethod (c.GetType (), "Update");
				c.update = m == null ? (Action)(() => { }) : (Action)Delegate.CreateDelegate (typeof (Action), c, m);
			}
			try {
				c.update ();
			} catch (Exception e) {
				Report (e);
			}
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		public int buildIndex { get; internal set; }
	}

	public static class SceneManager
	{
		static readonly Dictionary<int, Action> builders = new Dictionary<int, Action> ();
		static readonly List<KeyValuePair<int, LoadSceneMode>> pending = new List<KeyValuePair<int, LoadSceneMode>> ();
		static readonly List<AsyncOperation> operations = new List<AsyncOperation> ();
		static int active;

		/// <summary>Stand-in extra: the host program registers the code that builds each scene.</summary>
		public static void Register (int buildIndex, Action build) { builders[buildIndex] = build; }

		internal static void Clear () { builders.Clear (); pending.Clear (); operations.Clear (); }

		public static Scene GetActiveScene () { return new Scene { buildIndex = active }; }

		public static void LoadScene (int sceneBuildIndex) { LoadScene (sceneBuildIndex, LoadSceneMode.Single); }
		public static void LoadScene (int sceneBuildIndex, LoadSceneMode mode) { LoadSceneAsync (sceneBuildIndex, mode); }
		public static AsyncOperation LoadSceneAsync (int sceneBuildIndex) { return LoadSceneAsync (sceneBuildIndex, LoadSceneMode.Single); }
		public static AsyncOperation LoadSceneAsync (int sceneBuildIndex, LoadSceneMode mode) {
			// Throws for an unknown index, unlike Unity, which logs an error.
			if (!builders.ContainsKey (sceneBuildIndex)) throw new ArgumentException ("Scene with build index " + sceneBuildIndex + " is not registered");
			var op = new AsyncOperation ();
			pending.Add (new KeyValuePair<int, LoadSceneMode> (sceneBuildIndex, mode));
			operations.Add (op);
			return op;
		}

		internal static void LoadPending () {
			while (pending.Count > 0) {
				var load = pending[0];
				AsyncOperation op = operations[0];
				pending.RemoveAt (0);
				operations.RemoveAt (0);
				if (load.Value == LoadSceneMode.Single) {
					foreach (GameObject go in Engine.roots.ToArray ()) if (!go.keep) Engine.DestroyNow (go);
					active = load.Key;
				}
				var before = new HashSet<GameObject> (Engine.roots);
				Engine.building++;
				try {
					builders[load.Key] ();
				} finally {
					Engine.building--;
				}
				foreach (GameObject go in Engine.roots.ToArray ()) if (!before.Contains (go)) Engine.Refresh (go);
				op.isDone = true;
			}
		}
	}
}
