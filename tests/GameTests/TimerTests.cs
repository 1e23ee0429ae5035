/*
 * Checks the timer's minutes-and-seconds text, and that Stop freezes both the display and the
 * score. It also checks the pizza indicators lit by elapsed minutes and seconds, and that no time
 * is counted without a TimerUI object.
 */
using System.Linq;
using TormeVex;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace GameTests {
	public class TimerTests : Scene {
		[Fact]
		public void ShowsMinutesAndSecondsUntilStopped() {
			GameObject gameUI = GameUI();
			Timer timer = Add<Timer>("Timer");
			Engine.Step(5);
			Engine.Step(125.7f);
			// 125 whole seconds read as 2:05; the fraction is dropped.
			Assert.Equal("2:05", TextOf(gameUI, "TimerUI"));
			timer.Stop();
			Assert.Equal(125, timer.Score);
			Assert.Equal(125, timer.PlayedTime());
			Engine.Step(60);
			Assert.Equal("2:05", TextOf(gameUI, "TimerUI"));
		}

		[Fact]
		public void PizzaIndicatorsFollowTheTime() {
			GameObject panel = Child(GameUI(), "Timer Panel");
			Image seconds = Child(panel, "PizzaSeconds", typeof(Image)).GetComponent<Image>();
			GameObject[] minutes = Enumerable.Range(1, 5).Select(i => Child(panel, "PizzaMinute0" + i)).ToArray();
			Add<Timer>("Timer").showPizzaTimer = true;
			Engine.Step();
			Engine.Step(150);
			Assert.Equal(new bool[] { true, true, false, false, false }, minutes.Select(m => m.activeSelf));
			// 150 seconds lights two minute slices and fills the seconds image to 30 of 60, which
			// is 0.5.
			Assert.Equal(0.5f, seconds.fillAmount, 2);
		}

		[Fact]
		public void WithoutTimerUINothingCounts() {
			Timer timer = Add<Timer>("Timer");
			Engine.Step();
			Engine.Step(30);
			Assert.Equal(0, timer.PlayedTime());
		}
	}
}
