/*
 * Implements a floor switch linked to gates that carry a HideBarrier component. Start gathers the
 * gates into allObstacles, draws a coloured line to each one and sets the spin speed. ChangeState
 * works only while no alarm is playing. It raises the switch, toggles, opens or closes each gate,
 * and plays a sound. Each frame the switch sinks back toward its start height, recolours each gate
 * line from that gate's state, and spins faster the more gates are open. The lines array and
 * allObstacles share indices.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TormeVex
{
    public class ToggleBarrier : MonoBehaviour
    {
        public bool debug = true;
        /// <summary>
        /// When true, each press toggles the gates; otherwise activated chooses between closing
        /// (true) and opening (false).
        /// </summary>
        public bool isSwitch = true;
        public bool activated = true;
        public GameObject obstacle; // define a gate as a barrier with a hide function
        /// <summary>
        /// Parallel to obstacles: the closed flag for the gate at the same index.
        /// </summary>
        public bool[] closedObstacles;
        public GameObject[] obstacles; //array of gates the switch shows towards
        public GameObject[] gateWayPoints;
        /// <summary>
        /// Filled by CombineGates, parallel to allObstacles.
        /// </summary>
        private List<bool> allClosedObstacle = new List<bool>();
        private List<GameObject> allObstacles = new List<GameObject>();
        /// <summary>
        /// Holds one line object for each allObstacles entry at the same index, so at most 20 gates
        /// can have lines.
        /// </summary>
        private GameObject[] lines = new GameObject[20];
        /// <summary>
        /// Instance ID of this switch's transform, passed on every gate call.
        /// </summary>
        private int callerID;
        private int triggerLevel = 1;
        private DumpManager dumpManager;
        private bool atBaseLevel = true;
        private float startElevation;
        /// <summary>
        /// Degrees per second for each open gate; Start sets it so that all gates open at once spin
        /// the switch at 45.
        /// </summary>
        private float rotationSpeed = 45;
        private float currentRotation;
        /// <summary>
        /// Gate lines take their first colour by index; after five gates the colours repeat.
        /// </summary>
        private Color[] colors = { Color.red, Color.green, Color.yellow, Color.cyan, Color.grey };
        private bool debugRotateSwitches = true;
        private AudioSource audioSource;

        void Start()
        {
            if (closedObstacles.Length != obstacles.Length)
            {
                Debug.LogError("Length of closedObstacles and obstacles doesn't match for " + ParentsName());
            }

            if (closedObstacles.Length > gateWayPoints.Length)
            {
                Debug.LogWarning("Missing gateWayPoints for " + ParentsName());
            }

            if (debug)
            {
                Debug.Log("Length: closedObstacles: " + closedObstacles.Length + " obstacles: " + obstacles.Length + " gateWayPoints: " + gateWayPoints.Length);
            }


            audioSource = GetComponent<AudioSource>();

            if (audioSource == null && debug)
            {
                Debug.LogError("No audio source on " + transform.parent.parent.name + "." + transform.parent.name + "." + transform.name);
            }

            callerID = transform.GetInstanceID();
            startElevation = transform.position.y;
            // Expects a scene object named DumpManager; its alarm state decides whether
            // ChangeState acts.
            dumpManager = GameObject.Find("DumpManager").GetComponent<DumpManager>();
            // Must run before DrawLineToGate, which draws one line for each combined gate.
            CombineGates();
            if (obstacles.Length > 0)
            {
                int actObstacles = 0;
                for (int i = 0; i < obstacles.Length; i++)
                {
                    if (obstacles[i] != null)
                    {
                        actObstacles++;
                    }
                }
                // Example: three assigned gates give 15 degrees per second for each open gate, so
                // two open gates spin the switch at 30.
                rotationSpeed = 45f / actObstacles;
            }
            DrawLineToGate();
        }

        void Update()
        {
            LowerSwitch();
            ShowActivity();
        }

        /// <summary>
        /// After a press, sinks the switch one unit per second until it is no longer above its
        /// start height; the last step can end slightly below that height.
        /// </summary>
        void LowerSwitch()
        {
            float elevation = transform.position.y;
            if (!atBaseLevel && elevation > startElevation)
            {
                elevation = elevation - Time.deltaTime;
                transform.position = new Vector3(transform.position.x, elevation, transform.position.z);
            }
        }

        /// <summary>
        /// The single legacy obstacle, if set, goes first and uses activated as its closed flag.
        /// Listed obstacles follow only if they have a HideBarrier, so an index in allObstacles can
        /// differ from the same gate's index in obstacles.
        /// </summary>
        void CombineGates()
        {
            if (obstacle != null)
            {
                allObstacles.Add(obstacle);
                allClosedObstacle.Add(activated);
                if (debug)
                {
                    Debug.LogWarning("Setting a single obstacle is deprectated. Please use the 'Obstacles' and 'Closed Obstacles' lists to enter gates.");
                }
            }

            for (int i = 0; i < obstacles.Length; i++)
            {
                if (obstacles[i] == null)
                {
                    Debug.LogError("Empty obstacle for " + ParentsName());
                    continue;
                }

                GameObject obstacle = obstacles[i];
                HideBarrier hideBarrier = obstacle.GetComponent<HideBarrier>();

                if (hideBarrier != null)
                {
                    allObstacles.Add(obstacle);
                    allClosedObstacle.Add(closedObstacles[i]);
                }
                else if (debug)
                {
                    Debug.LogWarning(transform.name + ": The obstacle " + obstacle.name + " has no <HideBarrier> component.");
                }
            }
        }

        int PullGateState(GameObject myGate)
        {
            int gateLevel = 1;

            return gateLevel;
        }
        /// <summary>
        /// Line colours follow each gate's state. An open gate due to close again pulses, an open
        /// gate staying open turns green, a closed gate with a started trigger level turns yellow,
        /// and any other closed gate turns red.
        /// </summary>
        void ShowActivity()
        {
            float rotation = rotationSpeed;
            if (allObstacles.Count > 0)
            {
                int openGateCount = 0;
                for (int i = 0; i < allObstacles.Count; i++)
                {

                    if (allObstacles[i] != null)
                    {
                        HideBarrier barrier = allObstacles[i].GetComponent<HideBarrier>();
                        // Relies on DrawLineToGate having filled lines at the same index.
                        GameObject line = lines[i];
                        SwitchGateLine lineScript = line.GetComponent<SwitchGateLine>();
                        if (barrier.CurrentState() == false)
                        {
                            openGateCount++;
                            if (barrier.WillCloseAgain())
                            {
                                lineScript.Pulse();
                            }
                            else
                            {
                                lineScript.ChangeColor(colors[1]);

                            }

                        }
                        else
                        {
                            if (barrier.triggerLevelStarted)
                            {
                                lineScript.ChangeColor(colors[2]);
                            }
                            else
                            {
                                lineScript.ChangeColor(colors[0]);
                            }
                        }
                    }
                }
                rotation = openGateCount * rotationSpeed;
            }

            if (debugRotateSwitches)
            {
                // With no gate open, the switch snaps back to zero yaw instead of coasting.
                if (rotation == 0)
                {
                    currentRotation = 0;
                }
                else
                {
                    currentRotation = currentRotation + rotation * Time.deltaTime;
                    // Keeps the accumulated angle within one full turn.
                    currentRotation = currentRotation % 360;
                }
                transform.eulerAngles = new Vector3(transform.eulerAngles.x, currentRotation, transform.eulerAngles.z);
            }
        }

        /// <summary>
        /// Presses are ignored while the alarm plays. Otherwise the switch rises, the gates change
        /// and the sound plays, in that order.
        /// </summary>
        public void ChangeState()
        {
            if (!dumpManager.alarmPlaying)
            {
                ElevateSwitch();
                ChangeGate();
                if (audioSource != null)
                {
                    audioSource.Play();
                }
            }
        }

        /// <summary>
        /// Each gate gets this switch's ID and trigger level 1, through the call chosen by isSwitch
        /// and activated.
        /// </summary>
        void ChangeGate()
        {
            for (int i = 0; i < allObstacles.Count; i++)
            {
                if (allObstacles[i] != null)
                {
                    HideBarrier barrier = allObstacles[i].GetComponent<HideBarrier>();
                    if (isSwitch)
                    {
                        barrier.ToggleBarrier(callerID, triggerLevel);
                    }
                    else
                    {
                        if (activated)
                        {
                            barrier.CloseBarrier(callerID, triggerLevel);
                        }
                        else
                        {
                            barrier.OpenBarrier(callerID, triggerLevel);
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Jumps one unit above the start height at once; LowerSwitch then lowers it over about one
        /// second.
        /// </summary>
        void ElevateSwitch()
        {
            atBaseLevel = false;
            transform.position = new Vector3(transform.position.x, startElevation + 1, transform.position.z);
        }
        /// <summary>
        /// Each line runs at height 0.2 from the switch to its gate. It uses the SwitchToGateLine
        /// prefab from Resources and starts in the colour for its index.
        /// </summary>
        void DrawLineToGate()
        {
            Vector3 fromPosition = new Vector3(transform.position.x, 0.2f, transform.position.z);
            if (allObstacles.Count > 0)
            {
                for (int i = 0; i < allObstacles.Count; i++)
                {


                    if (allObstacles[i] != null)
                    {
                        Vector3 toPosition = allObstacles[i].transform.position;
                        Vector3 toPositionSmoothed = new Vector3(toPosition.x, 0.2f, toPosition.z);
                        GameObject line = (GameObject)Instantiate(Resources.Load("SwitchToGateLine", typeof(GameObject)), Vector3.zero, Quaternion.identity);
                        lines[i] = line;
                        SwitchGateLine lineScript = line.GetComponent<SwitchGateLine>();
                        lineScript.DrawLineToGate(fromPosition, toPositionSmoothed, colors[i % colors.Length]);
                    }
                    else
                    {
                        Debug.LogError("Obstacle position " + i + " is undefined for switch " + transform.parent.parent.name + "." + transform.parent.name + "." + transform.name);
                    }
                }
            }
        }

        /// <summary>
        /// Joins the grandparent's, parent's and own names with dots for log messages, so the
        /// switch needs at least two ancestors.
        /// </summary>
        string ParentsName()
        {
            string parentNames = string.Empty + transform.parent.parent.name + "." + transform.parent.name + "." + transform.name;
            return parentNames;
        }
    }
}
