/*
 * Loads scenes by build index or by name, either at once or after a coroutine wait, and can load
 * one scene on its own a set time after start. The delayed variants share delayLoadBySeconds, and
 * Start leaves the cursor visible.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// This class manages loading between levels and into the menu levels.
/// </summary>
public class MenuController : MonoBehaviour {

	/// <summary>
	/// Wait used by both LoadLevelDelayed overloads.
	/// </summary>
	public int delayLoadBySeconds;
    public string menuLevelName = "Menu_SneakyPizza";

    public int autoLoadAfterSeconds = 10;
    public string autoLoadLevelName = string.Empty;

	void Start () {
        // The automatic load runs only when the delay is positive and a scene name is set; the
        // default empty name leaves it off.
        if (this.autoLoadAfterSeconds > 0 && this.autoLoadLevelName != string.Empty)
        {
            StartCoroutine(DelayLoad(autoLoadLevelName, autoLoadAfterSeconds));
        }
        Cursor.visible = true;
	}

	public void QuitGame()
	{
		Application.Quit();
	}
	
	public void LoadLevel(int levelNumber)
	{
		Application.LoadLevel(levelNumber);
	}

    public void LoadLevel(string levelName)
    {
        Application.LoadLevel(levelName);
    }

	public void LoadLevelDelayed(string levelName)
	{		
		StartCoroutine(DelayLoad(levelName, delayLoadBySeconds));
	}
	
	public void LoadLevelDelayed(int levelNumber)
	{
	   StartCoroutine(DelayLoad(levelNumber, delayLoadBySeconds));
	}
	
	
	/// <summary>
	/// WaitForSeconds counts scaled game time, so a time scale of zero holds the load back.
	/// </summary>
	private IEnumerator DelayLoad(int levelNumber, int delaySeconds)
	{
	   yield return new WaitForSeconds(delaySeconds);
	   Application.LoadLevel(levelNumber);
	}
	
	private IEnumerator DelayLoad(string levelName, int delaySeconds)
	{
	   yield return new WaitForSeconds(delaySeconds);
	   Application.LoadLevel(levelName);
	}

	public void LoadRestrictedLevel(int levelNumber)
	{
		Application.LoadLevel(levelNumber);
	}

    /// <summary>
    /// currently ALWAYS RETURNS TRUE, for all levels
    /// </summary>
	public bool LevelIsAvailable()
	{
		return true;
	}
	
	public void LoadMenu()
	{
		Application.LoadLevel(menuLevelName);
	}
}
