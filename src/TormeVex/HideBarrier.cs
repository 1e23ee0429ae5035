/*
 * Opens and closes a barrier by hiding or showing removablePart, where an active part means
 * closed. Callers pass their IDs to OpenBarrier, CloseBarrier and ToggleBarrier; opening needs as
 * many distinct IDs as requiredTriggerLevel, while any close clears them. Update also runs a timed
 * open/close cycle, reacts once to each DumpManager alarm, and restores the start state after
 * returnToDefault seconds of game time. Sounds play only when the part actually changes, and not
 * while Start applies gateState.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace TormeVex {
	public class HideBarrier : MonoBehaviour {
		//-------------------------------------------------
		// settings
		//-------------------------------------------------
		public bool debug = true;
		public float time_on = 5f;     // time what the obstacle is present
		public float time_off = 5f;    // time what the obstacle is not present
		public GameObject removablePart;
		private float lastChangeTime = 0;
		public float returnToDefault = 0;

		public bool reactToAlarm = false;
		public bool closeOnAlarm = false;
		public bool resetAfterAlarm = false;
        public bool raiseAlarm = true;
		public float alarmDetectionRadius = 1000;

		public int requiredTriggerLevel = 1;
		public int currentTriggerLevel = 0;

		public GateState gateState;
		private List<int> callerIDs = new List<int>();
		[HideInInspector]
		public Text displayField;

		private bool showState = false;
		private bool alreadyReactedToAlarm = false;
		private bool defaultState = false; // default value for closed and open state for further usage
		private bool closedBeforeAlarm = false;

		private Collider barriereCollider;
		private DumpManager dumpManagerScript;
		private float cycle_time;
		public float passed_time;
		private int callerID;

		private AudioSource audioOpen;
		private AudioSource audioClose;
		private bool playSound;

		private void Awake() {
			// The barrier's own ID, used for its default, alarm and return-to-default actions, so
			// these count as one caller among the others.
			callerID = transform.GetInstanceID();
		}

		//-------------------------------------------------
		void Start() {
			// sound
			AudioSource[] allAudios = GetComponents<AudioSource>();
			foreach (AudioSource audio in allAudios) {
				if (audio.clip.name == "open_gate") {
					audioOpen = audio;
				} else if (audio.clip.name == "close_gate") {
					audioClose = audio;
				}
			}
			// by default do't play sound
			playSound = false;
			// Sound is off while the start state is applied, then defaultState records the result,
			// where true means closed.
			DefaultState();
			// run main comand and sets the default state
			defaultState = CurrentState();
			playSound = true;
			if (displayField != null) {
				showState = true;
			}

			GameObject dumpManager = GameObject.Find("DumpManager");
			dumpManagerScript = dumpManager.GetComponent<DumpManager>();
			barriereCollider = removablePart.GetComponent<Collider>();
		}

		//-------------------------------------------------
		void Update() {

			// Runs only when both durations are positive, and each frame it forces the part to the
			// current phase, so an open or close from elsewhere is undone on the next Update.
			if (time_on > 0 && time_off > 0) {
				OpenTimeBased();
			}

			// The collider becomes a trigger exactly when raiseAlarm is set, and it is written
			// only when the two differ.
			if (raiseAlarm != barriereCollider.isTrigger) {
				barriereCollider.isTrigger = raiseAlarm;
			}

			if (reactToAlarm) {
				if (dumpManagerScript.alarmPlaying) {
					// The flag limits the reaction to once per alarm. The state before the alarm
					// is saved even when the player is out of range, and it is restored after the
					// alarm if resetAfterAlarm is set.
					if (!alreadyReactedToAlarm) {
						alreadyReactedToAlarm = true;
						closedBeforeAlarm = CurrentState();
						if (PlayerInRange()) {
							if (closeOnAlarm) {
								CloseBarrier(callerID, 1);
							} else {
								OpenBarrier(callerID, 1);
							}
						}
					}
				} else {
					if (alreadyReactedToAlarm && resetAfterAlarm) {
						if (closedBeforeAlarm) {
							CloseBarrier(callerID, 1);
						} else {
							OpenBarrier(callerID, 1);
						}
					}
					alreadyReactedToAlarm = false;
				}
			}

			// E.g. returnToDefault 3 and a change at 10 restore the start state once game time
			// passes 13. Resetting lastChangeTime afterwards matters because the Close or Open
			// call sets it again, and a change at exactly time 0 is never reverted.
			if ((returnToDefault > 0) && (lastChangeTime > 0) && ((lastChangeTime + returnToDefault) < GameTime.time)) {
				if (defaultState) {
					CloseBarrier(callerID, 1);
				} else {
					OpenBarrier(callerID, 1);
				}
				lastChangeTime = 0;
			}
		}

		//-------------------------------------------------
		private void PlayOpenSound() {
			// play sound
			if (!audioOpen.isPlaying && playSound && audioOpen.isActiveAndEnabled) {
				audioOpen.Play();
			}
		}

		//-------------------------------------------------
		private void PlayCloseSound() {
			// play sound
			if (!audioClose.isPlaying && playSound && audioClose.isActiveAndEnabled) {
				audioClose.Play();
			}
		}

		//-------------------------------------------------
		private void OpenTimeBased(){

			cycle_time = time_on + time_off;
			// With 5 and 5, game time 23 gives 3, which is under time_on, so the part is hidden
			// (open); 27 gives 7, so the part is shown (closed).
			passed_time = (GameTime.time % cycle_time);

			if (passed_time < time_on){
				if (removablePart.activeSelf){
					removablePart.SetActive(false);
					PlayOpenSound();
				}
			}else{
				if (!removablePart.activeSelf){
					removablePart.SetActive(true);
					PlayCloseSound();
				}
			}
			if (showState) {
				displayField.text = passed_time.ToString();
			}
		}

		//-------------------------------------------------
		private void AddCallerID(int callerID) {
			// Repeat requests from one caller don't raise the level.
			if (!callerIDs.Contains(callerID)) {
				callerIDs.Add(callerID);
			}
		}

		//-------------------------------------------------
		private void ClearCallerID() {
			callerIDs.Clear();
			currentTriggerLevel = 0;
		}


		//-------------------------------------------------
		public void OpenBarrier(int callerID, int triggerLevel) {

			AddCallerID (callerID);

			// With requiredTriggerLevel 2, the first caller only registers and a second distinct
			// caller opens the barrier; the timestamp is set even when nothing opens.
			if (triggerLevelReached) {
				if (removablePart.activeSelf) {
					removablePart.SetActive(false);
					PlayOpenSound();

				}
			}
			lastChangeTime = GameTime.time;

		}

		//-------------------------------------------------
		public void CloseBarrier(int callerID, int triggerLevel) {

			// Any single close wipes all collected requests, so opening needs the full count
			// again.
			ClearCallerID ();

			lastChangeTime = GameTime.time;
			if (!removablePart.activeSelf) {
				removablePart.SetActive(true);
				PlayCloseSound();
			}
		}

		//-------------------------------------------------
		public void ToggleBarrier(int callerID, int triggerLevel) {

			// When closed, it counts this caller and opens once enough have asked; when open, it
			// drops all requests and closes.
			if (removablePart.activeSelf) {
				AddCallerID(callerID);
				if (triggerLevelReached) {
					OpenBarrier(callerID, triggerLevel);
				}
			} else {
				ClearCallerID();
				CloseBarrier(callerID, triggerLevel);
			}
			lastChangeTime = GameTime.time;
		}

		//-------------------------------------------------
		public void RaiseAlarm() {
            dumpManagerScript.AlarmOn();
        }

        //-------------------------------------------------
        private void DefaultState() {
			if (gateState == GateState.close) {
				CloseBarrier(callerID, 1);
			} else {
				OpenBarrier(callerID, 1);
			}
			ClearCallerID();
		}

		//-------------------------------------------------
		public bool CurrentState() {
			return removablePart.activeSelf;
		}

		//-------------------------------------------------
		private bool PlayerInRange() {
			float distance = (dumpManagerScript.player.transform.position - transform.position).magnitude;
			bool playerInRange = distance < alarmDetectionRadius;
			return playerInRange;
		}

		//-------------------------------------------------
		public bool WillCloseAgain() {
			bool willClose = returnToDefault > 0;
			return willClose;
		}

		//-------------------------------------------------
		public bool triggerLevelReached {
			get {
				ShowCallerIDs();
				// Reading this property also updates the public currentTriggerLevel field.
				currentTriggerLevel = callerIDs.Count;
				if (currentTriggerLevel >= requiredTriggerLevel) {
					return true;
				} else {
					return false;
				}
			}
		}

		//-------------------------------------------------
		public bool triggerLevelStarted {
			get {
				currentTriggerLevel = callerIDs.Count;
				// True while some callers have asked but not enough, e.g. 1 or 2 of 3.
				if ((currentTriggerLevel > 0) && (currentTriggerLevel < requiredTriggerLevel)) {
					return true;
				} else {
					return false;
				}
			}
		}

		//-------------------------------------------------
		private void ShowCallerIDs() {
			string idsAsString = "";
			foreach (int entry in callerIDs) {
				idsAsString += entry.ToString() + " ";
			}
		}
	}
}
