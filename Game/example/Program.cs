using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace QuestionViewerExample
{
	// The host's part for the QuestionViewer: one scene with the viewer, its label and the next and
	// previous buttons. It loads the questions and runs the engine stand-in's frame loop on commands
	// typed one a line (show, click NAME, quit).
	public static class Program
	{
		static T Make<T>(string name, Transform parent = null) where T : Component
		{
			GameObject go = new GameObject(name);
			if (parent != null)
				go.transform.SetParent(parent, false);
			return go.AddComponent<T>();
		}

		static void Build()
		{
			QuestionViewer viewer = Make<QuestionViewer>("QuestionViewer");
			viewer.questionLabel = Make<Text>("questionLabel", viewer.transform);
			Make<Button>("next", viewer.transform).onClick.AddListener(viewer.Next);
			Make<Button>("previous", viewer.transform).onClick.AddListener(viewer.Previous);
			viewer.LoadQuestions();
		}

		public static void Main()
		{
			SceneManager.Register(0, Build);
			SceneManager.LoadScene(0);
			Host.Run(Console.In);
		}
	}
}
