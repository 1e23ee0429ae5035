/*
 * Fires rigidbody cannon balls from a child exit point and keeps the barrel's elevation solved so
 * a ball at launchForce would reach the player. Each Update applies the angle to the Firing child,
 * handles the inspector fire toggle, drops balls that fell below the world and recomputes the
 * angle from the player's distance and height. Fire spawns a ball and, through ImpactPosition,
 * stores peak and landing estimates that DrawTrajectoryMarkers redraws every frame. Trigger hits
 * log the flight time and distance, then either delete the ball or make it solid.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TormeVex
{
    /// <summary>
    /// Fires cannon balls, aims the cannon at the player and draws debug markers
    /// for the predicted trajectory of the last shot.
    /// </summary>
	public class CannonTrigger : MonoBehaviour
	
	{
		
		/// <summary>
		/// Inspector toggle: Update clears it and fires one shot.
		/// </summary>
		public bool fire;
		/// <summary>
		/// Read in OnTriggerEnter to choose between destroying a ball that enters the trigger and
		/// turning its collider solid.
		/// </summary>
		public bool removeCannonBalls;
		
		[Range(-50, 5)]
		public float gravity;
		[Range(0, 90)]
		public float angle;
		[Range(0, 50)]
		public float launchForce = 10f;
		
		/// <summary>
		/// Last discriminant from CalculateTrajectoryAngle, shown in the inspector; a negative
		/// value means no angle reaches the player.
		/// </summary>
		public float substitution;
		
		/// <summary>
		/// Straight-line distance from the exit to the last collider that entered the trigger;
		/// duration is that hit's time since the last shot.
		/// </summary>
		public float distance;
		public float duration;
		/// <summary>
		/// Inspector copies of shotCount and of the tracked ball count, refreshed each Update.
		/// </summary>
		public int shotsFired;
		public int cannonBallsInScene;

        public float showDistanceFromPlayer;
        
        public Transform player;
		
        private float distanceFromPlayer;
        private float lastDistanceFromPlayer;

		private float lastGravity;
		private float lastAngle;
		private float lastLaunchForce;

        private float lastPlayerDistance;
        
		private bool newShot;
		
		/// <summary>
		/// Estimates for the last shot, in world height or horizontal distance; zero means not yet
		/// computed and hides that marker.
		/// </summary>
		private float startHeight;
        private float peakHeight;
        private float peakDistance;
        private float sameLevelDistance;
        private float floorDistance;

		[HideInInspector]
		public float startTime;
		
		private int shotCount;
		
		/// <summary>
		/// Balls still tracked; entries leave the list when destroyed on a trigger hit or below the
		/// world.
		/// </summary>
		private List<Rigidbody> cannonBalls = new List<Rigidbody>();
		
		private Transform cannon;
		private Transform endMarker;
		private Transform firing;
		private Transform exit;
		
		
		private void Start()
		{
			// Needs children named Cannon and EndMarker under this object, Firing under Cannon and
			// Exit under Firing.
			cannon = transform.Find("Cannon");
			endMarker = transform.Find("EndMarker");
			firing = cannon.Find("Firing");
			exit = firing.Find("Exit");
			
			fire = false;
			
			lastGravity = gravity;
			lastAngle = angle;
			lastLaunchForce = launchForce;
            lastDistanceFromPlayer = distanceFromPlayer;
			shotCount = 0;
			
			// The slider value is replaced by the engine's gravity here, after lastGravity has
			// stored the inspector value.
			gravity = Physics.gravity.y;
		}
		
		
		private void Update()
		{
			// Reapplied every frame, so an angle chosen further down in Update takes effect on the
			// next frame.
			firing.transform.localRotation = Quaternion.Euler(0, 0, -angle);
			
			if(fire)
			{
				// Cleared before firing so that one toggle gives one shot.
				fire = false;
				Fire();
			}
			
			// Runs before the count so that cannonBallsInScene leaves out balls removed this
			// frame.
			ClearCannonBalls();
			shotsFired = shotCount;
			cannonBallsInScene = cannonBalls.Count;

            float distance = DistanceFromPlayer(player);
            showDistanceFromPlayer = distance;
            // Player height relative to the exit; positive when the player is above it.
            float height = player.transform.position.y - exit.transform.position.y;
            float newAngle = angle;
            // Speed needed at the current angle; it is only written to the log.
            float velocity = CalculateTrajectoryVelocity(newAngle, distance, height);
            Debug.Log("Trajectory velocity for angle " + newAngle + " is " + velocity);
            // Solves for the angle at the fixed launchForce; 0 means no angle reaches the player,
            // and the range check then keeps the old angle.
            newAngle = CalculateTrajectoryAngle(launchForce, distance, height);
            Debug.Log("Trajectory angle for velocity " + velocity + " is " + newAngle);

            if (newAngle > 0 && newAngle < 90)
            {
                angle = newAngle;
            }
			DrawTrajectoryMarkers();
			
			newShot = false;
		}
		
		
		/// <summary>
		/// Debug lines last one frame, so each Update redraws these from the stored values.
		/// </summary>
		private void DrawTrajectoryMarkers()
		{
			if(startHeight != 0)
			{
                DrawLimit(startHeight);
			}
			if(peakHeight != 0)
			{
                DrawLimit(peakHeight);
			}
			
			if(peakDistance != 0)
			{
				DrawPeak(peakDistance, Color.red);
			}
            if (sameLevelDistance != 0)
            {
                DrawPeak(sameLevelDistance, Color.yellow);
            }
            if (floorDistance != 0)
            {
                DrawPeak(floorDistance, Color.green);
            }
		}
		
		
		private void Fire()
		{
			shotCount += 1;
			
			// Loads the CannonBall prefab from Resources and spawns it at the exit, moving at
			// launchForce along the exit's forward axis.
			Rigidbody clone = Instantiate(Resources.Load("CannonBall", typeof(Rigidbody)), exit.transform.position, exit.transform.rotation) as Rigidbody;
			
			clone.velocity = launchForce * exit.transform.forward;
			
			// Zero-padded count, e.g. shot 7 becomes "Cannon Ball 0007".
			string nameString = "Cannon Ball " + shotCount.ToString("0000");
			clone.name = nameString;
			
			// Stored so that OnTriggerEnter can time the flight.
			startTime = Time.time;
			
			cannonBalls.Add(clone);
            // Computes the marker values for this shot from the exit's current orientation.
            ImpactPosition(0, this.transform);

            newShot = true;
		}
		
		
		// Removes cannon balls when they collide, or makes them solid otherwise.
		// Calculates how long the cannon ball was in the air, and how far it traveled.
		private void OnTriggerEnter(Collider other)
		{
			duration = Time.time - startTime;
			distance = (exit.transform.position - other.transform.position).magnitude;
			
			// Update sets the local z rotation to -angle, which Unity reports as 360 - angle (330
			// for 30), so this recovers the elevation; % 360 turns 360 back into 0. This holds
			// when the parents add no z rotation.
			float angle = (360 - firing.rotation.eulerAngles.z) % 360;
			
			Debug.Log("Cannon ball shot at angle " + angle.ToString("0.00") + ", flew " + distance + "m in " + duration.ToString("0.00") + " sec");
			
			if(removeCannonBalls)
			{
				cannonBalls.Remove(other.GetComponent<Rigidbody>());
				Destroy(other.gameObject);
			}
			else
			{
				other.isTrigger = false;
			}
		}
		
		
		// Removes cannon balls that go below the world.
		// Optional. Otherwise, they just sit there.
		private void ClearCannonBalls()
		{
			// The index moves on only when nothing was removed, because Remove shifts the next
			// ball into slot i.
			for(int i = 0; i < cannonBalls.Count; )
			{
				Rigidbody cannonBall = cannonBalls[i];
				
				if(cannonBall.transform.position.y < -20f)
				{
					cannonBalls.Remove(cannonBall);
					Destroy(cannonBall.gameObject);
				}
				else
				{
					i++;
				}
			}
		}


        private float DistanceFromPlayer(Transform playerPositon)
        {
            float distance = (exit.transform.position - playerPositon.position).magnitude;
            return distance;
        }


		private float CalculateMaximumRange(float elevation, float velocity)
		{
			float gravity = Physics.gravity.y;
			float angle = 45 * Mathf.Deg2Rad;
			
			float x = velocity * Mathf.Cos(angle);
			float y = velocity * Mathf.Sin(angle);
			
			float time = Mathf.Sqrt(x*x + 2 * gravity * elevation);
			
	        return Mathf.Abs((x / gravity) * (y + time));
		}


		private float CalculateFlightTime(float distance, float angle, float velocity)
		{
			angle = (angle == 0) ? 45 : angle;
			
			float time = distance / (velocity * Mathf.Cos(angle * Mathf.Deg2Rad));
			
			return time * 0.7f;
		}


        /// <summary>
        /// Computes v = sqrt(g*d*(tan²θ+1) / (2*tanθ - 2*h/d)); e.g. 45°, d 10, h 0 gives
        /// sqrt(9.81*10*2/2) ≈ 9.9. No real speed exists when 2*tanθ is not greater than 2*h/d.
        /// </summary>
        private float CalculateTrajectoryVelocity(float angle, float distance, float elevation)
        {
            float gravity = -Physics.gravity.y;
            float angleTangent = Mathf.Tan(angle * Mathf.Deg2Rad);
            
            float velocity = Mathf.Sqrt(gravity) * Mathf.Sqrt(distance) * Mathf.Sqrt(angleTangent * angleTangent + 1) / Mathf.Sqrt(2 * angleTangent - 2 * elevation / distance);
            
            return velocity;
        }
        
        
        private float CalculateTrajectoryAngle(float velocity, float distance, float playerElevation)
        {
                float gravity = -Physics.gravity.y;
                float velocitySquared = velocity * velocity;
                
                // Discriminant of the launch-angle equation, v⁴ - g(g*d² + 2*h*v²); a negative
                // value means the player is out of reach at this speed.
                substitution = velocitySquared * velocitySquared - gravity * (gravity * (distance * distance) + 2 * playerElevation * velocitySquared);
                
                if(substitution < 0)
                {
                    // No angle that would hit.
                    return 0;
                }
                
                // Takes the minus root, the flatter of the two angles; e.g. v 10, d 5, h 0: 10000
                // - 2405 = 7595, root 87.1, atan(12.9/49.05) ≈ 14.7°.
                float angleMin = Mathf.Atan((velocitySquared - Mathf.Sqrt(substitution)) / (gravity * distance));
                
                Debug.Log("angle : " + angle + " degreed " + (angleMin * Mathf.Rad2Deg));
                
                return angleMin * Mathf.Rad2Deg;
        }

		
        private float ImpactPosition(float velocity, Transform startPosition)
        {
            // Splits the launch velocity into its horizontal (x, z) part and its vertical part.
            Vector3 cannonBallVelocity = launchForce * exit.transform.forward;
            Vector3 forwardVelocity = Vector3.Scale(cannonBallVelocity, new Vector3(1, 0, 1));
            Vector3 upwardVelocity = Vector3.Scale(cannonBallVelocity, new Vector3(0, 1, 0));

            startHeight = exit.transform.position.y;
            // e.g. launchForce 10 at 45° up: vertical speed 7.07, peak after 0.72 s, rise 2.55,
            // peakDistance 5.1, sameLevelDistance 10.2.
            float timeToPeak = upwardVelocity.y / -Physics.gravity.y;
            peakHeight = startHeight + 0.5f * Physics.gravity.magnitude * timeToPeak * timeToPeak;
            peakDistance = timeToPeak * forwardVelocity.magnitude;
            float timeToSameLevel = timeToPeak * 2;
            sameLevelDistance = timeToSameLevel * forwardVelocity.magnitude;
            // Fall time from the absolute peakHeight down to world y = 0, so floorDistance is the
            // landing distance on a floor at height zero.
            float timeToFloor = timeToPeak + Mathf.Sqrt(2 * peakHeight / Physics.gravity.magnitude);
            floorDistance = timeToFloor * forwardVelocity.magnitude;

            Debug.Log("cannonBallVelocity : " + cannonBallVelocity + "\nforward : " + exit.transform.forward + "\nforwardVelocity :" + forwardVelocity + "\nupwardVelocity :" + upwardVelocity);
            Debug.Log("timeToPeak : " + timeToPeak + "\ntimeToSameLevel : " + timeToSameLevel + "\ntimeToFloor : " + timeToFloor);
            Debug.Log("startHeight" + startHeight + "\npeakHeight : " + peakHeight);
            Debug.Log("peakDistance : " + peakDistance + "\nsameLevelDistance : " + sameLevelDistance + "\nfloorDistance" + floorDistance);

            return floorDistance;
        }


        private void FireAtPosition(Transform playerPosition)
        {
        }

        
        private void DrawLimit(float height)
		{
			// Horizontal magenta line at the given world height, from the exit to the end marker.
			Vector3 startMark = new Vector3(exit.transform.position.x, height, exit.transform.position.z);
			Vector3 endMark = new Vector3(endMarker.transform.position.x, height, endMarker.transform.position.z);
			
			Debug.DrawLine(startMark, endMark, Color.magenta);
		}
		
		
		private void DrawPeak(float distance, Color color)
		{
			// Steps the distance along -cannon.right from the exit and draws a vertical line
			// there, from y -1 to just above the peak.
			Vector3 forwardDistance = cannon.transform.right * distance;
			Vector3 position = exit.transform.position - forwardDistance;
			
			Vector3 start = new Vector3(position.x, -1, position.z);
			Vector3 end = new Vector3(position.x, peakHeight + 1, position.z);
			
			Debug.DrawLine(start, end, color);
		}
	
	}

}
