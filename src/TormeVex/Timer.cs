/*
 * Measures GameTime elapsed since the first active Update and shows it as m:ss in the TimerUI text
 * and, optionally, on pizza minute indicators and a seconds dial. Stop freezes the score at the
 * elapsed time of that moment and halts the display, while timePassed keeps advancing. Without a
 * TimerUI-tagged object, Update does nothing.
 */
namespace TormeVex
{
	using UnityEngine;
	using System;
	using UnityEngine.UI;

	public class Timer : MonoBehaviour {
		//data
		private float startTime = 0;
		private float timePassed;
		private float stopTime;
		private bool stopped;
		
		//timer gui
		public bool showPizzaTimer = false;
		private Text timerField;
		private bool active;
		
		private GameObject[] minuteIndicators;
		private Image secondIndicator;
		private GameObject gameUI = null;
		private GameObject timerUI = null;

		private void Start() {
			Initialize();
		}

		private void Initialize() {
			// -500 is a sentinel meaning "not started"; the first active Update replaces it with
			// the current GameTime.
			startTime = -500; 
			stopTime = 0;
			stopped = false;
			
			minuteIndicators = new GameObject[5];
			
			gameUI = GameObject.FindGameObjectWithTag("GameUI");
			if (gameUI && showPizzaTimer) {
				InitializePizzaTimer();
			}
			
			timerUI = GameObject.FindGameObjectWithTag("TimerUI");
			if (timerUI) {
				active = true;
				timerField = timerUI.GetComponentInChildren<Text>();
				if(!timerField){
					Debug.Log("No timerField found");
				} else{
					Debug.Log("timerField " + timerField + "found");
				}
			}
		}

		/// <summary>
		/// Expects "PizzaSeconds" and "PizzaMinute01" to "PizzaMinute05" under "Timer Panel".
		/// </summary>
		private void InitializePizzaTimer() {
			Transform timer = gameUI.transform.FindChild("Timer Panel");
			
			Transform secondChild = timer.transform.FindChild("PizzaSeconds");
			secondIndicator = secondChild.transform.GetComponent<Image>();
			
			for (int minuteIndex=0; minuteIndex<5; minuteIndex++) {
				string indicatorName = "PizzaMinute0" + (minuteIndex+1);
				Transform child = timer.FindChild(indicatorName);
				Debug.Log("name: " + child);
				
				minuteIndicators[minuteIndex] = child.transform.gameObject;
			}
		}

		private void Update() {
			if (active) {

				
				if (startTime == -500){
					startTime = GameTime.time;
				}
				
				timePassed = GameTime.time - startTime;
				
				
				if (!stopped) {
					// For example, 125.4 seconds gives 2 minutes and 5 seconds, shown as "2:05".
					int minutes = (int)Mathf.Floor(timePassed / 60);
					int seconds = (int)Mathf.Floor(timePassed % 60);
					
					//redefine timer ui
					timerUI = GameObject.FindGameObjectWithTag("TimerUI");
					
					if (timerField) {
						timerField.text = String.Empty + minutes + ":" + seconds.ToString("00");
					}

					if (gameUI && showPizzaTimer) {
						// One minute indicator per elapsed minute; the seconds fill the dial.
						for (int minuteIndex=0; minuteIndex<5; minuteIndex++) {
							// With 2 minutes, indicators 0 and 1 are on; from 5 minutes on, all
							// five stay on.
							minuteIndicators[minuteIndex].SetActive(minuteIndex < minutes);
						}
						secondIndicator.fillAmount = seconds / 60f;
					}
				}
			}
		}

		/// <summary>
		/// Truncates the stopped time to whole seconds; it stays 0 until Stop is called.
		/// </summary>
		public int Score {
			get{return (int)stopTime;}
		}

		public void Stop() {
			stopTime = GameTime.time - startTime;
			stopped = true;
		}

		public int PlayedTime() {
			return (int)timePassed;
		}
	}
}
