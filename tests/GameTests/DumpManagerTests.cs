/*
 * Checks DumpManager. Its Start hides the cursor, clears GameTime.levelPausedTime, and finds the
 * GameUI object and its own Timer. The alarm turns the camera's Grayscale effect on and off and
 * counts only unpaused time. The load methods set Application.loadedLevelName and remove the
 * GameUI.
 */
using System.Text.RegularExpressions;
using TormeVex;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Xunit;

namespace GameTests {
	public class DumpManagerTests : Scene {
		[Fact]
		public void StartFindsItsPartsAndTheAlarmEndsAfterItsDuration() {
			GameTime.levelPausedTime = 5;
			DumpManager manager = Manager();
			GameObject gameUI = GameUI();
			Engine.Step();
			Assert.False(Cursor.visible);
			Assert.Equal(0, GameTime.levelPausedTime);
			Assert.Same(gameUI, manager.gameUI);
			Assert.Same(manager.GetComponent<Timer>(), manager.timer);
			Grayscale effect = GameObject.Find("Main Camera").GetComponent<Grayscale>();

			// A repeated AlarmOn extends the alarm without playing it again.
			string log = Logged(() => {
				manager.AlarmOn();
				Engine.Run(3);
				manager.AlarmOn();
				// The timings fit a 7-second alarm counted from the latest AlarmOn: 3 + 7 = 10, so
				// it still plays at 9.8 s and is off at 10.1 s.
				Engine.Run(6.8f);
			});
			Assert.Single(Regex.Matches(log, "play alarm"));
			Assert.True(effect.enabled && manager.alarmPlaying);
			Engine.Run(0.3f);
			Assert.False(effect.enabled || manager.alarmPlaying);
		}

		[Fact]
		public void PausedTimeDoesNotCountTowardsTheAlarm() {
			DumpManager manager = Manager();
			Engine.Step();
			manager.AlarmOn();
			GameTime.StartPause();
			Engine.Run(10);
			Assert.True(manager.alarmPlaying);
			GameTime.EndPause();
			// The 10 paused seconds do not count: 6.9 s of play keeps the alarm on and 7.1 s ends
			// it.
			Engine.Run(6.9f);
			Assert.True(manager.alarmPlaying);
			Engine.Run(0.2f);
			Assert.False(manager.alarmPlaying);
		}

		[Fact]
		public void LeavingALevelDestroysTheGameUIAndLoads() {
			DumpManager manager = Manager();
			manager.currentLevel = "Level A";
			manager.nextLevel = "Level B";
			GameObject gameUI = GameUI();
			Engine.Step();
			manager.LoadNextLevel();
			Assert.Equal("Level B", Application.loadedLevelName);
			Engine.Step();
			// Here the GameUI is gone only after a further Step.
			Assert.False(gameUI);

			manager.gameUI = new GameObject("GameUI");
			manager.LoadCurrentLevel();
			Assert.False(manager.gameUI);
			Assert.Equal("Level A", Application.loadedLevelName);

			manager.gameUI = new GameObject("GameUI");
			manager.LoadMenu();
			Assert.Equal("Menu_SneakyPizza", Application.loadedLevelName);
		}
	}
}
