/*
 * Loads the scene named in nextLevel when a Player-tagged collider enters this trigger.
 */
using UnityEngine;

public class LoadLevel : MonoBehaviour {

  public string nextLevel;
  
  void OnTriggerEnter(Collider other) 
  {
    if (other.tag == "Player" )
    {
      Application.LoadLevel(nextLevel);
		}
  }
}
