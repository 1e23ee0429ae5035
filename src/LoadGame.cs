/*
 * Loads a scene by its build index when LoadLevel is called.
 */
using UnityEngine;

public class LoadGame : MonoBehaviour {

	public void LoadLevel(int levelNumber)
	{
		Application.LoadLevel (levelNumber);
	}
}
