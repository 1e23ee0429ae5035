/*
 * Runs a level. Start resets the shared GameTime clock, hides the system cursor and collects the
 * camera's Grayscale effect, the AudioSource, Timer, GameUI object and MouseCursor. AlarmOn turns
 * on the grayscale and the sound, and Update switches both off once alarmDuration seconds of game
 * time pass without a new AlarmOn. It also loads scenes after removing the GameUI object, and
 * records the Timer's played time in the high-score list found by tag.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using System.Collections.Generic;
using System;
using System.Diagnostics;

namespace TormeVex {
    public class DumpManager : MonoBehaviour {

		// client settings
		public string currentLevel;
		public string nextLevel;

		//just for testing purposes GameObject enemy
		public GameObject[] enemies;

		// Movement variable
		public float rotationSpeed;

		// Display and Debugging
		public bool hideWayPoints = false;
		public bool fullStopDuringPause = false;
		public bool showDebugMessages = false;
		public bool isPaused = false;

		// Game variables
		public GameObject player;
		private int currentWayPoint;
		private GameObject targetWayPoint;
		private bool lastHideWayPoints;
		/// <summary>
		/// Static, so every DumpManager shares one cached list; since Unity objects compare equal
		/// to null once destroyed, the getter looks it up again after the tagged object goes away.
		/// </summary>
		private static HighScoreList _highScoreList = null;
		public float alarmDuration = 7;
		private float alarmTime = 0;

		[HideInInspector]
		public List<GameObject> breadcrumbs;
		private float distance;
		private int wayPointDirection = 1;

		// Color
		public Color color1 = new Color(1.0f, 0, 1.0f, 0.25f);
		public Color color2 = new Color(0, 1.0f, 1.0f, 0.25f);

		// sound
		private AudioSource alarm;
		[HideInInspector]
		public bool alarmPlaying = false;

		//GUI
		[HideInInspector]
		public GameObject gameUI;
		public MouseCursor mouseCursor;

		// effects
		private Grayscale cameraEffect;

		public Timer timer;

		//---------------------------------------------------
		void Start() {
			UnityEngine.Debug.Log("Level: started");
			// The pause is ended before fullStop is set, so EndPause uses the previous fullStop
			// value when deciding whether to restore Time.timeScale.
			GameTime.ResetLevelTime();
			GameTime.EndPause();
			GameTime.fullStop = fullStopDuringPause;
            UnityEngine.Cursor.visible = false;
			Initialize();
		}

		//----------------------------------------------------
		private void Initialize() {
			GameObject mainCamera;

			// Look for breadcrumbs
			breadcrumbs = new List<GameObject>();

			// Camera effect
			mainCamera = GameObject.FindGameObjectWithTag("MainCamera");
			cameraEffect = mainCamera.GetComponent<Grayscale>();

			// Sounds
			alarm = GetComponent<AudioSource>();

			// Timer
            timer = GetComponent<Timer>();

            // User interface connection
            gameUI = GameObject.Find("GameUI");

            // MouseCursor Object (user interface element) attached to DumpManager
            mouseCursor = GetComponent<MouseCursor>();
            // A missing cursor is only logged.
            if (mouseCursor == null) {
                UnityEngine.Debug.LogError("No mouse cursor component found.");
            } else {
                mouseCursor.HideMouseCursor();
            }
        }

        // This should be under main menu management
        //-------------------------------------------------
        public HighScoreList HighScore {
			get {
				if (_highScoreList == null) {
                    // Requires an object tagged HighScore in the scene on first access.
                    _highScoreList = GameObject.FindGameObjectWithTag("HighScore").GetComponent<HighScoreList>();
				}
				_highScoreList.levelHighScore.ListAllPlayerPrefs ();
				return _highScoreList;
			}
		}

        //-------------------------------------------------
        public void AddPlayerName() {
            HighScore.AddPlayerName();
        }

        //-------------------------------------------------
        public void LoadMenu() {
            Destroy(gameUI.gameObject);   // destroy visible game play elements
            Application.LoadLevel("Menu_SneakyPizza");
        }

        //-------------------------------------------------
        public void LoadCurrentLevel() {
			// DestroyImmediate removes the UI at once, where the other loaders use Destroy, which
			// waits until the end of the frame.
			DestroyImmediate(gameUI.gameObject);   // destroy visible game play elements
            Application.LoadLevel(currentLevel);
        }

        //-------------------------------------------------
        public void LoadNextLevel() {
            Destroy(gameUI.gameObject);   // destroy visible game play elements
            Application.LoadLevel(nextLevel);
        }

        //-------------------------------------------------
        void Update() {

			AlarmOff();
		}

		//-------------------------------------------------
		public void AlarmOn() {
			cameraEffect.enabled = true;
			// Every call restarts the countdown, but only the first starts the sound; e.g. with
			// alarmDuration 7, calls at 10 and 15 keep the alarm on until game time passes 22.
			alarmTime = GameTime.time;
			if (!alarmPlaying) {
				alarm.Play();
				alarmPlaying = true;
			}
		}

		//-------------------------------------------------
		public void AlarmOff() {
			// GameTime.time leaves out paused spans, so time spent paused does not count toward
			// the alarm's duration.
			if (alarmPlaying && (GameTime.time - alarmTime > alarmDuration)) {
				UnityEngine.Debug.Log("Alarm is off");
				cameraEffect.enabled = false;
				alarm.Stop();
				alarmPlaying = false;
			}
		}

		//-------------------------------------------------
		public void SaveHighScore(string playerName) {
            timer = GetComponent<Timer>();
			int time = timer.PlayedTime();
			HighScore.levelHighScore.AddEntry(playerName, time);
			HighScore.levelHighScore.SaveHighScore();
			HighScore.levelHighScore.ListAllPlayerPrefs();

		}
	}
}
