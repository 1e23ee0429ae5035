/*
 * Checks MenuController loading a level at once, after delayLoadBySeconds, or automatically after
 * autoLoadAfterSeconds. It also checks LoadGame loading by number and a LoadLevel trigger that
 * reacts only to an object tagged Player. Progress is read from Application.loadedLevelName and
 * loadedLevel.
 */
using UnityEngine;
using Xunit;

namespace GameTests {
	public class MenuTests : Scene {
		[Fact]
		public void DelayedLoadWaitsForTheDelay() {
			MenuController menu = Add<MenuController>("Menu");
			menu.delayLoadBySeconds = 2;
			Engine.Step();
			menu.LoadLevelDelayed("Level 2");
			Engine.Run(1);
			// Nothing is loaded after 1 of the 2 seconds; the further 1.1 s below covers the rest.
			Assert.Equal("", Application.loadedLevelName);
			Engine.Run(1.1f);
			Assert.Equal("Level 2", Application.loadedLevelName);
		}

		[Fact]
		public void LoadsByNumberOrNameTheMenuAndQuits() {
			MenuController menu = Add<MenuController>("Menu");
			menu.delayLoadBySeconds = 1;
			Engine.Step();
			Add<LoadGame>("Loader").LoadLevel(7);
			Assert.Equal(7, Application.loadedLevel);
			menu.LoadLevel(3);
			Assert.Equal(3, Application.loadedLevel);
			menu.LoadLevelDelayed(4);
			Engine.Run(1.1f);
			Assert.Equal(4, Application.loadedLevel);
			menu.LoadLevel("Level 5");
			Assert.Equal("Level 5", Application.loadedLevelName);
			menu.LoadMenu();
			Assert.Equal("Menu_SneakyPizza", Application.loadedLevelName);
			menu.QuitGame();
			Assert.True(Application.quitRequested);
		}

		[Fact]
		public void AutoLoadNeedsADelayAndANameAndAStoppedClockNeverLoads() {
			Add<MenuController>("No name").autoLoadAfterSeconds = 1;
			MenuController noDelay = Add<MenuController>("No delay");
			noDelay.autoLoadAfterSeconds = 0;
			noDelay.autoLoadLevelName = "Other";
			// Neither loads: one has no level name and the other a delay of 0.
			Assert.DoesNotContain("load level", Logged(() => Engine.Run(2)));
			MenuController auto = Add<MenuController>("Auto");
			auto.autoLoadAfterSeconds = 1;
			auto.autoLoadLevelName = "Intro";
			Engine.Run(1.1f);
			Assert.Equal("Intro", Application.loadedLevelName);

			auto.delayLoadBySeconds = 1;
			auto.LoadLevelDelayed("Never");
			Time.timeScale = 0;
			Engine.Run(5);
			// With timeScale 0 the delayed load never fires, so the delay runs on scaled time.
			Assert.Equal("Intro", Application.loadedLevelName);
		}

		[Fact]
		public void APlayerEnteringALoadLevelTriggerLoadsTheNextLevel() {
			GameObject exit = Placed("Exit", At(0, 5), typeof(SphereCollider), typeof(LoadLevel));
			exit.GetComponent<SphereCollider>().isTrigger = true;
			exit.GetComponent<LoadLevel>().nextLevel = "Level 9";
			GameObject crate = Placed("Crate", At(0, 20), typeof(SphereCollider));
			GameObject player = Placed("Player", At(0, 30), typeof(SphereCollider));
			player.tag = "Player";
			Engine.Step();
			crate.transform.position = At(0, 5);
			Engine.Step();
			// The crate has no Player tag, so moving it into the trigger loads nothing.
			Assert.Equal("", Application.loadedLevelName);
			player.transform.position = At(0, 5);
			Engine.Step();
			Assert.Equal("Level 9", Application.loadedLevelName);
		}
	}
}
