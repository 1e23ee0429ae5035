using System;
using TormeVex;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Does the engine's part for one level: builds with the engine stand-in's calls what the
/// "Level 1" scene would hold, plays it through the player loop with scripted input (over the
/// switch, a pause, through the opened gate to the level end) and adds the name given on the
/// command line to the level's high-score list.
/// </summary>
public static class Level {

	public static void Main(string[] args) {
		// With no argument the name is empty, and that empty name is still added to the high-score
		// list at the end.
		string playerName = args.Length > 0 ? args[0] : string.Empty;
		Application.LoadLevel("Level 1");

		//-------------------------------------------------
		// camera, manager and user interface
		GameObject mainCamera = new GameObject("Main Camera", typeof(Camera), typeof(Grayscale), typeof(DumpCameraControl));
		mainCamera.tag = "MainCamera";
		// The Grayscale effect starts switched off.
		mainCamera.GetComponent<Grayscale>().enabled = false;

		GameObject player = Placed("Player", Vector3.zero, typeof(SphereCollider));
		player.tag = "Player";

		GameObject manager = new GameObject("DumpManager", typeof(Timer), typeof(MouseCursor));
		Sound(manager, "alarm");
		DumpManager dumpManager = manager.AddComponent<DumpManager>();
		dumpManager.player = player;
		dumpManager.currentLevel = "Level 1";
		dumpManager.nextLevel = "Level 2";

		GameObject gameUI = new GameObject("GameUI", typeof(PauseMenu));
		gameUI.tag = "GameUI";
		Text timerText = Child(gameUI, "TimerUI", typeof(Text)).GetComponent<Text>();
		timerText.tag = "TimerUI";
		GameObject menuPause = Child(gameUI, "Menu_Pause");
		// Menu_Pause and PausePanel are built first and hidden after, so their children exist but
		// stay hidden until the game shows them.
		menuPause.SetActive(false);
		GameObject pausePanel = Child(gameUI, "PausePanel");
		foreach (string textName in new string[] { "HighScorePanel1", "HighScorePanel2", "HighScorePanel3", "Score" }) {
			Child(pausePanel, textName, typeof(Text));
		}
		InputField nameField = Child(pausePanel, "Input Name", typeof(InputField)).GetComponent<InputField>();
		pausePanel.SetActive(false);
		new GameObject("HighScore", typeof(HighScoreList)).tag = "HighScore";

		//-------------------------------------------------
		// player
		Sound(player, "explosion_troy");
		// PlayerMovement.Start looks this up with GameObject.Find, which finds only active
		// objects, so it must stay active until then.
		Child(player, "Explosion");
		PlayerMovement movement = player.AddComponent<PlayerMovement>();
		movement.breadcrumb = Prefab("Breadcrumb");
		// A hit reloads nextLevel, so pointing it at "Level 1" makes a hit restart this level.
		movement.nextLevel = "Level 1";

		//-------------------------------------------------
		// a closed gate, and a floor switch beside the route that opens it
		GameObject gate = Placed("Gate", new Vector3(0, 0, 10));
		GameObject laser = Child(gate, "Laser", typeof(SphereCollider));
		// GetComponentInParent in PlayerMovement also searches parents, so touching this laser
		// child reaches the HideBarrier on the gate.
		laser.GetComponent<SphereCollider>().radius = 1;
		Sound(gate, "open_gate");
		Sound(gate, "close_gate");
		HideBarrier barrier = gate.AddComponent<HideBarrier>();
		barrier.removablePart = laser;
		barrier.gateState = GateState.close;
		barrier.time_on = 0;

		Prefab("SwitchToGateLine", typeof(SwitchGateLine));
		Prefab("Cablechannel_corner_3lines");
		Prefab("Cablechannel_straight_3lines");
		GameObject floorSwitch = Child(Child(new GameObject("Switches"), "Gate Switch"), "Floor Switch", typeof(SphereCollider));
		// At x 0.8 the switch's 0.5 radius and the player's default 0.5 radius overlap as the
		// player passes along z.
		floorSwitch.transform.position = new Vector3(0.8f, 0, 5);
		floorSwitch.GetComponent<SphereCollider>().isTrigger = true;
		Sound(floorSwitch, "switch");
		ToggleBarrier toggle = floorSwitch.AddComponent<ToggleBarrier>();
		toggle.obstacles = new GameObject[] { gate };
		toggle.closedObstacles = new bool[] { true };

		//-------------------------------------------------
		// a tower and a guard, away from the route
		Prefab("viewCone", typeof(RectTransform), typeof(Image));
		Prefab("viewArea", typeof(RectTransform), typeof(Image));
		// The tower's default detectionDistance is 10, and at x 30 it is about 30 from the route,
		// so it never sees the player.
		Placed("Tower", new Vector3(30, 0, 10)).AddComponent<TowerController>().addViewConeAndArea = true;

		GameObject guard = Placed("Guard", new Vector3(-30, 0, 30), typeof(NavMeshAgent));
		Child(guard, "Body", typeof(MeshRenderer));
		// "Enemy_Shot" is the clip name Opponent.Start keeps for firing.
		Sound(guard, "Enemy_Shot");
		EnemyController enemy = guard.AddComponent<EnemyController>();
		enemy.addViewConeAndArea = true;
		enemy.gun = Child(guard, "Gun");
		GameObject projectile = Prefab("Projectile", typeof(Rigidbody), typeof(SphereCollider));
		projectile.tag = "Projectile";
		// OnTriggerEnter in PlayerMovement acts on the "Projectile" tag, so the tag and trigger
		// must be set on the prefab.
		projectile.GetComponent<SphereCollider>().isTrigger = true;
		enemy.projectile = projectile.GetComponent<Rigidbody>();
		enemy.defaultWayPoints = new GameObject[] { Placed("WayPoint", new Vector3(-30, 0, 30), typeof(WayPoint)), Placed("WayPoint", new Vector3(-30, 0, 40), typeof(WayPoint)) };
		dumpManager.enemies = new GameObject[] { guard };

		GameObject levelEnd = Placed("Level End", new Vector3(0, 0, 20), typeof(SphereCollider), typeof(LevelEnd));
		levelEnd.GetComponent<SphereCollider>().isTrigger = true;

		//-------------------------------------------------
		// play: over the switch, stop, pause, continue, through the gate to the level end
		Engine.Step();
		Input.SetAxis("Vertical1", 1);
		// At the default speed of 12, half a second covers about 6 units, taking the player past
		// the switch at z 5.
		Engine.Run(0.5f);
		Input.SetAxis("Vertical1", 0);
		Engine.Step();
		Input.PressKey(KeyCode.P);
		Engine.Run(1);
		gameUI.GetComponent<PauseMenu>().Continue();
		Input.SetAxis("Vertical1", 1);
		// A further 1.5 s adds about 18 units, past the gate at z 10 and the level end at z 20.
		Engine.Run(1.5f);

		nameField.text = playerName;
		dumpManager.AddPlayerName();

		Console.WriteLine("Timer: " + timerText.text);
		Console.WriteLine("Score: " + pausePanel.transform.Find("Score").GetComponent<Text>().text);
		for (int panel = 1; panel <= 3; panel++) {
			Console.WriteLine("HighScorePanel" + panel + ":\n" + pausePanel.transform.Find("HighScorePanel" + panel).GetComponent<Text>().text);
		}
	}

	//-------------------------------------------------
	static GameObject Placed(string name, Vector3 position, params Type[] components) {
		GameObject placed = new GameObject(name, components);
		placed.transform.position = position;
		return placed;
	}

	static GameObject Child(GameObject parent, string name, params Type[] components) {
		GameObject child = new GameObject(name, components);
		child.transform.parent = parent.transform;
		// A zero local position puts every child exactly on its parent.
		child.transform.localPosition = Vector3.zero;
		return child;
	}

	static GameObject Prefab(string path, params Type[] components) {
		GameObject prefab = new GameObject(path, components);
		// Registered under path so later Resources lookups by that name, such as AddChild's
		// "viewCone", find it.
		Resources.Add(path, prefab);
		return prefab;
	}

	static void Sound(GameObject owner, string clipName) {
		owner.AddComponent<AudioSource>().clip = new AudioClip(clipName, 1);
	}
}
