using UnityEngine;

namespace TormeVex
{
    /// <summary>
    /// Watches user input which will call the pause menu. 
    /// Holds methods called by the PauseMenu buttons.
    /// </summary>
    public class PauseMenu : MonoBehaviour
    {


        private DumpManager dumpManager;
        private Transform menuPause;


        void Start()
        {
            // Requires a scene object named "DumpManager" with a DumpManager component.
            dumpManager = GameObject.Find("DumpManager").GetComponent<DumpManager>();

            GameObject gameUIParent = GameObject.Find("GameUI");
            // Transform lookup also finds an inactive child, which GameObject.Find would not.
            // GameUI itself must be active.
            menuPause = gameUIParent.transform.FindChild("Menu_Pause");
        }


        void Update()
        {
            /// Shows/hides the PauseMenu if the user pressed ESC or P;
            /// Also shows/hides the mouse cursor respectively.
            if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.P))
            {
                if (GameTime.IsPaused)
                {
                    GameTime.EndPause();
                    dumpManager.mouseCursor.HideMouseCursor();
                }
                else
                {
                    // dont pause if level has been finished
                    if (!GameTime.LevelIsFinished)
                    {
                        GameTime.StartPause();
                        dumpManager.mouseCursor.ShowMouseCursor();
                    }
                }

                // Follows the pause state after the toggle, so when a finished level blocks
                // pausing, the menu stays hidden.
                menuPause.gameObject.SetActive(GameTime.IsPaused);
            }
        }


        /// <summary>
        /// Lets the level continue.
        /// </summary>
        public void Continue()
        {
            // EndPause is only called while paused; the panel and cursor are updated either way.
            if (GameTime.IsPaused)
            {
                GameTime.EndPause();
            }

            menuPause.gameObject.SetActive(GameTime.IsPaused);

            this.dumpManager.mouseCursor.HideMouseCursor();
        }


        /// <summary>
        /// Lets the player get back to the menu.
        /// </summary>
        public void LoadMenu()
        {
            dumpManager.LoadMenu();
            // The cursor is shown for the menu scene; the two reloads below hide it for play.
            dumpManager.mouseCursor.ShowMouseCursor();
        }


        /// <summary>
        /// Makes the player replay the level from the beginning.
        /// </summary>
        public void LoadCurrentLevel()
        {
            dumpManager.LoadCurrentLevel();
            dumpManager.mouseCursor.HideMouseCursor();
        }

        /// <summary>
        /// Makes the player get to the next level.
        /// </summary>
        public void LoadNextLevel()
        {
            dumpManager.LoadNextLevel();
            dumpManager.mouseCursor.HideMouseCursor();
        }
    }

}
