// Stand-in for the engine: Time, Input, Cursor, Application, Debug, PlayerPrefs, Resources and
// Physics, with the host-side calls that a player of the scripts needs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public static class Time {
		internal static double now;
		static float scale = 1;

		public static float time { get { return (float)now; } }
		public static float deltaTime { get; internal set; }
		public static float timeScale { get { return scale; } set { scale = value; } }

		internal static void Reset() {
			now = 0;
			deltaTime = 0;
			scale = 1;
		}
	}

	public static class Input {
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		static HashSet<KeyCode> down = new HashSet<KeyCode>();

		public static float GetAxis(string axisName) {
			return axes.TryGetValue(axisName, out float value) ? value : 0;
		}

		public static float GetAxisRaw(string axisName) {
			return GetAxis(axisName);
		}

		public static bool GetKeyDown(KeyCode key) {
			return down.Contains(key);
		}

		// Host side: an axis holds its value until it is set again.
		public static void SetAxis(string axisName, float value) {
			axes[axisName] = value;
		}

		// Host side: GetKeyDown(key) is true during the next frame only.
		public static void PressKey(KeyCode key) {
			pressed.Add(key);
		}

		internal static void NextFrame() {
			down = pressed;
			pressed = new HashSet<KeyCode>();
		}

		internal static void Reset() {
			axes.Clear();
			pressed.Clear();
			down.Clear();
		}
	}

	public static class Cursor {
		public static bool visible { get; set; } = true;
	}

	public static class Application {
		public static int loadedLevel { get; private set; } = -1;
		public static string loadedLevelName { get; private set; } = string.Empty;
		public static bool quitRequested { get; private set; }

		public static void LoadLevel(int index) {
			Debug.Log("Application: load level " + index);
			loadedLevel = index;
		}

		public static void LoadLevel(string name) {
			Debug.Log("Application: load level " + name);
			loadedLevelName = name;
		}

		public static void Quit() {
			Debug.Log("Application: quit");
			quitRequested = true;
		}

		internal static void Reset() {
			loadedLevel = -1;
			loadedLevelName = string.Empty;
			quitRequested = false;
		}
	}

	public static class Debug {
		public static void Log(object message) {
			Console.WriteLine(message);
		}

		public static void LogWarning(object message) {
			Console.WriteLine("Warning: " + message);
		}

		public static void LogError(object message) {
			Console.WriteLine("Error: " + message);
		}

		public static void DrawLine(Vector3 start, Vector3 end, Color color) {
			Console.WriteLine("DrawLine " + start + " to " + end + " " + color);
		}
	}

	// Kept in a text file, playerprefs.txt or the path in PLAYERPREFS: read on first use,
	// written on every set.
	public static class PlayerPrefs {
		static Dictionary<string, string> values;

		static string FilePath {
			get { return Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "playerprefs.txt"; }
		}

		static Dictionary<string, string> Values {
			get {
				if (values == null) {
					values = new Dictionary<string, string>();
					if (File.Exists(FilePath)) {
						foreach (string line in File.ReadAllLines(FilePath)) {
							string[] parts = line.Split('\t');
							values[Uri.UnescapeDataString(parts[0])] = Uri.UnescapeDataString(parts[1]);
						}
					}
				}
				return values;
			}
		}

		public static bool HasKey(string key) {
			return Values.ContainsKey(key);
		}

		public static int GetInt(string key) {
			return Values.TryGetValue(key, out string value) && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int result) ? result : 0;
		}

		public static string GetString(string key) {
			return Values.TryGetValue(key, out string value) ? value : string.Empty;
		}

		public static void SetInt(string key, int value) {
			Set(key, value.ToString(CultureInfo.InvariantCulture));
		}

		public static void SetString(string key, string value) {
			Set(key, value);
		}

		static void Set(string key, string value) {
			Values[key] = value;
			File.WriteAllLines(FilePath, Values.Select(entry => Uri.EscapeDataString(entry.Key) + "\t" + Uri.EscapeDataString(entry.Value)));
		}
	}

	public static class Resources {
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		public static Object Load(string path) {
			return assets.TryGetValue(path, out Object asset) ? asset : null;
		}

		// A component type gives that component of the registered GameObject.
		public static Object Load(string path, Type systemTypeInstance) {
			Object asset = Load(path);
			if (asset is GameObject prefab && typeof(Component).IsAssignableFrom(systemTypeInstance)) {
				return prefab.GetComponent(systemTypeInstance);
			}
			return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
		}

		// Host side: a GameObject so registered becomes a prefab and leaves the scene.
		public static void Add(string path, Object asset) {
			if (asset is GameObject prefab) {
				Engine.MakePrefab(prefab);
			}
			assets[path] = asset;
		}

		internal static void Reset() {
			assets.Clear();
		}
	}

	// Every collider is a sphere about its transform.
	public static class Physics {
		public static Vector3 gravity { get; } = new Vector3(0, -9.81f, 0);

		public static bool CheckSphere(Vector3 position, float radius, int layerMask) {
			return Engine.Active<Collider>().Any(c => (layerMask & 1 << c.gameObject.layer) != 0 && (c.transform.position - position).magnitude < radius + c.Radius);
		}

		// The nearest collider on the ray; one that holds the origin is skipped.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) {
			hitInfo = new RaycastHit();
			Vector3 ray = direction.normalized;
			float nearest = maxDistance;
			foreach (Collider collider in Engine.Active<Collider>()) {
				Vector3 offset = origin - collider.transform.position;
				float radius = collider.Radius;
				float along = Vector3.Dot(offset, ray);
				float discriminant = along * along - (Vector3.Dot(offset, offset) - radius * radius);
				if (offset.magnitude <= radius || discriminant < 0) {
					continue;
				}
				float distance = -along - (float)Math.Sqrt(discriminant);
				if (distance >= 0 && distance <= nearest) {
					nearest = distance;
					hitInfo = new RaycastHit { collider = collider, distance = distance };
				}
			}
			return hitInfo.collider != null;
		}
	}
}
