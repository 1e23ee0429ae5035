/*
 * When a collider tagged Player enters this trigger, marks the level as finished. If the
 * DumpManager has a game UI, it also stops the timer, starts a pause and shows the high-score list
 * with the timer's score.
 */
namespace TormeVex
{
	using UnityEngine;

	public class LevelEnd : MonoBehaviour {

		private DumpManager dumpManager;

		public string nextLevel;

		// Use this for initialization
		private void Start () {
			dumpManager = GameObject.Find ("DumpManager").GetComponent<DumpManager>();
		}
		
		
		private void OnTriggerEnter(Collider other) {
			if (other.tag == "Player") {
				GameTime.LevelIsFinished = true;
				if (dumpManager.gameUI != null) {
					dumpManager.timer.Stop();
					int score = dumpManager.timer.Score;
					GameTime.StartPause();
					dumpManager.HighScore.ShowHighScoreList(score);
				}
			}
		}

	}
}
