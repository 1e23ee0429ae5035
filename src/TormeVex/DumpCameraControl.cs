using UnityEngine;

namespace TormeVex {
	/// <summary>
	/// Start and LateUpdate also run in the editor, so the camera follows the target in the scene
	/// view too.
	/// </summary>
	[ExecuteInEditMode()]
	public class DumpCameraControl : MonoBehaviour {

		//-------------------------------------------------
		// settings
		//-------------------------------------------------

		public float trans_x;                            // translation of the selected path point, before transforming
		public float trans_z;                            // translation of the selected path point, before transforming

		public float rot_x;                              // camera rotation on x axis
		public float rot_y;                              // camera rotation on y axis

		[HideInInspector]
		public bool orthographic;                        // orthographic viewing mode (2.5d birds eye)
		public float size;                               // camera zoom
		[HideInInspector]
		public float fov;                                // camera field of view
        public GameObject trackedObject;

		//-------------------------------------------------
		// internal variables
		//-------------------------------------------------

		private float player_x;
		private float player_z;
        private float start_x;
        private float start_z;

		// references
        private DumpManager dumpManager;
		private GameObject player;
		private Camera d_Camera;													// point to the unity camera component


		//-------------------------------------------------
		// initialization and start
		//-------------------------------------------------
		void Start() {
			// get camera
			d_Camera = GetComponentInChildren<Camera>();

            // Set default mode
            orthographic = true;

            // Connect camera to player
            if (trackedObject != null) {
                // An explicitly assigned target takes priority over the DumpManager's player.
                player = trackedObject;
            } else {
                // This needs a scene object named exactly "DumpManager" that has a DumpManager
                // component.
                dumpManager = GameObject.Find("DumpManager").GetComponent<DumpManager>();
                player = dumpManager.player;
            }
            if (player == null) {
                Debug.Log("Player not found");
            }
		}

		/// <summary>
		/// LateUpdate runs after the player has moved this frame, so the camera does not lag one
		/// frame behind.
		/// </summary>
		void LateUpdate() {
			if (player != null) {
				player_x = player.transform.position.x;
				player_z = player.transform.position.z;

                MoveCamera();
			}
		}


		//-------------------------------------------------
		void MoveCamera() {
			// Position, zoom and rotation are all reapplied every frame, so changes in the
			// inspector take effect straight away.
			SetCameraPosition();
			SetCameraSize();
            SetCameraRotation();
        }

		//-------------------------------------------------
		void SetCameraPosition() {	// view from top
			// The offset is added in world space before rotation. For example, trans_x 2 with the
			// player at x 5 puts the rig at x 7.
			float pt_x = trans_x + player_x;
			float pt_z = trans_z + player_z;
			// The rig stays at height 0. The child camera's local offset and this object's
			// rotation set the viewing height.
			transform.position = new Vector3(pt_x, 0, pt_z);
		}

		//-------------------------------------------------
		void SetCameraSize() {
			// Only orthographicSize is set, so size has no visible effect unless the child camera
			// is orthographic.
			d_Camera.orthographicSize = size;
		}

		//-------------------------------------------------
        void SetCameraRotation() {
            transform.rotation = Quaternion.Euler(rot_x, rot_y, 0);
        }
    }
}
