/*
 * Gives each test a reset engine and cleared GameTime statics through the constructor, which xUnit
 * runs once per test. It builds the objects a level needs with the names, tags, children, sounds
 * and prefabs the game components look up. Small helpers place objects, nest children at their
 * parent's origin, register prefabs with Resources and capture console output. Larger builders
 * assemble the manager, the game UI, the player, gates, switches and opponents. Builders that take
 * other objects, such as Manager's player or Switch's gates, expect those objects to exist
 * already.
 */
using System;
using System.IO;
using System.Linq;
using TormeVex;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;

// The engine's state is global: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GameTests {
	/// <summary>
	/// Base of every test class: a fresh scene, fresh GameTime statics, PlayerPrefs in a file of
	/// the test run's own, and the pieces of a level as a scene would hold them.
	/// </summary>
	public abstract class Scene {
		static Scene() {
			// A static constructor runs once per test run, so every test in it shares one
			// PlayerPrefs file named with a fresh GUID in the temp folder.
			Environment.SetEnvironmentVariable("PLAYERPREFS", Path.Combine(Path.GetTempPath(), "gametests-" + Guid.NewGuid() + ".txt"));
		}

		protected Scene() {
			// GameTime's fields are static and are set back here one by one. A pause or finished
			// level left by one test would otherwise block input in the next.
			Engine.Reset();
			GameTime._isPaused = false;
			GameTime._levelIsFinished = false;
			GameTime.fullStop = false;
			GameTime.levelStartTime = 0;
			GameTime.levelPausedTime = 0;
			GameTime.pauseStartTime = 0;
		}

		protected static Vector3 At(float x, float z) {
			return new Vector3(x, 0, z);
		}

		protected static T Add<T>(string name) where T : Component {
			return new GameObject(name).AddComponent<T>();
		}

		protected static GameObject Placed(string name, Vector3 position, params Type[] components) {
			GameObject placed = new GameObject(name, components);
			placed.transform.position = position;
			return placed;
		}

		protected static GameObject Child(GameObject parent, string name, params Type[] components) {
			GameObject child = new GameObject(name, components);
			child.transform.parent = parent.transform;
			// The local position is zeroed after parenting, so a child starts at its parent's
			// position wherever the parent is placed.
			child.transform.localPosition = Vector3.zero;
			return child;
		}

		protected static GameObject Prefab(string path, params Type[] components) {
			GameObject prefab = new GameObject(path, components);
			// The object is registered under its path so game code loading that path gets it.
			// Copies made from it carry a (Clone) suffix, which the tests count.
			Resources.Add(path, prefab);
			return prefab;
		}

		protected static void Sound(GameObject owner, string clipName) {
			// Each sound is an AudioSource on the owner whose clip carries the name the tests look
			// for in the log.
			owner.AddComponent<AudioSource>().clip = new AudioClip(clipName, 1);
		}

		protected static string Logged(Action action) {
			TextWriter console = Console.Out;
			StringWriter log = new StringWriter();
			Console.SetOut(log);
			// The finally restores the console even when the action throws, so later output does
			// not go into this writer.
			try {
				action();
			} finally {
				Console.SetOut(console);
			}
			return log.ToString();
		}

		protected static string TextOf(GameObject parent, string child) {
			return parent.transform.Find(child).GetComponent<Text>().text;
		}

		//-------------------------------------------------
		// "Main Camera" with the alarm effect, and "DumpManager" with its sound, Timer and cursor.
		protected static DumpManager Manager(GameObject player = null) {
			// The camera is tagged MainCamera and its Grayscale effect starts disabled.
			GameObject camera = new GameObject("Main Camera", typeof(Camera), typeof(Grayscale));
			camera.tag = "MainCamera";
			camera.GetComponent<Grayscale>().enabled = false;
			GameObject manager = new GameObject("DumpManager", typeof(Timer), typeof(MouseCursor));
			Sound(manager, "alarm");
			DumpManager dumpManager = manager.AddComponent<DumpManager>();
			// Without a player argument, a Player object is placed 50 units behind the origin so
			// the manager always has one.
			dumpManager.player = player ?? Placed("Player", At(0, -50));
			return dumpManager;
		}

		// "GameUI" with "TimerUI", "Menu_Pause" and the high-score "PausePanel".
		protected static GameObject GameUI() {
			GameObject gameUI = new GameObject("GameUI");
			gameUI.tag = "GameUI";
			Child(gameUI, "TimerUI", typeof(Text)).tag = "TimerUI";
			// Menu_Pause and PausePanel start inactive, as the pause tests expect before any key
			// is pressed.
			Child(gameUI, "Menu_Pause").SetActive(false);
			GameObject pausePanel = Child(gameUI, "PausePanel");
			foreach (string name in new string[] { "HighScorePanel1", "HighScorePanel2", "HighScorePanel3", "Score" }) {
				Child(pausePanel, name, typeof(Text));
			}
			Child(pausePanel, "Input Name", typeof(InputField));
			pausePanel.SetActive(false);
			return gameUI;
		}

		protected static PlayerMovement Player(Vector3 position) {
			GameObject player = Placed("Player", position, typeof(SphereCollider));
			player.tag = "Player";
			Sound(player, "explosion_troy");
			Child(player, "Explosion");
			Child(player, "Jet");
			PlayerMovement movement = player.AddComponent<PlayerMovement>();
			movement.breadcrumb = Prefab("Breadcrumb");
			return movement;
		}

		protected static HideBarrier Gate(Vector3 position, GateState state = GateState.close) {
			GameObject gate = Placed("Gate", position);
			GameObject laser = Child(gate, "Laser", typeof(SphereCollider));
			Sound(gate, "open_gate");
			Sound(gate, "close_gate");
			HideBarrier barrier = gate.AddComponent<HideBarrier>();
			barrier.removablePart = laser;
			barrier.gateState = state;
			barrier.time_on = 0;
			return barrier;
		}

		// A floor switch in a parent and grandparent, wired to the gates.
		protected static ToggleBarrier Switch(Vector3 position, params GameObject[] gates) {
			Prefab("SwitchToGateLine", typeof(SwitchGateLine));
			Prefab("Cablechannel_corner_3lines");
			Prefab("Cablechannel_straight_3lines");
			// The switch is nested as Switches/Group/Switch. Its trigger collider lets the player
			// set it off by driving over it.
			GameObject floorSwitch = Child(Child(new GameObject("Switches"), "Group"), "Switch", typeof(SphereCollider));
			floorSwitch.transform.position = position;
			floorSwitch.GetComponent<SphereCollider>().isTrigger = true;
			Sound(floorSwitch, "switch");
			ToggleBarrier toggle = floorSwitch.AddComponent<ToggleBarrier>();
			toggle.obstacles = gates;
			// Every obstacle starts marked closed, one flag per entry in gates.
			toggle.closedObstacles = gates.Select(gate => true).ToArray();
			return toggle;
		}

		// A tower or guard body: a gun, its shot sound and a projectile, with generated view cones.
		protected static T Opponent<T>(Vector3 position, params Type[] components) where T : Opponent {
			Prefab("viewCone", typeof(RectTransform), typeof(Image));
			Prefab("viewArea", typeof(RectTransform), typeof(Image));
			GameObject body = Placed(typeof(T).Name, position, components);
			Child(body, "Body", typeof(MeshRenderer));
			Sound(body, "Enemy_Shot");
			T opponent = body.AddComponent<T>();
			// addViewConeAndArea makes the opponent create its cones from the viewCone and
			// viewArea prefabs registered above.
			opponent.addViewConeAndArea = true;
			opponent.gun = Child(body, "Gun");
			GameObject shot = Prefab("Shot", typeof(Rigidbody));
			// The shot prefab has gravity off and is handed over as a Rigidbody. Fired copies
			// appear as Shot(Clone), which Shots collects.
			shot.GetComponent<Rigidbody>().useGravity = false;
			opponent.projectile = shot.GetComponent<Rigidbody>();
			return opponent;
		}

		protected static Rigidbody[] Shots() {
			return UnityEngine.Object.FindObjectsOfType<Rigidbody>().Where(r => r.name == "Shot(Clone)").ToArray();
		}
	}
}
