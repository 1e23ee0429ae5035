/*
 * Holds per-waypoint settings for wait time, left and right rotation, waiting on turns and
 * skipping the last turn, with no behaviour of its own.
 */
namespace TormeVex
{
	using UnityEngine;

	[System.Serializable]
	public class WayPoint : MonoBehaviour {
		public float timeToWait = 0;
		public float rotateLeft = 0;
		public float rotateRight = 0;
		public float waitOnTurn = 0;
		public bool skipLastTurn = false;

		private int _test = 0;

		public int test { get{return _test;} set{_test=value;}}
	}
}
