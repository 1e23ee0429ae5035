using UnityEngine;
using UnityEngine.UI;


namespace TormeVex
{
    /// <summary>
    /// The PausePanel displayes the autom. generated HighScore List,
    /// plus the players current addition to the highscore list,
    /// additionally it enables the player to enter it's name.
    /// </summary>
    public class HighScoreList : MonoBehaviour
    {

        public int shownEntries = 10;

        private int currentScore;
        private string levelName;
        /// <summary>
        /// Inspector trigger; Update clears it before clearing entries, so each toggle clears once.
        /// </summary>
        public bool deleteHighScoreList;

        private string[] levelNames = new string[] { "Level 1", "Level 2", "Level 3", "Level 4" };
        private GameObject uiParent;
        public HighScore levelHighScore;


        void Start()
        {
            uiParent = GameObject.Find("GameUI");
            SetInteractive(false);
            // High scores are keyed by scene name.
            levelName = Application.loadedLevelName;
            this.levelHighScore = new HighScore();
            this.levelHighScore.LoadLevel(levelName);

        }

        public void Update()
        {
            if (deleteHighScoreList)
            {
                deleteHighScoreList = false;
                levelHighScore.ClearEntries();
            }
        }


        public void ShowHighScoreList(int score)
        {
            Cursor.visible = true;
            // find UIs
            GameObject uiGameParent = GameObject.Find("GameUI");

            // Requires an active "GameUI" with a direct child "PausePanel", which holds
            // "HighScorePanel1" to "HighScorePanel3", "Score" and "Input Name".
            Transform pausePanel = uiGameParent.transform.FindChild("PausePanel");
            Debug.Log("Pause panel is " + pausePanel);

            // activate pausePanel INTERACTION
            pausePanel.gameObject.SetActive(true);

            // set it up
            SetInteractive(true);

            // Set time score and new high score entry
            this.currentScore = score;
            // The score is treated as seconds.
            UpdateScore(score);
            ShowHighScoreList2();
        }


        public void SetInteractive(bool state)
        {
            uiParent.transform.FindChild("PausePanel").FindChild("Input Name").GetComponent<InputField>().interactable = state;
        }


        public void ShowHighScoreList2()
        {
            // calculate highscore text
            GameObject uiGameParent = GameObject.Find("GameUI");
            Transform pausePanel = uiGameParent.transform.FindChild("PausePanel");

            Text panelText1 = pausePanel.transform.FindChild("HighScorePanel1").GetComponent<Text>();
            Text panelText2 = pausePanel.transform.FindChild("HighScorePanel2").GetComponent<Text>();
            Text panelText3 = pausePanel.transform.FindChild("HighScorePanel3").GetComponent<Text>();
            // Sorting happens here, so every refresh shows the fastest times first.
            string[] entryStrings = CreateHighScoreEntries(this.levelHighScore, this.shownEntries);
            // print highscore
            panelText1.text = entryStrings[0];
            panelText2.text = entryStrings[1];
            panelText3.text = entryStrings[2];
        }

        /// <summary>
        /// Gets the entries of levelHighScore, sorted by time (fastest first). 
        /// Also, entries are cut off after entriesToShow entries, should the list get to long for the panel.
        /// </summary>
        /// <param name="levelHighScore"></param>
        /// <param name="entriesToShow"></param>
        private string[] CreateHighScoreEntries(HighScore levelHighScore, int entriesToShow)
        {
            levelHighScore.SortByTime();

            int entryCount = 1;

            string scorePosition = string.Empty;
            string scoreName = string.Empty;
            string scoreTime = string.Empty;

            foreach (HighScoreEntry highScoreEntry in levelHighScore.allEntries)
            {
                // Extra entries are dropped from the text only, not from levelHighScore.
                if (entryCount <= entriesToShow)
                {
                    scorePosition += string.Empty + entryCount.ToString("00") + ":\n";
                    scoreName += string.Empty + highScoreEntry.PlayerName + "\n";
                    scoreTime += string.Empty + levelHighScore.SecondsToTimeString(highScoreEntry.PlayerTime) + "\n";
                    entryCount++;
                }
            }

            string[] response = new string[] { scorePosition, scoreName, scoreTime };

            return response;
        }


        public void UpdateScore(int playerTime)
        {
            // find UIs
            GameObject uiGameParent = GameObject.Find("GameUI");
            Transform pausePanel = uiGameParent.transform.FindChild("PausePanel");
            Transform scoreTransform = pausePanel.FindChild("Score");

            // update score
            Text scoreText = scoreTransform.GetComponent<Text>();
            // The same formatting as the times in the list.
            scoreText.text = this.levelHighScore.SecondsToTimeString(playerTime);
        }


        public string GetPlayerName()
        {
            // find UIs
            GameObject uiGameParent = GameObject.Find("GameUI");
            Transform pausePanel = uiGameParent.transform.FindChild("PausePanel");
            Transform nameTransform = pausePanel.FindChild("Input Name");

            // get name
            string name = nameTransform.GetComponent<InputField>().text;
            return name;
        }

        /// <summary>
        /// creates a new #HighScoreEntry for the current level.
        /// </summary>
        public void AddPlayerName()
        {
            // The name field is interactive only from ShowHighScoreList until a name is added, so
            // each shown score is added once.
            if (!uiParent.transform.FindChild("PausePanel").FindChild("Input Name").GetComponent<InputField>().interactable)
            {
                return;
            }
            SetInteractive(false);

            // Read when the button is pressed; an empty field is passed to AddEntry unchanged.
            string playerName = this.GetPlayerName();

            this.levelHighScore.AddEntry(playerName, currentScore);

            // Saved after adding, so the stored list includes the new entry.
            this.levelHighScore.SaveHighScore();

            ShowHighScoreList2();
        }
    }

}
