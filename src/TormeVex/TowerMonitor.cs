/*
 * Copies three values from the TowerController on this object or a parent into public fields each
 * frame for inspection; Start must find that controller before Update reads it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TormeVex
{
  public class TowerMonitor : MonoBehaviour
  {
    TowerController scriptToMonitor;
    public float m_diffDegree;
    public float m_distanceFromPlayer;
    public float m_vectorAngle;

    // Use this for initialization
    void Start()
    {
      scriptToMonitor = GetComponentInParent<TowerController>();
    }

    // Update is called once per frame
    void Update()
    {
      m_diffDegree = scriptToMonitor.diffDegree;
      m_distanceFromPlayer = scriptToMonitor.distanceFromPlayer;
      m_vectorAngle = scriptToMonitor.vectorAngle;

    }
  }
}
