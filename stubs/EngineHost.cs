// Stand-in for Unity's engine: Application, Screen, Input, Debug and the host loop that runs frames on
// typed commands (show, click NAME, wait SECONDS, key NAME, link URL, quit). Not Unity.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
	public enum SystemLanguage { Czech, Dutch, English, French, German, Italian, Spanish, Unknown }

	public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }

	public enum KeyCode { None, Backspace, Tab, Return, Escape, Space, LeftArrow, RightArrow, UpArrow, DownArrow, Menu }

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public static class Application
	{
		static readonly Dictionary<string, SystemLanguage> languages = new Dictionary<string, SystemLanguage> {
			{ "cs", SystemLanguage.Czech }, { "nl", SystemLanguage.Dutch }, { "en", SystemLanguage.English },
			{ "fr", SystemLanguage.French }, { "de", SystemLanguage.German }, { "it", SystemLanguage.Italian },
			{ "es", SystemLanguage.Spanish } };

		public static bool isPlaying { get { return true; } }
		/// <summary>The player stands in for the Android device (see Android.cs).</summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string persistentDataPath { get { Directory.CreateDirectory (Host.DataPath); return Host.DataPath; } }
		public static string streamingAssetsPath { get { return Path.Combine (AppContext.BaseDirectory, "StreamingAssets"); } }

		/// <summary>From the process's locale (LANG), as a phone's system language.</summary>
		public static SystemLanguage systemLanguage {
			get {
				string lang = Environment.GetEnvironmentVariable ("LC_ALL");
				if (string.IsNullOrEmpty (lang)) lang = Environment.GetEnvironmentVariable ("LANG") ?? "";
				SystemLanguage found;
				return lang.Length >= 2 && languages.TryGetValue (lang.Substring (0, 2).ToLowerInvariant (), out found) ? found : SystemLanguage.Unknown;
			}
		}

		/// <summary>Stand-in for the system browser: prints the address.</summary>
		public static void OpenURL (string url) { Host.Print ("open url " + url); }

		public static void Quit () {
			foreach (GameObject go in Engine.Walk (false))
				foreach (Component c in go.components.ToArray ()) if (c.awoken) Engine.Send (c, "OnApplicationQuit");
			Host.quitting = true;
		}
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 1080;
		public static int height { get; internal set; } = 1920;
		public static float dpi { get; internal set; } = 480;
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
	}

	public static class Input
	{
		internal static KeyCode pressed;
		public static bool multiTouchEnabled { get; set; } = true;
		public static bool GetKeyDown (KeyCode key) { return key != KeyCode.None && pressed == key; }
	}

	public static class Debug
	{
		public static void Log (object message) { Console.Error.WriteLine (message); }
		public static void LogFormat (string format, params object[] args) { Log (string.Format (format, args)); }
		public static void LogWarning (object message) { Console.Error.WriteLine ("warning: " + message); }
		public static void LogError (object message) { Console.Error.WriteLine ("error: " + message); }
		public static void LogException (Exception e) { LogError (e); }
	}

	/// <summary>
	/// The host: the program the stand-in runs in. It runs frames and carries out the commands a person
	/// types, as taps on the phone.
	/// </summary>
	public static class Host
	{
		internal static bool quitting;

		/// <summary>Where every line shown to a person goes (speaker, browser, show ...).</summary>
		public static TextWriter Out { get; set; } = Console.Out;
		/// <summary>Exceptions thrown by scripts during messages and coroutines (logged, as Unity does).</summary>
		public static readonly List<Exception> Errors = new List<Exception> ();
		/// <summary>The folder of Application.persistentDataPath (player preferences live there).</summary>
		public static string DataPath { get; set; } = Path.Combine (Environment.CurrentDirectory, "playerdata");
		/// <summary>When set, the device answers as an Android TV.</summary>
		public static bool TVMode { get; set; }
		public static bool Quitting { get { return quitting; } }

		public static void Print (string line) { Out.WriteLine (line); }

		public static void SetScreen (int width, int height, float dpi) {
			Screen.width = width;
			Screen.height = height;
			Screen.dpi = dpi;
		}

		/// <summary>Destroys every object and forgets the scenes: a fresh start (tests).</summary>
		public static void Reset () {
			Engine.Clear ();
			SceneManager.Clear ();
			Time.frameCount = 0;
			Time.timeScale = 1f;
			Input.pressed = KeyCode.None;
			Errors.Clear ();
			quitting = false;
			SocialPlatforms.Local.Reset ();
			Facebook.Unity.FB.Reset ();
		}

		public static void Step () { Engine.Frame (); }

		public static void Wait (float seconds) {
			float end = Time.time + seconds;
			do Step (); while (Time.time < end - 0.0001f && !quitting);
		}

		public static void Key (KeyCode key) {
			Input.pressed = key;
			Step ();
			Input.pressed = KeyCode.None;
		}

		public static void Link (string url) {
			WebViewObject.TapLink (url);
			Step ();
		}

		/// <summary>Taps the active Button of that name; a hidden or disabled one is refused.</summary>
		public static bool Click (string name) {
			Button button = Engine.Walk (true).Where (go => go.name == name)
				.Select (go => go.GetComponent<Button> ()).FirstOrDefault (b => b != null && b.enabled);
			if (button == null) { Print ("no button " + name + " on the screen"); return false; }
			if (!button.IsInteractable ()) { Print ("button " + name + " is off"); return false; }
			try {
				button.onClick.Invoke ();
			} catch (Exception e) {
				Engine.Report (e);
			}
			Step ();
			return true;
		}

		/// <summary>The active screen: each active Text, Image, Button and Animator, and the selection.</summary>
		public static string Show () {
			var text = new StringBuilder ();
			foreach (GameObject go in Engine.Walk (true))
				foreach (Component c in go.components) {
					string line = c.Describe ();
					if (line != null) text.AppendLine (line);
				}
			GameObject selected = EventSystem.current.currentSelectedGameObject;
			if (selected != null) text.AppendLine ("selected " + selected.name);
			return text.ToString ();
		}

		/// <summary>Carries out one typed command; false once the app quits.</summary>
		public static bool Execute (string line) {
			string[] parts = line.Trim ().Split (new[] { ' ' }, 2);
			string arg = parts.Length > 1 ? parts[1].Trim () : "";
			switch (parts[0]) {
			case "": break;
			case "show": Out.Write (Show ()); break;
			case "click": Click (arg); break;
			case "wait": Wait (float.Parse (arg, System.Globalization.CultureInfo.InvariantCulture)); break;
			case "key":
				KeyCode key;
				if (Enum.TryParse (arg, true, out key)) Key (key); else Print ("no key " + arg);
				break;
			case "link": Link (arg); break;
			case "quit": Application.Quit (); break;
			default: Print ("commands: show, click NAME, wait SECONDS, key NAME, link URL, quit"); break;
			}
			return !quitting;
		}

		/// <summary>Runs the app on commands read one a line; the end of input quits.</summary>
		public static void Run (TextReader input) {
			for (int i = 0; i < 5 && !quitting; i++) Step ();
			string line;
			while (!quitting && (line = input.ReadLine ()) != null) Execute (line);
			if (!quitting) Application.Quit ();
		}
	}
}
