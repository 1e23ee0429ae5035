/*
 * Checks HideBarrier gates. CurrentState is true while a gate is closed, and opening and closing
 * log their sounds. Openings count distinct callers against requiredTriggerLevel. Timers either
 * cycle a gate or return it to its default state. The alarm from DumpManager opens or closes gates
 * once per alarm, within their detection radius.
 */
using TormeVex;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace GameTests {
	public class HideBarrierTests : Scene {
		[Fact]
		public void OpensClosesAndTogglesWithSounds() {
			Manager();
			HideBarrier gate = Gate(At(0, 10), GateState.open);
			string log = Logged(() => Engine.Step());
			Assert.False(gate.CurrentState());
			Assert.DoesNotContain("play", log);
			log = Logged(() => gate.CloseBarrier(1, 1));
			Assert.True(gate.CurrentState());
			Assert.Contains("play close_gate", log);
			log = Logged(() => gate.ToggleBarrier(1, 1));
			Assert.False(gate.CurrentState());
			Assert.Contains("play open_gate", log);
			gate.ToggleBarrier(1, 1);
			Assert.True(gate.CurrentState());
			gate.OpenBarrier(1, 1);
			Assert.False(gate.CurrentState());
		}

		[Fact]
		public void APlayerEnteringAClosedBarrierRaisesTheAlarm() {
			PlayerMovement player = Player(Vector3.zero);
			DumpManager manager = Manager(player.gameObject);
			Gate(At(0, 3));
			Engine.Step();
			Input.SetAxis("Vertical1", 1);
			Engine.Run(0.3f);
			Assert.True(manager.alarmPlaying);
		}

		[Fact]
		public void OpensOnlyForEnoughDistinctCallersAndCloseClearsThem() {
			Manager();
			HideBarrier gate = Gate(At(0, 10));
			gate.requiredTriggerLevel = 2;
			Engine.Step();
			gate.OpenBarrier(1, 1);
			gate.OpenBarrier(1, 1);
			// Caller 1 twice counts once, so the required level of 2 is not reached and the gate
			// stays closed.
			Assert.True(gate.CurrentState());
			Assert.True(gate.triggerLevelStarted);
			gate.CloseBarrier(3, 1);
			gate.OpenBarrier(2, 1);
			// CloseBarrier cleared caller 1, so caller 2 alone again falls short; ToggleBarrier
			// below opens the gate without the count.
			Assert.True(gate.CurrentState());
			gate.ToggleBarrier(1, 1);
			Assert.False(gate.CurrentState());
		}

		[Fact]
		public void CyclesOnATimerAndReturnsToDefault() {
			Manager();
			HideBarrier cycling = Gate(At(0, 10));
			cycling.time_on = 1;
			cycling.time_off = 1;
			cycling.displayField = Add<Text>("Display");
			HideBarrier returning = Gate(At(0, 20));
			returning.returnToDefault = 1;
			Engine.Step();
			returning.OpenBarrier(1, 1);
			Engine.Run(0.5f);
			// At 0.5 s both gates are open. By 1.2 s the cycling gate has passed its 1 s open
			// phase and the other its 1 s returnToDefault, so both are closed again.
			Assert.False(cycling.CurrentState());
			Assert.Equal(cycling.passed_time.ToString(), cycling.displayField.text);
			Assert.False(returning.CurrentState());
			Engine.Run(0.7f);
			Assert.True(cycling.CurrentState());
			Assert.True(returning.CurrentState());
		}

		[Fact]
		public void ReactsOncePerAlarmInRangeAndResetsAfterIt() {
			DumpManager manager = Manager(Placed("Player", Vector3.zero));
			manager.alarmDuration = 1;
			HideBarrier opening = Gate(At(0, 10));
			opening.reactToAlarm = true;
			opening.resetAfterAlarm = true;
			HideBarrier closing = Gate(At(0, 20), GateState.open);
			closing.reactToAlarm = true;
			closing.closeOnAlarm = true;
			HideBarrier far = Gate(At(0, 30));
			far.reactToAlarm = true;
			far.resetAfterAlarm = true;
			far.alarmDetectionRadius = 5;
			Engine.Step();
			manager.AlarmOn();
			Engine.Step();
			Assert.False(opening.CurrentState());
			Assert.True(closing.CurrentState());
			// far, with an alarmDetectionRadius of 5, does not react to this alarm.
			Assert.True(far.CurrentState());

			opening.CloseBarrier(7, 1);
			Engine.Step();
			// A gate reacts once per alarm, so closing it by hand during the same alarm sticks.
			Assert.True(opening.CurrentState());
			opening.OpenBarrier(7, 1);
			Engine.Run(1.1f);
			// Once the 1 s alarm is over, resetAfterAlarm puts the gate back to closed.
			Assert.True(opening.CurrentState());
			Assert.True(far.CurrentState());
		}
	}
}
