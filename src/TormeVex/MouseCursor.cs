/*
 * Sets the cursor's visibility on request; GameTimeMouseCursor ties it to GameTime.IsPaused, so
 * the cursor shows only during a pause.
 */
using UnityEngine;

namespace TormeVex
{
    /// <summary>
    /// Manage mouse cursor visibility.
    /// </summary>
    public class MouseCursor : MonoBehaviour
    {

        public void HideMouseCursor()
        {
            Cursor.visible = false;
        }

        public void ShowMouseCursor()
        {
            Cursor.visible = true;
        }

        public void GameTimeMouseCursor()
        {
            Cursor.visible = GameTime.IsPaused;
        }

    }

}
