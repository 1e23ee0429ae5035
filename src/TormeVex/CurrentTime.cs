using UnityEngine;
using System;

namespace TormeVex {
    public class CurrentTime : MonoBehaviour {
        // Use this for initialization
        void Start() {
            // The hour, minute and second are read into locals only and are not stored or used.
            DateTime now = DateTime.Now;

            int hour = now.Hour;
            int minute = now.Minute;
            int second = now.Second;
        }

        // Update is called once per frame
        void Update() {

        }
    }
}
