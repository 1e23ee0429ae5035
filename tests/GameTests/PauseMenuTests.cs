/*
 * Drives the pause menu through key presses and its button methods, checking GameTime's pause
 * flag, the Menu_Pause object and the cursor together, then the scene each button loads. A second
 * test covers the full-stop time scale and checks that a finished level ignores the pause key.
 */
using TormeVex;
using UnityEngine;
using Xunit;

namespace GameTests {
	public class PauseMenuTests : Scene {
		[Fact]
		public void KeysPauseAndResumeAndButtonsLeave() {
			DumpManager manager = Manager();
			manager.currentLevel = "Level A";
			manager.nextLevel = "Level B";
			GameObject gameUI = GameUI();
			PauseMenu menu = gameUI.AddComponent<PauseMenu>();
			GameObject menuPause = gameUI.transform.Find("Menu_Pause").gameObject;
			// A first step runs the components' start-up before any key is pressed.
			Engine.Step();

			Input.PressKey(KeyCode.P);
			Engine.Step();
			Assert.True(GameTime.IsPaused && menuPause.activeSelf && Cursor.visible);
			// Continue resumes at once, without a frame step, unlike the keys.
			menu.Continue();
			Assert.False(GameTime.IsPaused || menuPause.activeSelf || Cursor.visible);
			Input.PressKey(KeyCode.Escape);
			Engine.Step();
			Assert.True(GameTime.IsPaused);
			Input.PressKey(KeyCode.Escape);
			Engine.Step();
			Assert.False(GameTime.IsPaused || menuPause.activeSelf || Cursor.visible);

			// LoadNextLevel and LoadCurrentLevel load the names set on the manager above. LoadMenu
			// goes to a fixed menu scene and shows the cursor, which loading a level hides again.
			menu.LoadNextLevel();
			Assert.Equal("Level B", Application.loadedLevelName);
			menu.LoadMenu();
			Assert.Equal("Menu_SneakyPizza", Application.loadedLevelName);
			Assert.True(Cursor.visible);
			menu.LoadCurrentLevel();
			Assert.Equal("Level A", Application.loadedLevelName);
			Assert.False(Cursor.visible);
		}

		[Fact]
		public void FullStopFreezesTimeAndAFinishedLevelDoesNotPause() {
			DumpManager manager = Manager();
			manager.fullStopDuringPause = true;
			GameObject gameUI = GameUI();
			gameUI.AddComponent<PauseMenu>();
			Engine.Step();
			Input.PressKey(KeyCode.P);
			Engine.Step();
			// With fullStopDuringPause, pausing sets the time scale to 0 and a second P restores
			// 1.
			Assert.Equal(0, Time.timeScale);
			Input.PressKey(KeyCode.P);
			Engine.Step();
			Assert.Equal(1, Time.timeScale);

			GameTime.LevelIsFinished = true;
			Input.PressKey(KeyCode.P);
			Engine.Step();
			Assert.False(GameTime.IsPaused || gameUI.transform.Find("Menu_Pause").gameObject.activeSelf);
		}
	}
}
