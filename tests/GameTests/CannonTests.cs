/*
 * Checks the cannon trigger. The helper builds a ball prefab, a trigger area holding the cannon,
 * an end marker, a firing exit and a player. The tests then step the engine, set fire, and check
 * the aim angle, the new ball's name, speed and direction, the shot count, the log, and how the
 * ball ends with removeCannonBalls on or off.
 */
using System.Linq;
using TormeVex;
using UnityEngine;
using Xunit;

namespace GameTests {
	public class CannonTests : Scene {
		// The cannon at the origin fires along -x; its trigger area sits where the player stands.
		static CannonTrigger Cannon(bool removeCannonBalls) {
			GameObject ball = Prefab("CannonBall", typeof(Rigidbody), typeof(SphereCollider));
			ball.GetComponent<SphereCollider>().isTrigger = true;
			GameObject area = Placed("Cannon Trigger", At(-10, 0), typeof(SphereCollider));
			area.GetComponent<SphereCollider>().isTrigger = true;
			GameObject cannon = Child(area, "Cannon");
			cannon.transform.position = Vector3.zero;
			Child(area, "EndMarker").transform.position = At(-12, 0);
			// Euler(0, -90, 0) turns forward (0, 0, 1) about y by -90 degrees to (-1, 0, 0), so
			// the exit points along -x.
			Child(Child(cannon, "Firing"), "Exit").transform.localRotation = Quaternion.Euler(0, -90, 0);
			CannonTrigger trigger = area.AddComponent<CannonTrigger>();
			trigger.player = Placed("Player", At(-10, 0)).transform;
			trigger.removeCannonBalls = removeCannonBalls;
			return trigger;
		}

		[Fact]
		public void AimsAtThePlayerFiresNamedBallsAndMeasuresTheirFlight() {
			CannonTrigger cannon = Cannon(true);
			Engine.Step();
			// 39.4 degrees is the elevation at which a shot at 10 units/s under gravity 9.81 lands
			// 10 units away: 100 · sin(78.8°) / 9.81 ≈ 10.
			Assert.Equal(39.4, cannon.angle, 1);
			string log = Logged(() => {
				cannon.fire = true;
				Engine.Step();
			});
			Rigidbody ball = Assert.Single(Object.FindObjectsOfType<Rigidbody>());
			Assert.Equal("Cannon Ball 0001", ball.name);
			Assert.Equal(10, ball.velocity.magnitude, 3);
			Assert.Equal(39.4, Vector3.Angle(ball.velocity, new Vector3(-1, 0, 0)), 0);
			Assert.Equal(1, cannon.shotsFired);
			Assert.Contains("DrawLine", log);
			log = Logged(() => Engine.Run(1.5f));
			Assert.Contains("Cannon ball shot at angle 39.4", log);
			// At 39.4 degrees that shot stays up 2 · 10 · sin 39.4° / 9.81 ≈ 1.29 s, inside this
			// range.
			Assert.InRange(cannon.duration, 1.1f, 1.4f);
			Assert.False(ball);
			Engine.Step();
			// The count is read only after one more Step past the ball's removal.
			Assert.Equal(0, cannon.cannonBallsInScene);
		}

		[Fact]
		public void KeepsBallsSolidUntilTheyFallBelowTheWorld() {
			CannonTrigger cannon = Cannon(false);
			Engine.Step();
			cannon.fire = true;
			Engine.Run(1.5f);
			Rigidbody ball = Assert.Single(Object.FindObjectsOfType<Rigidbody>());
			Assert.False(ball.GetComponent<SphereCollider>().isTrigger);
			Assert.Equal(1, cannon.cannonBallsInScene);
			Engine.Run(3);
			Assert.Equal(0, cannon.cannonBallsInScene);
			Assert.False(ball);
		}
	}
}
