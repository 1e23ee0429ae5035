/*
 * Checks the player's driving, turning and breadcrumb trail under simulated axis input, and the
 * attack-decay-sustain turn envelope. It also checks that input is ignored while paused or after
 * the level ends, and what a projectile hit does: the explosion sound and child objects, then a
 * level reload after the respawn delay unless the player is immortal.
 */
using System.Linq;
using TormeVex;
using UnityEngine;
using Xunit;

namespace GameTests {
	public class PlayerMovementTests : Scene {
		[Fact]
		public void DrivesTurnsAndDropsCappedBreadcrumbs() {
			PlayerMovement player = Player(new Vector3(0, 2, 0));
			player.nrOfBreadcrumbs = 3;
			DumpManager manager = Manager(player.gameObject);
			Engine.Step();
			// The player starts 2 units up and stands at y 0 after one step.
			Assert.Equal(0, player.transform.position.y);
			Input.SetAxis("Vertical1", 1);
			Engine.Run(1);
			// One second at full forward axis moves it about 12 units along z.
			Assert.InRange(player.transform.position.z, 11.5f, 12.1f);
			// nrOfBreadcrumbs caps both the manager's list and the live clones at 3, and each
			// crumb sits on the ground.
			Assert.Equal(3, manager.breadcrumbs.Count);
			Assert.Equal(3, Object.FindObjectsOfType<Transform>().Count(t => t.name == "Breadcrumb(Clone)"));
			Assert.All(manager.breadcrumbs, crumb => Assert.Equal(0, crumb.transform.position.y));

			Input.SetAxis("Vertical1", 0);
			Input.SetAxis("Horizontal1", 1);
			Engine.Run(0.5f);
			// Half a second of full horizontal axis turns it about 90 degrees.
			Assert.InRange(player.transform.eulerAngles.y, 85, 91);
		}

		[Fact]
		public void TurnEnvelopeRampsDecaysAndSustains() {
			PlayerMovement player = Player(Vector3.zero);
			player.turnImmediately = true;
			player.attack = 1;
			player.decay = 1;
			player.sustain = 0.5f;
			Manager(player.gameObject);
			Engine.Step();
			Input.SetAxis("Horizontal1", 1);
			Engine.Run(1);
			// The ranges fit a turn rate that ramps from 0 to about 180 degrees per second over
			// attack, falls to half of that over decay, then holds. That gives about 90, 135 and
			// 90 degrees in the three seconds.
			Assert.InRange(player.transform.eulerAngles.y, 82, 88);
			Engine.Run(1);
			Assert.InRange(player.transform.eulerAngles.y, 216, 223);
			Engine.Run(1);
			Assert.InRange(player.transform.eulerAngles.y, 306, 313);
		}

		[Fact]
		public void NoInputWhilePausedOrFinished() {
			PlayerMovement player = Player(Vector3.zero);
			Manager(player.gameObject);
			Engine.Step();
			GameTime.StartPause();
			Input.SetAxis("Vertical1", 1);
			Engine.Run(0.5f);
			GameTime.EndPause();
			GameTime.LevelIsFinished = true;
			Engine.Run(0.5f);
			// Forward input during the pause and after LevelIsFinished both leave the player at
			// the origin.
			Assert.Equal(Vector3.zero, player.transform.position);
		}

		[Fact]
		public void AProjectileExplodesThePlayerAndTheLevelReloads() {
			PlayerMovement player = Player(Vector3.zero);
			player.nextLevel = "Level A";
			player.delayRespawn = 2;
			GameObject gameUI = GameUI();
			Manager(player.gameObject);
			GameObject shot = Placed("Shot", At(5, 0), typeof(SphereCollider));
			shot.tag = "Projectile";
			shot.GetComponent<SphereCollider>().isTrigger = true;
			Engine.Step();
			string log = Logged(() => {
				// Moving the trigger shot onto the player inside Logged captures what the
				// explosion sound writes to the console.
				shot.transform.position = Vector3.zero;
				Engine.Step();
			});
			Assert.Contains("play explosion_troy", log);
			// A Unity object tests false once destroyed, so this checks the shot was removed.
			Assert.False(shot);
			Assert.True(player.transform.Find("Explosion").gameObject.activeSelf);
			Assert.False(player.transform.Find("Jet").gameObject.activeSelf);
			// At 1.9 seconds of the 2-second delayRespawn no level has loaded yet; 0.2 more
			// crosses it and Level A loads.
			Engine.Run(1.9f);
			Assert.Equal("0:00", TextOf(gameUI, "TimerUI"));
			Assert.Equal("", Application.loadedLevelName);
			Engine.Run(0.2f);
			Assert.Equal("Level A", Application.loadedLevelName);
		}

		[Fact]
		public void AnImmortalPlayerOnlyExplodes() {
			PlayerMovement player = Player(Vector3.zero);
			player.isImmortal = true;
			player.nextLevel = "Level A";
			Manager(player.gameObject);
			GameObject shot = Placed("Shot", Vector3.zero, typeof(SphereCollider));
			shot.tag = "Projectile";
			shot.GetComponent<SphereCollider>().isTrigger = true;
			// Six seconds with the shot already overlapping: the explosion shows, the jet stays
			// on, and no level loads.
			Engine.Run(6);
			Assert.True(player.transform.Find("Explosion").gameObject.activeSelf);
			Assert.True(player.transform.Find("Jet").gameObject.activeSelf);
			Assert.Equal("", Application.loadedLevelName);
		}
	}
}
