/*
 * Checks several small scripts. FadeImage changes its alpha over time, and MouseCursor shows or
 * hides the cursor along with the pause. SampleAgentScript walks to its target during the alarm
 * and back after it. JumperMan is pushed sideways and jumps only when grounded, and FindObjects
 * logs each Animator's name.
 */
using System.Collections.Generic;
using TormeVex;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace GameTests {
	public class FadeImageTests : Scene {
		[Fact]
		public void HiddenFadesInShowsFadesOutAndHides() {
			Image image = Add<Image>("Logo");
			image.gameObject.AddComponent<FadeImage>();
			List<float> alphas = new List<float>();
			foreach (float wait in new float[] { 1, 2, 2, 2, 2 }) {
				Engine.Run(wait);
				alphas.Add(image.color.a);
			}
			// Samples fall at 1, 3, 5, 7 and 9 s in total, each checked within 0.03.
			Assert.Equal(new float[] { 0, 0.5f, 1, 0.5f, 0 }, alphas, (a, b) => System.Math.Abs(a - b) < 0.03f);
		}
	}

	public class MouseCursorTests : Scene {
		[Fact]
		public void ShowsHidesAndFollowsThePause() {
			MouseCursor cursor = Add<MouseCursor>("Cursor");
			cursor.HideMouseCursor();
			Assert.False(Cursor.visible);
			cursor.ShowMouseCursor();
			Assert.True(Cursor.visible);
			cursor.GameTimeMouseCursor();
			Assert.False(Cursor.visible);
			GameTime.StartPause();
			cursor.GameTimeMouseCursor();
			Assert.True(Cursor.visible);
		}
	}

	public class SampleAgentScriptTests : Scene {
		[Fact]
		public void GoesToItsTargetDuringTheAlarmAndHomeAfter() {
			DumpManager manager = Manager();
			manager.alarmDuration = 1;
			SampleAgentScript agent = Placed("Agent", At(0, 5), typeof(NavMeshAgent)).AddComponent<SampleAgentScript>();
			agent.target = Placed("Target", At(10, 5)).transform;
			Engine.Step();
			manager.AlarmOn();
			Engine.Run(1);
			// The agent covers 3.5 units towards the target during the 1 s alarm.
			Assert.Equal(3.5f, agent.transform.position.x, 1);
			Engine.Run(2);
			// Two seconds after the alarm ends, it is back where it started.
			Assert.Equal(At(0, 5), agent.transform.position);
		}
	}

	public class JumperManTests : Scene {
		[Fact]
		public void PushedSidewaysAndJumpsOnlyWhenGrounded() {
			// The ground sphere's top sits at y = -100.5 + 100 = -0.5, just under the man.
			Placed("Ground", new Vector3(0, -100.5f, 0), typeof(SphereCollider)).GetComponent<SphereCollider>().radius = 100;
			GameObject man = Placed("Man", Vector3.zero, typeof(Rigidbody), typeof(SphereCollider), typeof(JumperMan));
			Rigidbody body = man.GetComponent<Rigidbody>();
			body.useGravity = false;
			Input.SetAxis("Horizontal", 1);
			Engine.Run(0.5f);
			Assert.Equal(5, body.velocity.x, 1);
			Input.PressKey(KeyCode.Space);
			Engine.Step();
			// Jumping sets the upward velocity to 10.
			Assert.Equal(10, body.velocity.y);
			Engine.Run(0.5f);
			body.velocity = new Vector3(0, 3, 0);
			Input.PressKey(KeyCode.Space);
			Engine.Step();
			// After 0.5 s rising at 10 units/s with gravity off, the man is off the ground, so
			// Space leaves the velocity of 3 alone.
			Assert.Equal(3, body.velocity.y);
		}
	}

	public class FindObjectsTests : Scene {
		[Fact]
		public void NamesEachAnimatorInTheScene() {
			Add<Animator>("Walker");
			Add<Animator>("Door");
			Add<FindObjects>("Finder");
			string log = Logged(() => Engine.Step());
			Assert.Contains("Walker", log);
			Assert.Contains("Door", log);
		}
	}
}
