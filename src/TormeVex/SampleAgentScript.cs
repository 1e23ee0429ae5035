using UnityEngine;

namespace TormeVex
{
    /// <summary>
    /// Attached to the sample agent, this script leads the agent to its target if the alarm is triggered, 
    /// otherwise it returns it to its original position.
    /// </summary>
    public class SampleAgentScript : MonoBehaviour
    {

        private float startTime;
        public Transform target;

        DumpManager dumpManager;
        private Vector3 startPosition;
        private NavMeshAgent agent;

        void Start()
        {
            agent = GetComponent<NavMeshAgent>();
            startPosition = transform.position;
            startTime = Time.time;

            // Requires a scene object named "DumpManager" with a DumpManager component.
            dumpManager = GameObject.Find("DumpManager").GetComponent<DumpManager>();
        }

        void Update()
        {
            float currentTime = Time.time - startTime;
            // Destination is reissued every frame, so clearing the alarm sends the agent straight
            // back to where it spawned.
            if (dumpManager.alarmPlaying)
            {
                agent.SetDestination(target.position);
            }
            else
            {
                agent.SetDestination(startPosition);
            }
        }
    }

}
