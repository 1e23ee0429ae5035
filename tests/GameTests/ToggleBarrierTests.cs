/*
 * Checks switches and pressure plates wired to gates: driving over a switch opens its gate, plays
 * a sound and makes the switch rise, spin and sink. The cable line colours follow each gate's
 * state. A plate can close a gate, or open it again only once the alarm is over, and objects
 * without a gate get no line. The switch spins faster as more gates open.
 */
using System.Linq;
using TormeVex;
using UnityEngine;
using Xunit;

namespace GameTests {
	public class ToggleBarrierTests : Scene {
		static Material Line(int index) {
			return Object.FindObjectsOfType<LineRenderer>()[index].material;
		}

		[Fact]
		public void DrivingOverTheSwitchOpensItsGateAndTheSwitchRisesAndSinks() {
			PlayerMovement player = Player(Vector3.zero);
			Manager(player.gameObject);
			HideBarrier gate = Gate(At(0, 20));
			// The switch sits 3 units ahead and 0.8 to the side, so half a second of driving
			// reaches it.
			ToggleBarrier toggle = Switch(new Vector3(0.8f, 0, 3), gate.gameObject);
			Engine.Step();
			// A closed gate's line starts red.
			Assert.Equal(Color.red, Line(0).color);
			Input.SetAxis("Vertical1", 1);
			string log = Logged(() => Engine.Run(0.5f));
			Assert.False(gate.CurrentState());
			Assert.Contains("play switch", log);
			Assert.InRange(toggle.transform.position.y, 0.7f, 0.95f);
			Assert.Equal(Color.green, Line(0).color);
			Assert.True(toggle.transform.eulerAngles.y > 0);
			Engine.Run(1);
			// One second later the switch has sunk back to about y 0.
			Assert.InRange(toggle.transform.position.y, -0.02f, 0.001f);
		}

		[Fact]
		public void LinesShowClosedStartedAndClosingGates() {
			Manager();
			HideBarrier gate = Gate(At(0, 10));
			// With requiredTriggerLevel 2, a single ChangeState only starts the gate, shown as a
			// yellow line, and the gate stays closed.
			gate.requiredTriggerLevel = 2;
			ToggleBarrier toggle = Switch(At(5, 0), gate.gameObject);
			Engine.Step();
			toggle.ChangeState();
			Engine.Step();
			Assert.True(gate.CurrentState());
			Assert.Equal(Color.yellow, Line(0).color);

			gate.returnToDefault = 5;
			// With returnToDefault 5, the opened gate is closing again and its line pulses in
			// green; at 0 the line settles to plain green.
			gate.OpenBarrier(1, 1);
			Engine.Step();
			float green = Line(0).color.g;
			Engine.Step();
			Assert.NotEqual(green, Line(0).color.g);
			Assert.Equal(0.5f, Line(0).color.r);
			gate.returnToDefault = 0;
			Engine.Step();
			Assert.Equal(Color.green, Line(0).color);
		}

		[Fact]
		public void PlatesCloseOrOpenNotDuringTheAlarmAndSkipPlainObjects() {
			DumpManager manager = Manager();
			HideBarrier gate = Gate(At(0, 10), GateState.open);
			ToggleBarrier plate = Switch(At(5, 0), gate.gameObject, Placed("Plain", At(0, 15)));
			plate.isSwitch = false;
			Engine.Step();
			// Of the two obstacles only the gate gets a line; the plain object has no barrier.
			Assert.Single(Object.FindObjectsOfType<SwitchGateLine>());
			plate.ChangeState();
			Assert.True(gate.CurrentState());
			plate.activated = false;
			// The plate has closed the open gate. Once it is reset and the alarm is on, pressing
			// it again leaves the gate closed until 7.1 seconds have passed.
			manager.AlarmOn();
			plate.ChangeState();
			Assert.True(gate.CurrentState());
			Engine.Run(7.1f);
			plate.ChangeState();
			Assert.False(gate.CurrentState());
		}

		[Fact]
		public void SpinsFasterWithMoreOpenGates() {
			Manager();
			HideBarrier first = Gate(At(0, 10));
			HideBarrier second = Gate(At(0, 20));
			ToggleBarrier toggle = Switch(At(5, 0), first.gameObject, second.gameObject);
			Engine.Step();
			first.OpenBarrier(1, 1);
			Engine.Run(1);
			float one = toggle.transform.eulerAngles.y;
			second.OpenBarrier(1, 1);
			Engine.Run(1);
			// One open gate turns the switch about 22.5 degrees in a second; two gates turn it
			// about 45.
			Assert.InRange(one, 21, 24);
			Assert.InRange(toggle.transform.eulerAngles.y - one, 43, 47);

			// Six gates: the line colours repeat after five.
			Engine.Reset();
			Manager();
			Switch(At(5, 0), Enumerable.Range(0, 6).Select(i => Gate(At(i * 5, 30)).gameObject).ToArray());
			Engine.Step();
			Assert.Equal(6, Object.FindObjectsOfType<SwitchGateLine>().Length);
		}
	}
}
