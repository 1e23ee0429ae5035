/*
 * Checks GameTime pausing. Game time stops while paused, and the paused span is added to
 * levelPausedTime. GameTimeMonitor mirrors these values. Time.timeScale drops to 0 only for
 * StartPause with fullStop set.
 */
using TormeVex;
using UnityEngine;
using Xunit;

namespace GameTests {
	public class GameTimeTests : Scene {
		[Fact]
		public void TimeStopsWhilePausedAndTheMonitorMirrorsIt() {
			GameTimeMonitor monitor = Add<GameTimeMonitor>("Monitor");
			Engine.Run(2);
			GameTime.StartPause();
			Engine.Run(3);
			Assert.Equal(2, GameTime.time, 2);
			Assert.True(monitor._isPaused);
			Assert.Equal(GameTime.time, monitor.gameTime);

			GameTime.EndPause();
			Engine.Run(1);
			// 2 s before the pause plus 1 s after gives 3, and the 3 paused seconds become
			// levelPausedTime.
			Assert.Equal(3, GameTime.time, 2);
			Assert.Equal(3, monitor.levelPausedTime, 2);
			Assert.Equal(Time.time, monitor.realTime);
			Assert.False(monitor._isPaused);
		}

		[Fact]
		public void OnlyAFullStopPauseChangesTimeScale() {
			GameTime.fullStop = true;
			GameTime.StartPauseNoStop();
			Assert.Equal(1, Time.timeScale);
			GameTime.EndPauseNoStop();
			GameTime.StartPause();
			Assert.Equal(0, Time.timeScale);
			GameTime.EndPause();
			Assert.Equal(1, Time.timeScale);

			GameTime.fullStop = false;
			GameTime.StartPause();
			Assert.Equal(1, Time.timeScale);
		}
	}
}
