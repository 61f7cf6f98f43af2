using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// Starts the game as player/ does (scenes registered, scene 0 loaded, the host loop's frames),
	/// in a data folder of its own, and keeps what the stand-ins print.
	/// </summary>
	public sealed class TestGame : IDisposable
	{
		public readonly StringWriter Output = new StringWriter();
		public readonly string DataPath;
		readonly bool ownsData;

		public TestGame(string dataPath = null, int width = 1080, int height = 1920, float dpi = 480, bool tv = false)
		{
			ownsData = dataPath == null;
			DataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
			Host.Reset();
			Host.Out = Output;
			Host.DataPath = DataPath;
			Host.SetScreen(width, height, dpi);
			Host.TVMode = tv;
			Scenes.RegisterAll();
			SceneManager.LoadScene(0);
			for (int i = 0; i < 5; i++) Host.Step();
		}

		/// <summary>Quits and starts again on the same data folder, as a person restarting the app.</summary>
		public TestGame Restart()
		{
			Application.Quit();
			return new TestGame(DataPath);
		}

		public string Show() { return Host.Show(); }

		public void Click(string name) { Assert.True(Host.Click(name), "could not tap " + name + "\n" + Show()); }

		public void Wait(float seconds) { Host.Wait(seconds); }

		/// <summary>What was printed since the last call.</summary>
		public string TakeOutput()
		{
			string text = Output.ToString();
			Output.GetStringBuilder().Clear();
			return text;
		}

		public T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

		public void Dispose()
		{
			Assert.Empty(Host.Errors);
			Host.Reset();
			Host.Out = Console.Out;
			if (ownsData && Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
		}
	}
}
