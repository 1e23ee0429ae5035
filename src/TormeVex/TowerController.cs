/*
 * A tower enemy. Start creates or removes the generated view UI, finds it and draws it. Each
 * running Update either sweeps Moving back and forth or, while the player is detected, fires. The
 * view UI is redrawn whenever detection distance, view angle or rotation angle differ from the
 * last drawn values. Because those values start at 0, the first Update redraws whenever any of
 * them is nonzero.
 */
namespace TormeVex
{
	using UnityEngine;

	/// <summary>
	/// ExecuteInEditMode makes Start and Update also run in the editor, so the generated view cone
	/// and area are created and redrawn while editing.
	/// </summary>
	[ExecuteInEditMode]
	public class TowerController : Opponent {
		

		//hidden, editor
		[HideInInspector]
		public float diffDegree;
		[HideInInspector]
		public float distanceFromPlayer;
		[HideInInspector]
		public float vectorAngle;

		public float rotationSpeed = 45;

		public GameObject model;

		//managed by This
		private float currentRotation = 0;
		private ViewConeController viewConeController;

		private float rotationDirection = 1;

		/// <summary>
		/// Add or Remove has to run before SetupViewCone, because setup finds the children by the
		/// names they produce.
		/// </summary>
		private void Start() {
			base.Start();
			
			
			if (addViewConeAndArea) {
				AddViewConeAndArea();
			} else {
				RemoveViewConeAndArea();
			}
			SetupViewCone();
			
			ShowViewArea();
			ShowViewCone();
		}

		private void Update () {
			if (GameTime.IsPaused == false && GameTime.LevelIsFinished == false) {
				if (!DetectPlayer ()) {
					RotateTower ();
				}
				else{
					Fire ();
				}
			
				if (detectionDistance != lastDetectionDistance || viewAngle != lastViewAngle || rotationAngle != lastRotationAngle){
					ShowViewArea();
					ShowViewCone();
			
					lastDetectionDistance = detectionDistance;
					lastViewAngle = viewAngle;
					lastRotationAngle = rotationAngle;
				}
				

				if (showVectors) {
					DebugShowVectors();
				}
			}
		}

		/// <summary>
		/// This method hides the base DetectPlayer, so Update here calls this version.
		/// </summary>
		protected bool DetectPlayer() {
			// Recorded for TowerMonitor: the flattened direction from "Moving" to the player.
			distanceFromPlayer = PlayerDistance();
			Vector3 playerDirection = Vector3.Scale(player.transform.position - moving.transform.position, new Vector3(1, 0, 1));
			vectorAngle = Quaternion.LookRotation(playerDirection).eulerAngles.y;
			diffDegree = Vector3.Angle(Vector3.Scale(moving.transform.forward, new Vector3(1, 0, 1)), playerDirection);
			bool detected = (distanceFromPlayer < detectionDistance) && WithinViewCone();
			if (detected){
				dumpManager.AlarmOn();
			}
			return detected;
		}

		/// <summary>
		/// Sweeps Moving between -rotationAngle/2 and +rotationAngle/2. Overshoot is clamped and
		/// the direction flips, so an angle of 90 at 45 degrees per second takes 2 seconds per
		/// side-to-side pass.
		/// </summary>
		private void RotateTower() {
			float halfRotationAngle = rotationAngle/2.0f;

			currentRotation += rotationSpeed * rotationDirection * Time.deltaTime;
			
			if (currentRotation > halfRotationAngle) {
				currentRotation = halfRotationAngle;
				rotationDirection *= -1f;
			} else if (currentRotation < -halfRotationAngle) {
				currentRotation = -halfRotationAngle;
				rotationDirection *= -1f;
			}
			
			//turn the moving object only
			moving.transform.localRotation = Quaternion.Euler(0, currentRotation, 0);
			
		}
	}
}
