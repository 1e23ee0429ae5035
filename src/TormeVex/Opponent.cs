/*
 * Base behaviour for enemies that detect the player inside a view cone and shoot projectiles at
 * them. Start caches the DumpManager, the player and the shot sound. A subclass then creates or
 * finds the view cone and view area UI, checks DetectPlayer each frame and calls Fire while the
 * player is detected. Cone checks and yaw-only aiming use the child named "Moving", measured on
 * the XZ plane. Fire picks a launch pitch by solving the ballistic equation for a fixed launch
 * speed.
 */
namespace TormeVex
{
	using UnityEngine;

	using UnityEngine.UI;

	[ExecuteInEditMode]
	public class Opponent : MonoBehaviour {
		public bool debug = true;


		/// <summary>
		/// Full width of the cone in degrees; the player must be within half of it on either side
		/// of Moving's forward direction.
		/// </summary>
		public float viewAngle = 90;
		/// <summary>
		/// Radius for detection; the cone and area images are sized to twice this value, i.e. the
		/// diameter.
		/// </summary>
		public float detectionDistance = 10.0f;
		public float detectionDistance360 = 2.0f;
		public float followDistance = 15.0f;
		public bool addViewConeAndArea;
		public bool showViewArea = true;
		/// <summary>
		/// Radius checked only by PlayerInRange, which is separate from the detection radius.
		/// </summary>
		public float alarmDetectionRadius = 1000;
		public bool showVectors = false;
		public bool turnWholeModel = true;

		/// <summary>
		/// These last-drawn values let a subclass redraw the view UI only when the matching public
		/// value changes.
		/// </summary>
		protected float lastDetectionDistance;
		protected float lastViewAngle;
		protected float lastRotationAngle;
		protected RectTransform viewCone;
		protected Image viewConeImage;
		protected RectTransform viewArea;
		protected Image viewAreaImage;
		protected Transform moving;
		public Rigidbody projectile;
		public GameObject gun;
		public float reloadTime = 3;
		protected float lastTimeFired = 0;
		/// <summary>
		/// Used directly as the projectile's speed in units per second, both for aiming and for the
		/// launch velocity.
		/// </summary>
		public float launchForce = 12;
		/// <summary>
		/// Width in degrees of the sweep that Moving turns through; it widens the view area beyond
		/// the cone.
		/// </summary>
		public float rotationAngle = 90;

		protected GameObject player;
		protected DumpManager dumpManager;

		private AudioSource audioShot;

		//For use in subclasses
		protected void Start() {
			dumpManager = GameObject.Find ("DumpManager").GetComponent<DumpManager>();
			player = dumpManager.player;

			// Only a source whose clip is named "Enemy_Shot" is kept; Fire plays audioShot, so the
			// object needs such a source.
			AudioSource[] allSources = GetComponents<AudioSource>();
			foreach (AudioSource source in allSources) {
				if (source.clip.name == "Enemy_Shot"){
					this.audioShot = source;
					if (debug) Debug.Log ("AudioSource is " + audioShot.clip.name);
				}
				else{
					if (debug) Debug.Log ("No match:" + source.clip);
				}
			}
		}

		/// <summary>
		/// The child names depend on addViewConeAndArea, so they match the "…Generated" names that
		/// AddChild creates or the hand-placed "ViewCone" and "ViewArea". The cone is looked up
		/// under Moving and the area directly under this object.
		/// </summary>
		protected void SetupViewCone() {
			string viewConeName, viewAreaName;

			if (addViewConeAndArea){
				viewConeName = "viewConeGenerated";
				viewAreaName = "viewAreaGenerated";
			}
			else{
				viewConeName = "ViewCone";
				viewAreaName = "ViewArea";
			}

			moving = this.transform.Find ("Moving");
			if (moving) {
				Debug.Log ("Found moving " + moving + " in " + this.transform.name);
				Transform coneTransform = moving.transform.Find(viewConeName);

				if (coneTransform) {
					Debug.Log ("Found coneTransform " + coneTransform + " in " + this.transform.name);
					viewCone = coneTransform.GetComponentInChildren<RectTransform>();
					
					viewConeImage = viewCone.GetComponent<Image>();
				}
				
			}


			
			Transform viewAreaTransform = this.transform.Find(viewAreaName);
			if (viewAreaTransform != null) {
				Debug.Log("Found viewAreaTransform " + viewAreaTransform + " in " + this.transform.name);
			}
			// ShowViewArea later writes to viewArea and viewAreaImage, so the area child has to
			// exist under this object.
			viewArea = viewAreaTransform.GetComponentInChildren<RectTransform>();
			viewAreaImage = viewArea.GetComponent<Image>();
		}

		/// <summary>
		/// Creates a "Moving" child at this object's position and rotation when none exists. It
		/// then adds the generated cone under Moving and the generated area under this object,
		/// unless they are already present.
		/// </summary>
		protected void AddViewConeAndArea() {
			//if Moving child doesn't exist add one
			moving = this.transform.Find ("Moving");
			if (moving == null) {
				GameObject moveObject = new GameObject();
				// The temporary template object is destroyed straight after cloning, so only the
				// parented clone stays in the scene.
				GameObject movingObject = (GameObject) GameObject.Instantiate(moveObject, this.transform.position, this.transform.rotation);
				DestroyImmediate(moveObject);
				movingObject.name = "Moving";
				movingObject.transform.parent = this.transform;
				Debug.Log ("added transform Moving");
				moving = movingObject.transform;
			}

			//if viewCone doesn't exist add one
			Transform viewConeTransform = moving.transform.Find ("viewConeGenerated");
			if (!viewConeTransform) {
				// AddChild names the clone "viewConeGenerated", so a later call finds it and adds
				// nothing. When it already exists, the field is left unset here and SetupViewCone
				// fills it.
				viewCone = AddChild(moving, "viewCone");
				viewConeImage = viewCone.GetComponent<Image>();
			}

			Transform viewAreaTransform = this.transform.Find ("viewAreaGenerated");
			if (!viewAreaTransform) {
				viewArea = AddChild(this.transform, "viewArea");
				viewAreaImage = viewArea.GetComponent<Image>();
			}
			Debug.Log ("added viewArea and viewCone");
			
		}

		/// <summary>
		/// Deletes only the "…Generated" children, so hand-placed ViewCone and ViewArea objects
		/// stay. DestroyImmediate removes them at once, which also works in edit mode.
		/// </summary>
		protected void RemoveViewConeAndArea() {
			//if Moving child exists remove its generated viewCone
			Transform movingTransform = this.transform.Find ("Moving");
			if (movingTransform) {
				Transform viewConeTransform = movingTransform.Find ("viewConeGenerated");
				if (viewConeTransform) {
					DestroyImmediate (viewConeTransform.gameObject);
				}
			}
				
			//if generated viewArea exists remove it
			Transform viewAreaTransform = this.transform.Find ("viewAreaGenerated");
			if (viewAreaTransform) {
				DestroyImmediate(viewAreaTransform.gameObject);
			}
		}
		
		/// <summary>
		/// Loads the prefab from a Resources folder, places it at the parent's position and
		/// rotation, parents it and appends "Generated" to its name.
		/// </summary>
		protected RectTransform AddChild(Transform parent, string resourceName){
			RectTransform childTransform = (RectTransform) GameObject.Instantiate(
				Resources.Load(resourceName, typeof(RectTransform)), 
				parent.transform.position, 
				parent.transform.rotation);
			
			childTransform.transform.parent = parent.transform;
			childTransform.name = resourceName + "Generated";
			
			return childTransform;
		}

		/// <summary>
		/// Fills (viewAngle + rotationAngle) / 360 of the circle and yaws it back by half that arc,
		/// while the 90-degree X rotation lays it flat. For example, 90 and 90 give a fill of 0.5
		/// and a yaw of -90.
		/// </summary>
		protected void ShowViewArea() {
			viewAreaImage.enabled = showViewArea;
			viewArea.sizeDelta = new Vector2(detectionDistance*2, detectionDistance*2);
			float viewAreaRotationCorrection = (viewAngle+rotationAngle)/2;
			viewArea.transform.localRotation = Quaternion.Euler(90, -viewAreaRotationCorrection, 0);
			viewAreaImage.fillAmount = (viewAngle+rotationAngle) / 360;
		}

		/// <summary>
		/// Same layout as the area but for the cone alone: a viewAngle of 90 gives a fill of 0.25
		/// and a yaw of -45.
		/// </summary>
		protected void ShowViewCone() { 
			float viewConeRotationCorrection = viewAngle / 2;
			viewCone.transform.localRotation = Quaternion.Euler(90, -viewConeRotationCorrection, 0);
			viewCone.sizeDelta = new Vector2(detectionDistance*2, detectionDistance*2);
			viewConeImage.fillAmount = viewAngle / 360;
		}


		/// <summary>
		/// Distance is measured from this object, but the cone angle is measured from Moving. The
		/// alarm is raised on every call that detects the player.
		/// </summary>
		protected bool DetectPlayer() {
			bool detected = (PlayerDistance() < detectionDistance) && WithinViewCone();

			if (detected){
				dumpManager.AlarmOn();
			}

			return detected;
		}

		//returns whether player is in viewcone
		//called from DetectPlayer
		protected bool WithinViewCone ( ) {
			 
			float halfViewAngle = viewAngle/2;
			Vector3 playerDirection = (player.transform.position - moving.transform.position);
			
			//Angle between Enemy Forward direction and Player, flattened
			float angle = Vector3.Angle(XZOnly(moving.transform.forward), XZOnly(playerDirection));

			bool withinViewCone = angle < halfViewAngle;
			return withinViewCone;
		}

		/// <summary>
		/// Cyan joins Moving to the player; magenta runs from a point detectionDistance to Moving's
		/// left up to the player.
		/// </summary>
		protected void DebugShowVectors(){
			//draw lines

			Vector3 mPos = moving.transform.position;
			Vector3 pPos = player.transform.position;

			Debug.DrawLine(pPos, mPos, Color.cyan);
			Debug.DrawLine(mPos+(-detectionDistance * moving.transform.right), pPos, Color.magenta);
		}

		/// <summary>
		/// Keeps x and z and zeroes y.
		/// </summary>
		Vector3 XZOnly(Vector3 vectorToFlatten)
		{
			Vector3 flatFactor = new Vector3(1f, 0f, 1f);
			return Vector3.Scale(vectorToFlatten, flatFactor);
		}

		/// <summary>
		/// A full 3D distance, so height differences count here even though the cone test ignores
		/// them.
		/// </summary>
		protected float PlayerDistance() {
			float distance = (transform.position - player.transform.position).magnitude;
			return distance;
		}

		protected bool PlayerInRange(){
			float distance = (player.transform.position - transform.position).magnitude;
			bool inRange = distance < alarmDetectionRadius;
			return inRange;
		}

		/// <summary>
		/// Casts up to 100 units from the gun towards the player and returns true only when the
		/// first collider hit is tagged Player.
		/// </summary>
		protected bool PlayerInLineOfSight() {
			RaycastHit hit;
			if(Physics.Raycast(gun.transform.position, player.transform.position - gun.transform.position, out hit, 100)) {
				if (hit.collider.tag == "Player") {
					return true;
				} else  {
					return false;
				}
			} else {
				return false;
			}
		}

		//called from TowerController
		protected void Fire() {
			if (turnWholeModel) {
				transform.LookAt(player.transform.position);
			} else {
				Vector3 relativePosition = new Vector3(player.transform.position.x, moving.transform.position.y, player.transform.position.z);
				moving.transform.LookAt (relativePosition);
			}

			// lastTimeFired starts at 0, so the first shot happens once GameTime.time passes
			// reloadTime. The timer is reset even when projectile or gun is missing.
			if (GameTime.time > (lastTimeFired + reloadTime)) {
				lastTimeFired = GameTime.time;
				if(projectile != null && gun != null) {

					audioShot.Play();

					Vector3 playerPosition = player.transform.position;
					Vector3 gunPosition = gun.transform.position;

					Vector3 playerDirection = (playerPosition - gunPosition); 
					
					float horizontalDistance = Vector3.Scale (playerDirection, new Vector3(1,0,1)).magnitude;
					float playerElevation = player.transform.position.y - gun.transform.position.y;

					float trajectoryAngle = CalculateTrajectoryAngle(launchForce, horizontalDistance, playerElevation);

					// A negative X angle tilts the gun's forward direction upwards in Unity, so a
					// positive solver angle aims above the horizontal.
					gun.transform.localRotation = Quaternion.Euler(-trajectoryAngle, 0, 0);

					Rigidbody clone;
					clone = Instantiate(projectile, gun.transform.position, gun.transform.rotation) as Rigidbody;
					clone.centerOfMass = new Vector3(0, 0, 1);
					// The speed matches the one passed to the angle solver, so the computed pitch
					// fits the actual launch.
					clone.velocity = launchForce * gun.transform.forward;
				}
			}
		}

		/// <summary>
		/// Solves θ = atan((v² − √(v⁴ − g(g·x² + 2·y·v²))) / (g·x)) and takes the lower, flatter
		/// root, with the target raised by one unit. For example, with v=12, g=9.81, x=10 and y=0:
		/// v⁴=20736, g(981+288)≈12449, √8287≈91.0, atan(53/98.1)≈0.495 rad≈28.4°.
		/// </summary>
		private float CalculateTrajectoryAngle(float velocity, float distance, float playerElevation) {
			var gravity = -Physics.gravity.y;
			var velocitySquared = velocity * velocity;

			var additionalHeight = 1f;

			var trajectory = velocitySquared*velocitySquared - gravity*(gravity * distance*distance + 2*(playerElevation+additionalHeight)*velocitySquared);

			// A negative discriminant means no angle reaches the target at this speed, so the shot
			// is fired flat.
			if (trajectory < 0) {
				return 0;
			}

			var solutionInRadians = Mathf.Atan((velocitySquared-Mathf.Sqrt(trajectory))/(gravity * distance));
			
			var solutionInDegrees = solutionInRadians * Mathf.Rad2Deg;
		
			Debug.Log("Enemy firing angle : "+solutionInRadians+" degreed "+solutionInDegrees);

			return solutionInDegrees;
		}
	}
}
