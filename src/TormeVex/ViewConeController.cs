/*
 * Stores the object's starting rotation and sets an absolute world yaw on request, with pitch and
 * roll set to zero.
 */
namespace TormeVex
{
	using UnityEngine;


	public class ViewConeController : MonoBehaviour {
		public Quaternion startRotation;
		public int test = 5;

		void Start () {
			startRotation = transform.rotation;
		}	

		public void RotateTo(float rotation) {
			transform.rotation = Quaternion.Euler(0, rotation, 0);
		}

	}
}
