/*
 * Keeps a static game clock that stops advancing while paused. Starting a pause records Unity's
 * time, ending it adds the elapsed span to levelPausedTime, and time subtracts that total. The
 * NoStop variants pause only this clock; the others also set Time.timeScale when fullStop is on.
 */
using UnityEngine;

namespace TormeVex {
	public class GameTime {

		public static float gameStartTime = 0;
		public static float levelStartTime = 0;
		public static float levelPausedTime = 0;
		public static float pauseStartTime = 0;
		public static bool _isPaused = false;
		public static bool _levelIsFinished = false;
		public static bool fullStop = false;

		private void Start() {
			gameStartTime = Time.time;
			ResetLevelTime();
		}

		public static void ResetLevelTime() {
			levelStartTime = Time.time;
			levelPausedTime = 0;
			_levelIsFinished = false;
		}

		// simulated time that stops ticking when the game "IsPaused"
		public static float time {
			get {
				// E.g. a pause from 10 to 13 adds 3, so at Unity time 20 this returns 17; while
				// paused it stays at the value from the pause's start.
				if (IsPaused) {
					return pauseStartTime - levelPausedTime;
				}
				return Time.time - levelPausedTime;
			}
		}

		public static bool LevelIsFinished {
			get {
				return _levelIsFinished;
			}
			set {
				_levelIsFinished = value;
			}
		}

		public static bool IsPaused {
			get {
				return _isPaused;
			}
		}

		public static void StartPauseNoStop() {
			if (!_isPaused) {
				_isPaused = true;
				pauseStartTime = Time.time;
			}
		}

		public static void StartPause() {
			if (!_isPaused) {
				_isPaused = true;
				pauseStartTime = Time.time;
				if (fullStop) {
					Time.timeScale = 0;
				}
			}
		}

		public static void EndPause() {
			if (_isPaused) {
				_isPaused = false;
				levelPausedTime += Time.time - pauseStartTime;
				if (fullStop) {
					Time.timeScale = 1;
				}
			}
		}

		public static void EndPauseNoStop() {
			if (_isPaused) {
				_isPaused = false;
				levelPausedTime += Time.time - pauseStartTime;
			}
		}

	}
}
