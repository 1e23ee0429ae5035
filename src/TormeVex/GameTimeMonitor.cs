/*
 * Copies the static GameTime values and Time.time into public fields every frame, so the game
 * clock, level start and pause state can be inspected on this component while running.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TormeVex
{
  public class GameTimeMonitor : MonoBehaviour
  {
    public float gameStartTime;
    public float levelStartTime;
    public float levelPausedTime;
    public float pauseStartTime;
    public bool _isPaused;
    public float gameTime;//for public monitoring
    public float realTime;//for public monitoring

    private void Update()
    {
      realTime = Time.time;
      gameStartTime = GameTime.gameStartTime;
      levelStartTime = GameTime.levelStartTime;
      levelPausedTime = GameTime.levelPausedTime;
      pauseStartTime = GameTime.pauseStartTime;
      gameTime = GameTime.time;
      _isPaused = GameTime._isPaused;
    }



  }
}
