// Stand-in for the Facebook SDK for Unity (Facebook.Unity): Init initialises and calls back; a
// share prints the link and caption and answers with a completed share. Only what the scripts call.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate ();
	public delegate void HideUnityDelegate (bool isUnityShown);
	public delegate void FacebookDelegate<T> (T result) where T : IResult;

	public interface IResult
	{
		string Error { get; }
		IDictionary<string, object> ResultDictionary { get; }
		string RawResult { get; }
		bool Cancelled { get; }
	}

	public interface IShareResult : IResult
	{
		string PostId { get; }
	}

	class ShareResult : IShareResult
	{
		public string Error { get { return null; } }
		public IDictionary<string, object> ResultDictionary { get; } = new Dictionary<string, object> ();
		public string RawResult { get { return string.Empty; } }
		public bool Cancelled { get { return false; } }
		public string PostId { get { return string.Empty; } }
	}

	public static class FB
	{
		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get { return false; } }

		/// <summary>Stand-in extra for tests: back to not initialised.</summary>
		public static void Reset () { IsInitialized = false; }

		public static void Init (InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null) {
			IsInitialized = true;
			if (onInitComplete != null) onInitComplete ();
		}

		public static void ActivateApp () { }

		public static void ShareLink (Uri contentURL = null, string contentTitle = "", string contentDescription = "",
			Uri photoURL = null, FacebookDelegate<IShareResult> callback = null) {
			Host.Print ("facebook share " + contentURL + " \"" + contentTitle + "\": " + contentDescription);
			if (callback != null) callback (new ShareResult ());
		}
	}
}
