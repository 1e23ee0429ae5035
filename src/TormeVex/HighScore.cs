/*
 * Keeps a per-level list of name and time entries in Unity PlayerPrefs, and can load, extend, sort
 * and save it. LoadLevel must run first: it builds the three key names from the level name and
 * creates allEntries, and every other member that touches storage or the list relies on both.
 * Storage is a count under the list key, plus a name under the name prefix followed by the index
 * and a time under the time prefix followed by the index. Two helpers format a number of seconds
 * as minutes:seconds.
 */
namespace TormeVex
{
	using UnityEngine;

	using System;
	using System.Collections.Generic;

	public class HighScoreEntry {
		private string _playerName;
		private int _playerTime;
		
		public string PlayerName { get{return _playerName;} set{_playerName=value;}}
		public int PlayerTime { get{return _playerTime;} set{_playerTime=value;}}
	}

	public class HighScore {
		//data structure
		private string playerNameLabel;
		private string playerTimeLabel;
		private string highScoreLabel;
		/// <summary>
		/// Holds entries in insertion order until SortByTime or SaveHighScore sorts them; it is
		/// null until LoadLevel runs.
		/// </summary>
		public List<HighScoreEntry> allEntries; 


		public void LoadLevel(string levelName) {

			SetLabels (levelName);

			allEntries = new List<HighScoreEntry>();
			
			//create HighScoreList from playerPrefs
			if(PlayerPrefs.HasKey(highScoreLabel)) {
				//create list of players
				int listLength = PlayerPrefs.GetInt (highScoreLabel);
				// Reads exactly the stored count of entries, so any keys with higher indices left
				// from a longer earlier save are ignored.
				for (int loadIndex=0; loadIndex<listLength; loadIndex++) {
					string entryName = PlayerPrefs.GetString (playerNameLabel + loadIndex);
					int entryTime = PlayerPrefs.GetInt (playerTimeLabel + loadIndex);

					HighScoreEntry entry = new HighScoreEntry ();
					entry.PlayerName = entryName;
					entry.PlayerTime = entryTime;
					allEntries.Add (entry);
					Debug.Log ("added player" + entry.PlayerName);
				}
				
			} else {
				Debug.Log ("No level scores for level " + levelName);
			}
		}

		/// <summary>
		/// Spaces are stripped after concatenation, so "Level 1" gives "PlayerName_Level1_",
		/// "PlayerTime_Level1_" and "HighScoreListEntries_Level1".
		/// </summary>
		private void SetLabels(string levelName) {
			//create label for PlayerPrefs
			playerNameLabel = "PlayerName_" + levelName + "_";
			playerNameLabel = playerNameLabel.Replace(" ", String.Empty);
			Debug.Log("HighScore: PlayerNameLabel:" + playerNameLabel);
			
			playerTimeLabel = "PlayerTime_" + levelName + "_";
			playerTimeLabel = playerTimeLabel.Replace(" ", String.Empty);
			Debug.Log("HighScore: PlayerTimeLabel:" + playerTimeLabel);
			
			highScoreLabel = "HighScoreListEntries_" + levelName;
			highScoreLabel = highScoreLabel.Replace(" ", String.Empty);
			Debug.Log ("HighScore: HighScoreLabel:" + highScoreLabel);
		}
		

		/// <summary>
		/// Orders entries by ascending time, so the smallest time comes first; List.Sort is not
		/// stable, so entries with equal times may swap places.
		/// </summary>
		public void SortByTime( ) {
			allEntries.Sort( (first,second) =>{
				return (first.PlayerTime.CompareTo(second.PlayerTime));
			});
		} 

		public void AddEntry(string playerName, int playerTime) {
			HighScoreEntry newEntry = new HighScoreEntry ();
			newEntry.PlayerName = playerName;
			newEntry.PlayerTime = playerTime;
         	allEntries.Add (newEntry);
		}

		public void SaveHighScore() {
			// The count is written before sorting; sorting does not change the count, so load and
			// save still agree on how many indices exist.
			PlayerPrefs.SetInt(highScoreLabel, allEntries.Count);
			Debug.Log ("Level: "+ highScoreLabel + " count " + allEntries.Count);
			
			allEntries.Sort( (first,second) =>{
				return (first.PlayerTime.CompareTo(second.PlayerTime));
			});

			// Indices follow the sorted order, so index 0 always stores the entry with the lowest
			// time.
			int saveIndex = 0;
			foreach (HighScoreEntry entry in allEntries) {
				PlayerPrefs.SetInt (playerTimeLabel + saveIndex, entry.PlayerTime);
				PlayerPrefs.SetString (playerNameLabel + saveIndex, entry.PlayerName);
				saveIndex++;
			}
		}

	
		public void ClearEntries() {
			allEntries.Clear();
		}

		/// <summary>
		/// Integer division splits the value into minutes and seconds, and seconds are zero-padded,
		/// so 125 becomes "2:05m".
		/// </summary>
		public string SecondsToTimeString(int passedSeconds) {
			int seconds = passedSeconds % 60;
			int minutes = passedSeconds / 60;
			
			return String.Empty + minutes + ":" + seconds.ToString("00") + "m";
		}

		/// <summary>
		/// Both parts are floored, so fractions are dropped: 125.7 gives 2 minutes and floor(5.7) =
		/// 5 seconds, i.e. "2:05m".
		/// </summary>
		public string SecondsToTimeString(float passedSeconds) {
			int minutes = (int)Mathf.Floor(passedSeconds / 60);
			int seconds = (int)Mathf.Floor (passedSeconds % 60);
			
			return String.Empty + minutes + ":" + seconds.ToString("00") + "m";
		}

		/// <summary>
		/// Reads the same keys that LoadLevel reads and logs one line per index, with the index
		/// padded to three digits, e.g. "003: name&lt;TAB&gt;time".
		/// </summary>
		public void ListAllPlayerPrefs() {
			if (!PlayerPrefs.HasKey(highScoreLabel)) {
				Debug.Log("HighScore: No PlayerPrefs entries found");
			} else {
				string allPrefs = "";
				int listLength = PlayerPrefs.GetInt (highScoreLabel);
				for (int listIndex=0; listIndex<listLength; listIndex++) {
					string entryName = PlayerPrefs.GetString (playerNameLabel + listIndex);
					int entryTime = PlayerPrefs.GetInt (playerTimeLabel + listIndex);
					
					allPrefs += String.Empty + listIndex.ToString("000") + ": " + entryName + "\t" + entryTime + "\n";
				}
				Debug.Log ("HighScore:" + "\n" + allPrefs);
			}
		}
	}
}
