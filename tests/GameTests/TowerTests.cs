/*
 * Checks the tower opponent's idle sweep, and detection that raises the manager's alarm and turns
 * the tower toward the player. It also checks aimed shots limited by the reload time and view
 * cones that are either generated from prefabs or found among the tower's children, then sized and
 * filled from its view angle and detection distance. Finally it covers a flat shot when the launch
 * force cannot reach the player, and the monitor's readings.
 */
using TormeVex;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace GameTests {
	public class TowerTests : Scene {
		static TowerController Tower(Vector3 position) {
			TowerController tower = Opponent<TowerController>(position);
			// A one-second reload lets the tests count shots across a second boundary.
			tower.reloadTime = 1;
			return tower;
		}

		[Fact]
		public void SweepsThenRaisesTheAlarmAndFiresAtASeenPlayer() {
			GameObject player = Placed("Player", At(0, 30));
			DumpManager manager = Manager(player);
			TowerController tower = Tower(Vector3.zero);
			Engine.Run(1);
			Transform moving = tower.transform.Find("Moving");
			// After one second the moving part has swept to about 45 degrees, and half a second
			// later it is back near 22.
			Assert.InRange(moving.localRotation.eulerAngles.y, 43, 45.01f);
			Engine.Run(0.5f);
			Assert.InRange(moving.localRotation.eulerAngles.y, 20, 24);
			// A player behind the tower, at z -5, does not set off the alarm. One ahead at (3,5)
			// does, and the tower faces it and fires at once.
			player.transform.position = At(0, -5);
			Engine.Step();
			Assert.False(manager.alarmPlaying);

			player.transform.position = At(3, 5);
			Engine.Step();
			Assert.True(manager.alarmPlaying);
			Assert.InRange(Vector3.Angle(tower.transform.forward, At(3, 5)), 0, 0.5f);
			Rigidbody shot = Assert.Single(Shots());
			// The gun is pitched up about 22 degrees and the shot leaves along it at speed 12.
			Assert.InRange(360 - tower.gun.transform.localRotation.eulerAngles.x, 21, 23);
			Assert.Equal(12, shot.velocity.magnitude, 3);
			Assert.Equal(0, Vector3.Angle(shot.velocity, tower.gun.transform.forward), 1);
			// 0.9 seconds is inside the one-second reload, so there is no second shot yet; 0.2
			// more passes it.
			Engine.Run(0.9f);
			Assert.Single(Shots());
			Engine.Run(0.2f);
			Assert.Equal(2, Shots().Length);
		}

		[Fact]
		public void ViewConesAreGeneratedOrFoundThenSizedAndFilled() {
			Manager();
			TowerController generated = Tower(Vector3.zero);
			generated.detectionDistance = 8;
			GameObject found = Placed("Found", At(40, 0));
			Child(Child(found, "Moving"), "ViewCone", typeof(RectTransform), typeof(Image));
			Child(found, "ViewArea", typeof(RectTransform), typeof(Image));
			found.AddComponent<TowerController>();
			Engine.Step();
			foreach (Transform tower in new Transform[] { generated.transform, found.transform }) {
				// Generated cones carry a Generated suffix on the lowercase prefab names; found
				// ones keep their own names.
				string suffix = tower == found.transform ? "" : "Generated";
				RectTransform cone = (RectTransform)tower.Find("Moving").Find((suffix == "" ? "ViewCone" : "viewCone") + suffix);
				RectTransform area = (RectTransform)tower.Find((suffix == "" ? "ViewArea" : "viewArea") + suffix);
				// fillAmount is the view angle over 360: 0.25 here and 0.5 once the angle is set
				// to 180 below. The area fills half and is twice detectionDistance wide.
				Assert.Equal(0.25f, cone.GetComponent<Image>().fillAmount);
				Assert.Equal(0.5f, area.GetComponent<Image>().fillAmount);
				Assert.Equal(tower.GetComponent<TowerController>().detectionDistance * 2, area.sizeDelta.x);
			}
			generated.viewAngle = 180;
			Engine.Step();
			Assert.Equal(0.5f, generated.transform.Find("Moving").Find("viewConeGenerated").GetComponent<Image>().fillAmount);
		}

		[Fact]
		public void AnOutOfReachPlayerGetsAFlatShot() {
			Manager(Placed("Player", At(0, 5)));
			Tower(Vector3.zero).launchForce = 1;
			Engine.Run(1.1f);
			// With launchForce 1 the player 5 units away is out of reach, and the shot flies
			// level.
			Assert.Equal(0, Assert.Single(Shots()).velocity.y, 3);
		}

		[Fact]
		public void TheMonitorMirrorsDistanceAndAngles() {
			Manager(Placed("Player", At(20, 20)));
			TowerController tower = Tower(Vector3.zero);
			TowerMonitor monitor = Child(tower.gameObject, "Monitor", typeof(TowerMonitor)).GetComponent<TowerMonitor>();
			Engine.Step();
			// With the player at (20,0,20), the distance is √800 ≈ 28.28 and the bearing is 45
			// degrees.
			Assert.Equal(28.28, monitor.m_distanceFromPlayer, 2);
			Assert.Equal(45, monitor.m_vectorAngle, 2);
			Assert.Equal(45, monitor.m_diffDegree, 2);
		}
	}
}
