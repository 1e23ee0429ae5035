/*
 * Checks high scores. LevelEnd finishes and pauses the level and enables the name field.
 * HighScoreList and DumpManager add a typed name, show the top entries fastest first over three
 * text panels, and save them. HighScore saves and loads entries per level. HighScoreGlobal lays
 * out every level's best times on one board.
 */
using System.Linq;
using TormeVex;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace GameTests {
	public class HighScoreTests : Scene {
		static HighScoreList List() {
			GameObject list = new GameObject("HighScore", typeof(HighScoreList));
			list.tag = "HighScore";
			return list.GetComponent<HighScoreList>();
		}

		[Fact]
		public void ReachingTheLevelEndStopsPausesAndShowsTheList() {
			Application.LoadLevel("End Level");
			PlayerMovement player = Player(Vector3.zero);
			Manager(player.gameObject);
			GameObject pausePanel = GameUI().transform.Find("PausePanel").gameObject;
			List();
			Placed("Level End", At(0, 5), typeof(SphereCollider), typeof(LevelEnd)).GetComponent<SphereCollider>().isTrigger = true;
			Engine.Step();
			Engine.Step(2);
			// The name field stays disabled until the level is finished.
			Assert.False(pausePanel.transform.Find("Input Name").GetComponent<InputField>().interactable);
			Input.SetAxis("Vertical1", 1);
			Engine.Run(1);
			Assert.True(GameTime.LevelIsFinished && GameTime.IsPaused && pausePanel.activeSelf);
			Assert.Equal("0:02m", TextOf(pausePanel, "Score"));
			Assert.True(pausePanel.transform.Find("Input Name").GetComponent<InputField>().interactable);
		}

		[Fact]
		public void AddsTheTypedNameAndSavesAndShowsFastestFirst() {
			Application.LoadLevel("Score Level");
			HighScore saved = new HighScore();
			saved.LoadLevel("Score Level");
			saved.AddEntry("Slow", 300);
			saved.AddEntry("Fast", 20);
			saved.AddEntry("Mid", 100);
			saved.SaveHighScore();
			DumpManager manager = Manager();
			GameObject pausePanel = GameUI().transform.Find("PausePanel").gameObject;
			HighScoreList list = List();
			list.shownEntries = 3;
			Engine.Step();
			list.ShowHighScoreList(65);
			pausePanel.transform.Find("Input Name").GetComponent<InputField>().text = "Ann";
			manager.AddPlayerName();
			// With shownEntries 3, Slow at 300 s is cut, and Ann at 65 s ranks between Fast at 20
			// s and Mid at 100 s; 65 s shows as 1:05m.
			Assert.Equal("01:\n02:\n03:\n", TextOf(pausePanel, "HighScorePanel1"));
			Assert.Equal("Fast\nAnn\nMid\n", TextOf(pausePanel, "HighScorePanel2"));
			Assert.Equal("0:20m\n1:05m\n1:40m\n", TextOf(pausePanel, "HighScorePanel3"));
			Assert.Equal("1:05m", TextOf(pausePanel, "Score"));

			Engine.Step(30);
			manager.SaveHighScore("Bob");
			HighScore loaded = new HighScore();
			loaded.LoadLevel("Score Level");
			// The saved list keeps all five entries, not just the three shown, and Bob's time
			// ranks between Fast's 20 and Ann's 65 seconds.
			Assert.Equal(new string[] { "Fast", "Bob", "Ann", "Mid", "Slow" }, loaded.allEntries.Select(e => e.PlayerName));

			list.deleteHighScoreList = true;
			Engine.Step();
			Assert.Empty(list.levelHighScore.allEntries);
		}

		[Fact]
		public void SaveSortsLoadRestoresPerLevelAndTimesFormat() {
			HighScore score = new HighScore();
			score.LoadLevel("Round Trip");
			score.AddEntry("B", 125);
			score.AddEntry("A", 5);
			score.SaveHighScore();
			HighScore loaded = new HighScore();
			loaded.LoadLevel("Round Trip");
			Assert.Equal(new string[] { "A", "B" }, loaded.allEntries.Select(e => e.PlayerName));
			Assert.Equal(new int[] { 5, 125 }, loaded.allEntries.Select(e => e.PlayerTime));
			HighScore other = new HighScore();
			other.LoadLevel("Other Trip");
			Assert.Empty(other.allEntries);
			Assert.Equal("2:05m", loaded.SecondsToTimeString(125));
			// Fractions are cut, not rounded: 125.9 s gives the same 2:05m as 125 s.
			Assert.Equal("2:05m", loaded.SecondsToTimeString(125.9f));
		}

		[Fact]
		public void TheBoardShowsEachLevelsTopEntriesInAlignedPanels() {
			foreach ((string level, string name, int time) in new (string, string, int)[] { ("Level 1", "Slow", 300), ("Level 1", "Fast", 20), ("Level 1", "Mid", 100), ("Level 3", "Only", 7) }) {
				HighScore score = new HighScore();
				score.LoadLevel(level);
				score.AddEntry(name, time);
				score.SaveHighScore();
			}
			GameObject board = new GameObject("Board");
			for (int panel = 1; panel <= 3; panel++) {
				Child(board, "HighScorePanel" + panel, typeof(Text));
			}
			board.AddComponent<HighScoreGlobal>().shownEntries = 2;
			Engine.Step();
			// Every level takes a header line, one line per saved entry up to shownEntries, and a
			// blank line in all three panels, so rows line up. Level 1 uses 4 lines, Level 3 uses
			// 3, and Levels 2 and 4 use 2. Levels 2 and 4 have no entries yet still get a header.
			Assert.Equal("\n01:\n02:\n\n\n\n\n01:\n\n\n\n", TextOf(board, "HighScorePanel1"));
			Assert.Equal("Level 1\nFast\nMid\n\nLevel 2\n\nLevel 3\nOnly\n\nLevel 4\n\n", TextOf(board, "HighScorePanel2"));
			Assert.Equal("\n0:20m\n1:40m\n\n\n\n\n0:07m\n\n\n\n", TextOf(board, "HighScorePanel3"));
		}
	}
}
