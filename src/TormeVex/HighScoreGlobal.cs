/*
 * Fills three side-by-side text panels with the best times of each listed level, one panel each
 * for positions, names and times. Start loads a HighScore per level, turns its top shownEntries
 * into three column strings and appends them, so the columns stay aligned line by line.
 */
using UnityEngine;
using UnityEngine.UI;
using TormeVex;


namespace TormeVex
{
    /// <summary>
    /// High score entries are getting loaded from xml and added to the dialog. 
    /// For every level, a high score entry in the dialog is created.
    /// </summary>
    public class HighScoreGlobal : MonoBehaviour
    {

        public int shownEntries = 3;

        /// <summary>
        /// The order here is the order of the level blocks in the panels.
        /// </summary>
        private string[] levelNames = new string[] { "Level 1", "Level 2", "Level 3", "Level 4" };

        void Start()
        {

            string scoreEntryPositions = string.Empty;
            string scoreEntryTexts = string.Empty;
            string scoreEntryTimes = string.Empty;

            foreach (string levelName in levelNames)
            {
                // Each level block opens with a heading line: the level name in the name column
                // and a blank line in the other two, which keeps the rows aligned.
                scoreEntryPositions += "\n";
                scoreEntryTexts += string.Empty + levelName + "\n";
                scoreEntryTimes += "\n";

                HighScore levelHighScore = new HighScore();
                levelHighScore.LoadLevel(levelName);

                Debug.Log("Loading Highscore level " + levelName);

                string[] entryStrings = CreateHighScoreEntries(levelHighScore, shownEntries);

                Debug.Log("HighScoreTexts: " + entryStrings);

                scoreEntryPositions += entryStrings[0];
                scoreEntryTexts += entryStrings[1];
                scoreEntryTimes += entryStrings[2];
                // A blank line after each block separates the levels in all three columns.
                scoreEntryPositions += "\n";
                scoreEntryTexts += "\n";
                scoreEntryTimes += "\n";
            }

            // Needs children named HighScorePanel1 to HighScorePanel3, each with a Text.
            Text panelText1 = transform.FindChild("HighScorePanel1").GetComponent<Text>();
            Text panelText2 = transform.FindChild("HighScorePanel2").GetComponent<Text>();
            Text panelText3 = transform.FindChild("HighScorePanel3").GetComponent<Text>();
            panelText1.text = scoreEntryPositions;
            panelText2.text = scoreEntryTexts;
            panelText3.text = scoreEntryTimes;

            Debug.Log("HighScore 1: " + scoreEntryPositions);
            Debug.Log("HighScore 2: " + scoreEntryTexts);
            Debug.Log("HighScore 3: " + scoreEntryTimes);
        }


        public void ShowGlobalHighScoreList()
        {
        }



        private string[] CreateHighScoreEntries(HighScore levelHighScore, int entriesToShow)
        {
            // Sorts the HighScore in place before reading, so the numbering follows SortByTime's
            // order.
            levelHighScore.SortByTime();

            int entryCount = 1;

            string scorePosition = string.Empty;
            string scoreName = string.Empty;
            string scoreTime = string.Empty;

            foreach (HighScoreEntry highScoreEntry in levelHighScore.allEntries)
            {
                // Entries past entriesToShow are skipped; a level with fewer entries gives shorter
                // columns, and one with none gives three empty strings.
                if (entryCount <= entriesToShow)
                {
                    // Two-digit position, e.g. "01:".
                    scorePosition += string.Empty + entryCount.ToString("00") + ":\n";
                    scoreName += string.Empty + highScoreEntry.PlayerName + "\n";
                    scoreTime += string.Empty + levelHighScore.SecondsToTimeString(highScoreEntry.PlayerTime) + "\n";
                    entryCount++;
                }
            }

            // Index 0 holds positions, 1 names and 2 times, matching the three panels.
            string[] response = new string[] { scorePosition, scoreName, scoreTime };

            return response;
        }
    }

}
