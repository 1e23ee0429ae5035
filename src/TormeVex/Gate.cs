/*
 * Holds three inspector-settable values: a target obstacle, whether it toggles, and an initial
 * activation flag. Each is exposed again through a property that reads and writes the same field.
 */
using UnityEngine;

namespace TormeVex {
    public class Gate : MonoBehaviour  {
        public GameObject obstacle;
        public bool isSwitch = true;
        public bool activated = true;

        public bool toggle {
            get {
                return isSwitch;
            }
            set {
                isSwitch = value;
            }
        }

        public bool defaultState {
            get {
                return activated;
            }
            set {
                activated = value;
            }
        }

        public GameObject targetObstacle {
            get {
                return obstacle;
            }
            set {
                obstacle = value;
            }
        }
    }
}
