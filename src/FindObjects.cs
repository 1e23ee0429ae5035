using UnityEngine;

/// <summary>
/// Utility method that finds a list of Objects based on the component they have.
/// </summary>
public class FindObjects : MonoBehaviour {

	public string componentName;	

	void Start () {
		// Returns only Animators on active objects in loaded scenes.
		Animator[] objectsInScene = FindObjectsOfType<Animator>();
		foreach(Animator objectInScene in objectsInScene)
		{
			Debug.Log(objectInScene.name);
		}
	}

	void Update () {
	
	}

}
