/*
 * Drives the player object. Update reads the input axes only while the game is neither paused nor
 * finished, and drops breadcrumbs; FixedUpdate moves along forward and applies an accumulated yaw
 * until the player is hit; LateUpdate pins the object to y = 0 with yaw only. Triggers raise
 * alarms on hide barriers and flip toggle barriers. Projectiles explode the player, which hides
 * model parts, stops the timer and loads nextLevel after a delay. The breadcrumb list is shared
 * with DumpManager.
 */
namespace TormeVex
{
	using UnityEngine;
	using System;
	using System.Collections;
	using System.Collections.Generic;

	public class PlayerMovement : MonoBehaviour {
		public bool debug = true;
		public bool isImmortal = false;
		public float delayRespawn = 5;

		public int m_PlayerNumber = 2;              // Used to identify which tank belongs to which player.
		public float m_Speed = 12f;                 // How fast the tank moves forward and back.
		public float m_TurnSpeed = 180f;            // How fast the tank turns in degrees per second.
		
		public bool turnImmediately = false;
		
		/// <summary>
		/// Envelope factor from 0 to 1 applied to turning when turnImmediately is on.
		/// </summary>
		float turnSpeed;
		
		public string nextLevel;

		private string m_MovementAxisName;          // The name of the input axis for moving forward and back.
		private string m_TurnAxisName;              // The name of the input axis for turning.
		public float m_MovementInputValue;          // The current value of the movement input.
		public float m_TurnInputValue;              // The current value of the turn input.

		private Rigidbody m_Rigidbody;
		
		/// <summary>
		/// Accumulated yaw in degrees. Turn sets the rotation from this value alone, so any other
		/// change to yaw is replaced on the next FixedUpdate.
		/// </summary>
		float newRotation = 0;

		private DumpManager dumpManager;

		bool turning = false;
		
		//easing speed of Input, start a turn
		float startTimeTurn = 0;
		/// <summary>
		/// Envelope: over attack seconds the factor ramps from 0 to 1, over the next decay seconds
		/// it falls to sustain, and after that it holds at sustain.
		/// </summary>
		[Range(0f, 1f)]
		public float sustain = 1f;
		[Range(0f, 10f)]
		public float attack = 0f;
		[Range(0f, 10f)]
		public float decay = 0f;
		[Range(0f, 1f)]
		public float release = 0f;
		
		public float testDelta = 0;

		private bool playerHit = false;
		private AudioSource audioExplosion;
		private GameObject explosion;
		public GameObject breadcrumb;

		/// <summary>
		/// Maximum number of breadcrumbs kept alive; older ones are destroyed first.
		/// </summary>
		public int nrOfBreadcrumbs = 10;
		private float lastBreadcrumbTime = 0;
		/// <summary>
		/// Starts at the zero vector, so the first crumb appears once the player is more than 1
		/// unit from the origin.
		/// </summary>
		private Vector3 lastBreadcrumbPositon;
		private List<GameObject> breadcrumbs;
		
		/// <summary>
		/// The explosion object is found by name and hidden until a hit. The axis names are fixed
		/// to the player-1 axes, and debug is overwritten by the manager's setting.
		/// </summary>
		private void Start() {
			AudioSource[] allSources = GetComponents<AudioSource>();
			foreach (AudioSource source in allSources) {
				if (source.clip.name == "explosion_troy"){
					this.audioExplosion = source;
				}
			}

			m_Rigidbody = GetComponent<Rigidbody>();
			explosion = GameObject.Find("Explosion");
			explosion.SetActive(false);
			
			dumpManager = GameObject.Find ("DumpManager").GetComponent<DumpManager>();
			breadcrumbs = dumpManager.breadcrumbs;


			//Player1 movement
			m_MovementAxisName = "Vertical1";
			m_TurnAxisName = "Horizontal1";
			debug = dumpManager.showDebugMessages;
		}

		/// <summary>
		/// While paused or finished, the input values keep their last reading, and FixedUpdate,
		/// which has no pause check, still applies them.
		/// </summary>
		private void Update() {
			if (!GameTime.IsPaused && !GameTime.LevelIsFinished) {

				m_MovementInputValue = Input.GetAxis (m_MovementAxisName);
			
				if (turnImmediately) {
					m_TurnInputValue = Input.GetAxisRaw (m_TurnAxisName);
				} else {
					m_TurnInputValue = Input.GetAxis (m_TurnAxisName);
				}

				LeaveBreadcrumb ();
			}
		}
		
		/// <summary>
		/// Every trigger runs all three checks: HideBarrier is searched on the collider and its
		/// parents, and ToggleBarrier only on the collider's own object.
		/// </summary>
		private void OnTriggerEnter(Collider other) {
			if (debug)
				Debug.Log ("Triggered by " + other.gameObject.name);
			HideBarrier hideBarrier = other.GetComponentInParent<HideBarrier>();
			if (hideBarrier != null) {
				hideBarrier.RaiseAlarm();
			}
			
			ToggleBarrier[] toggleBarriers = other.GetComponents<ToggleBarrier>(); 
			for (int t=0; t<toggleBarriers.Length; t++) {
				ToggleBarrier toggleBarrier = toggleBarriers[t];
				if (toggleBarrier != null) {
					toggleBarrier.ChangeState(); 
				}
			}
			
			if (other.tag == "Projectile") {
				ExplodePlayer();
				Destroy(other.gameObject);
			}
		}
		
		
		/// <summary>
		/// The sound is not restarted if it is already playing. An immortal player gets only sound
		/// and explosion; otherwise four named children are hidden, playerHit stops FixedUpdate
		/// movement, the timer stops and a reload is scheduled.
		/// </summary>
		private void ExplodePlayer() {
			if (!audioExplosion.isPlaying) {
				audioExplosion.Play();
			}
			explosion.SetActive(true);
			
			Transform fireTransform = this.transform.Find ("Fire");
			if (fireTransform != null) {
				MeshRenderer mesh = fireTransform.GetComponent<MeshRenderer>();
			}
			
			if (!isImmortal) {
				Transform t1 = transform.Find ("Troy_Jet");
				if (t1 != null)
					t1.gameObject.SetActive (false);
				
				Transform t2 = transform.Find ("Troy_Silhoutte");
				if (t2 != null)
					t2.gameObject.SetActive (false);
				
				Transform t3 = transform.Find ("Jet");
				if (t3 != null)
					t3.gameObject.SetActive (false);
				
				Transform t4 = transform.Find ("Pizza Box");
				if (t4 != null)
					t4.gameObject.SetActive (false);
				
				playerHit = true;
				dumpManager.timer.Stop();
				StartCoroutine(DelayRespawn());
				
			}
		}
		
		IEnumerator Delay (){ //delay until cannon explosion ended
			yield return new WaitForSeconds (delayRespawn);
		}
		
		/// <summary>
		/// WaitForSeconds counts scaled time, so the reload comes delayRespawn game seconds after
		/// the hit.
		/// </summary>
		IEnumerator DelayRespawn (){ //delay until cannon explosion ended
			yield return new WaitForSeconds (delayRespawn);
			Application.LoadLevel(nextLevel);
		}
		
		private void FixedUpdate() {
			if (!playerHit) {
				Move();
				Turn();
			}
		}
		
		/// <summary>
		/// Moves the transform directly rather than through the Rigidbody. Inside FixedUpdate,
		/// Time.deltaTime is the fixed step, so a speed of 12, an input of 1 and a step of 0.02
		/// move the object 0.24 units.
		/// </summary>
		private void Move() {
			// Create a vector in the direction the tank is facing with a magnitude based on the input, speed and the time between frames.
			Vector3 forwardMove = transform.forward * m_MovementInputValue * m_Speed * Time.deltaTime;
			
			// Apply this movement to the transform's position.
			transform.position = transform.position + forwardMove;
		}
		
		/// <summary>
		/// With turnImmediately, raw input picks only the direction and the envelope sets the
		/// strength. For example, with attack 0.5, decay 1 and sustain 0.5, the factor is 0.5 at
		/// 0.25 s, 0.5+(1−0.5)·0.5=0.75 at 1.0 s and 0.5 from 1.5 s on. A zero attack or decay
		/// skips its branch, so neither divides by zero.
		/// </summary>
		private void Turn() {
			float turn;
			if (turnImmediately) {
				if (!turning){
					startTimeTurn = GameTime.time;
					turning = true;
				}
				
				turnSpeed = 1;
				float deltaTime = GameTime.time - startTimeTurn;
				if (deltaTime < attack+decay && deltaTime >= attack) {
					turnSpeed = sustain + ((1 - ((deltaTime - attack) / decay)) * (1.0f - sustain));
				} else if (deltaTime < attack) {
					turnSpeed = 1.0f * (deltaTime / attack);
				} else {
					turnSpeed = 1.0f * sustain;
				}
			
				float speed = 0;
				if (m_TurnInputValue > 0) {
					speed = 1 * turnSpeed;
				} else if (m_TurnInputValue < 0) {
					speed = -1 * turnSpeed;
				} else {
					// Releasing input clears turning, so the next press restarts the envelope from
					// its beginning.
					turning = false;
				}
				
				turn = speed * m_TurnSpeed * Time.deltaTime;
			} else {
				turn = m_TurnInputValue * m_TurnSpeed * Time.deltaTime;
			}
			
			testDelta = Time.deltaTime;
			
			newRotation = newRotation + turn;
			
			Quaternion turnRotation = Quaternion.Euler(0f, newRotation, 0f);
			
			transform.rotation = turnRotation;
		}

		/// <summary>
		/// Adds at most one crumb per frame, and only when GameTime has advanced and the player has
		/// moved more than 1 unit. Crumbs sit at y = 0 and are kept first-in, first-out: with a cap
		/// of 10, the 11th crumb destroys the oldest.
		/// </summary>
		private void LeaveBreadcrumb( ) {
			Vector3 moveVector = transform.position - lastBreadcrumbPositon;
			float moveDistance = moveVector.magnitude;

			float now = Mathf.Abs(GameTime.time);
			if (now > lastBreadcrumbTime && moveDistance > 1f) {
				GameObject newBreadCrumb =  GameObject.Instantiate(breadcrumb,
				                                                   new Vector3(transform.position.x, 0, transform.position.z), 
				                                                   Quaternion.identity) as GameObject;
				lastBreadcrumbTime = now;
				lastBreadcrumbPositon = transform.position;
				
				dumpManager.breadcrumbs.Add(newBreadCrumb);
				if (dumpManager.breadcrumbs.Count > nrOfBreadcrumbs) {
					GameObject oldBreadCrumb = dumpManager.breadcrumbs[0];
					dumpManager.breadcrumbs.RemoveAt(0);
					Destroy(oldBreadCrumb);
				}
			}
		}

		/// <summary>
		/// Runs after movement and physics each frame and removes any height change, pitch or roll
		/// they caused.
		/// </summary>
		private void LateUpdate () {
			transform.position = new Vector3(transform.position.x, 0.0f ,transform.position.z);
			transform.rotation = Quaternion.Euler(0.0f, transform.eulerAngles.y ,0.0f);
		}
	}
}
