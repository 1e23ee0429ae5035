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
			Assert.Equal("", Application.loadedLevelName);
			Engine.Run(1.1f);
			Assert.Equal("Level 2", Application.loadedLevelName);
		}
	}
}
