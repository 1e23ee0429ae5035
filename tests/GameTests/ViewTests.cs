/*
 * Checks that the camera rig follows its tracked object, or the manager's player when none is set,
 * applying its x and z offsets, orthographic size and rotation. It also checks that adding BeholdR
 * adds a Camera, and that a view cone turns to a world yaw despite a rotated parent.
 */
using TormeVex;
using UnityEngine;
using Xunit;

namespace GameTests {
	public class DumpCameraControlTests : Scene {
		static DumpCameraControl Rig(GameObject trackedObject) {
			GameObject rig = new GameObject("Rig");
			Child(rig, "Camera", typeof(Camera));
			DumpCameraControl control = rig.AddComponent<DumpCameraControl>();
			control.trackedObject = trackedObject;
			control.trans_x = 2;
			control.trans_z = -3;
			control.size = 8;
			control.rot_x = 60;
			control.rot_y = 45;
			return control;
		}

		[Fact]
		public void FollowsTheTrackedObjectElseThePlayerWithOffsetSizeAndRotation() {
			Manager(Placed("Player", new Vector3(5, 4, 5)));
			DumpCameraControl following = Rig(null);
			DumpCameraControl tracking = Rig(Placed("Tracked", At(-4, 1)));
			Engine.Step();
			// The player at (5,4,5) plus offsets 2 and -3 gives (7,0,2), so the height is not
			// followed. The tracked object at (-4,0,1) gives (-2,0,-2).
			Assert.Equal(At(7, 2), following.transform.position);
			Assert.Equal(At(-2, -2), tracking.transform.position);
			Assert.Equal(8, following.GetComponentInChildren<Camera>().orthographicSize);
			Assert.Equal(new Vector3(60, 45, 0), following.transform.eulerAngles);
		}

	}

	public class BeholdRTests : Scene {
		[Fact]
		public void AddingItBringsACamera() {
			Assert.NotNull(Add<Beholder.BeholdR>("Eye").GetComponent<Camera>());
		}

	}

	public class ViewConeControllerTests : Scene {
		[Fact]
		public void TurnsToAWorldYaw() {
			GameObject tower = new GameObject("Tower");
			tower.transform.rotation = Quaternion.Euler(0, 30, 0);
			ViewConeController cone = Child(tower, "Cone", typeof(ViewConeController)).GetComponent<ViewConeController>();
			Engine.Step();
			cone.RotateTo(90);
			// The parent is turned 30 degrees, yet the cone ends at 90 in world space.
			Assert.Equal(90, cone.transform.eulerAngles.y, 2);
		}
	}
}
