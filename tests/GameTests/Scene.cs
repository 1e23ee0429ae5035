using System;
using System.IO;
using TormeVex;
using UnityEngine;
using Xunit;

// The engine's state is global: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GameTests {
	/// <summary>
	/// Base of every test class: a fresh scene, fresh GameTime statics and PlayerPrefs in a file of
	/// the test run's own.
	/// </summary>
	public abstract class Scene {
		static Scene() {
			Environment.SetEnvironmentVariable("PLAYERPREFS", Path.Combine(Path.GetTempPath(), "gametests-" + Guid.NewGuid() + ".txt"));
		}

		protected Scene() {
			Engine.Reset();
			GameTime._isPaused = false;
			GameTime._levelIsFinished = false;
			GameTime.fullStop = false;
			GameTime.levelStartTime = 0;
			GameTime.levelPausedTime = 0;
			GameTime.pauseStartTime = 0;
		}

		protected static T Add<T>(string name, Vector3 position = default(Vector3)) where T : Component {
			GameObject obj = new GameObject(name);
			obj.transform.position = position;
			return obj.AddComponent<T>();
		}
	}
}
