using System;
using System.Collections.Generic;
using System.Linq;
using TormeVex;
using UnityEngine;
using Xunit;

namespace GameTests {
	public class EnemyTests : Scene {
		static EnemyController Guard(params GameObject[] wayPoints) {
			EnemyController guard = Opponent<EnemyController>(Vector3.zero, typeof(NavMeshAgent));
			guard.defaultWayPoints = wayPoints;
			return guard;
		}

		static GameObject[] WayPoints(params Vector3[] positions) {
			return positions.Select(position => Placed("WayPoint", position, typeof(WayPoint))).ToArray();
		}

		// The order in which the guard stands on its waypoints.
		static List<int> Visits(EnemyController guard, float seconds) {
			List<int> visits = new List<int>();
			// Each pass of the loop is one 0.02 s step.
			for (float time = 0; time < seconds; time += 0.02f) {
				Engine.Step();
				// The `w &&` check skips null and destroyed entries. A guard counts as standing on
				// a waypoint within 0.2 units of it.
				int at = Array.FindIndex(guard.defaultWayPoints, w => w && (w.transform.position - guard.transform.position).magnitude < 0.2f);
				// Only changes are recorded, so a guard that waits on a waypoint adds it once.
				if (at >= 0 && (visits.Count == 0 || visits[visits.Count - 1] != at)) {
					visits.Add(at);
				}
			}
			return visits;
		}

		[Fact]
		public void PatrolsPingPongOrInACircleInItsColour() {
			DumpManager manager = Manager();
			EnemyController pingPong = Guard(WayPoints(At(0, 0), At(0, 3), At(0, 6)));
			EnemyController circle = Guard(WayPoints(At(20, 0), At(20, 3), At(23, 3)));
			circle.circle = true;
			// A ping-pong route turns back at both ends (…2, 1, 0, 1…), while a circle wraps from
			// the last waypoint to the first (…2, 0…).
			Assert.Equal(new int[] { 1, 2, 1, 0, 1 }, Visits(pingPong, 1.6f).Take(5));
			Assert.Equal(manager.color2, pingPong.transform.Find("Body").GetComponent<MeshRenderer>().material.color);
			// The scene is rebuilt so the circle guard is timed from the start of its own run.
			Engine.Reset();
			Manager();
			circle = Guard(WayPoints(At(20, 0), At(20, 3), At(23, 3)));
			circle.circle = true;
			Assert.Equal(new int[] { 1, 2, 0, 1, 2 }, Visits(circle, 2.5f).Take(5));
		}

		[Fact]
		public void SkipsEmptyWayPointsAndMakesOneWhenItHasNone() {
			// At z = -50 the player is out of every guard's sight.
			GameObject player = Placed("Player", At(0, -50), typeof(SphereCollider));
			player.tag = "Player";
			Manager(player);
			GameObject[] points = WayPoints(At(0, 0), At(0, 3));
			EnemyController guard = Guard(points[0], null, points[1]);
			EnemyController lone = Opponent<EnemyController>(At(10, 0), typeof(NavMeshAgent));
			// The null entry at index 1 is never visited. The route runs 2, 0, 2.
			Assert.Equal(new int[] { 2, 0, 2 }, Visits(guard, 1.5f).Take(3));
			// A guard with no waypoints gets a single waypoint at its own position.
			Assert.Equal("Auto generated waypoint", Assert.Single(lone.defaultWayPoints).name);
			Assert.Equal(At(10, 0), lone.transform.position);

			// Seen, chased and lost: the lone guard goes back to the waypoint it made.
			player.transform.position = At(10, 8);
			Engine.Run(0.5f);
			Assert.NotEqual(At(10, 0), lone.transform.position);
			player.transform.position = At(10, -60);
			Engine.Run(3);
			Assert.True((lone.transform.position - At(10, 0)).magnitude < 0.2f);

			// So does the guard with the empty entry, past it.
			player.transform.position = guard.transform.position + guard.transform.forward * 5;
			Engine.Run(0.2f);
			player.transform.position = At(0, -60);
			Engine.Run(10);
			Assert.NotEmpty(Visits(guard, 3));
		}

		[Fact]
		public void LooksAroundAtAWayPointForItsWait() {
			Manager();
			EnemyController even = Looking(At(0, 0), 60, 60, 0.5f);
			EnemyController rightOnly = Looking(At(20, 0), 0, 90, 0);
			// The farthest each guard looks left (below 0) and right while it stands on its waypoint.
			float[] left = { 0, 0 }, right = { 0, 0 };
			EnemyController[] guards = { even, rightOnly };
			for (float time = 0; time < 3.4f; time += 0.02f) {
				Engine.Step();
				for (int i = 0; i < 2; i++) {
					Transform guard = guards[i].transform;
					if ((guard.position - guards[i].defaultWayPoints[1].transform.position).magnitude < 0.01f) {
						// eulerAngles.y is in [0, 360). Readings above 180 are mapped below zero
						// so left turns read negative, e.g. 300 → -60.
						float yaw = guard.eulerAngles.y > 180 ? guard.eulerAngles.y - 360 : guard.eulerAngles.y;
						left[i] = Math.Min(left[i], yaw);
						right[i] = Math.Max(right[i], yaw);
					}
				}
			}
			Assert.InRange(left[0], -63, -57);
			Assert.InRange(right[0], 57, 63);
			// With rotateLeft 0 the guard never turns left of its arrival heading.
			Assert.InRange(left[1], -3, 0);
			Assert.InRange(right[1], 87, 93);
			Engine.Run(0.5f);
			// By now the 3 s wait is over and the guard has left z = 6 to head back toward its
			// start.
			Assert.True(even.transform.position.z < 5);
		}

		// A guard that walks from start to 6 ahead and looks around there for 3 seconds.
		static EnemyController Looking(Vector3 start, float rotateLeft, float rotateRight, float waitOnTurn) {
			GameObject[] points = WayPoints(start, start + At(0, 6));
			WayPoint wait = points[1].GetComponent<WayPoint>();
			wait.timeToWait = 3;
			wait.rotateLeft = rotateLeft;
			wait.rotateRight = rotateRight;
			wait.waitOnTurn = waitOnTurn;
			return Guard(points);
		}

		[Fact]
		public void ChasesASeenPlayerWithinFollowDistanceThenReturns() {
			GameObject player = Placed("Player", At(0, 40), typeof(SphereCollider));
			player.tag = "Player";
			DumpManager manager = Manager(player);
			EnemyController guard = Guard(WayPoints(At(0, 0), At(0, 20)));
			NavMeshAgent agent = guard.GetComponent<NavMeshAgent>();
			Material body = guard.transform.Find("Body").GetComponent<MeshRenderer>().material;
			Engine.Run(0.2f);
			// The guard walks toward +z, so 8 ahead is in its sight.
			player.transform.position = guard.transform.position + At(0, 8);
			Engine.Step();
			Assert.Equal(player.transform.position, agent.destination);
			Assert.Equal(manager.color1, body.color);
			// Spotting the player fires once.
			Assert.Single(Shots());

			// Behind the guard, out of sight, but within followDistance.
			player.transform.position = guard.transform.position + At(0, -12);
			Engine.Step();
			Assert.Equal(player.transform.position, agent.destination);
			player.transform.position = At(0, -60);
			Engine.Run(0.1f);
			// The guard has lost the player, so the body returns to color2 and the agent heads
			// back to a waypoint.
			Assert.Equal(manager.color2, body.color);
			Assert.Contains(agent.destination, guard.defaultWayPoints.Select(w => w.transform.position));
			Engine.Run(10);
			Assert.NotEmpty(Visits(guard, 3));
		}

		[Fact]
		public void GoesToThePlayerOnAnAlarmWithinRange() {
			GameObject player = Placed("Player", At(0, -30));
			DumpManager manager = Manager(player);
			EnemyController guard = Guard(WayPoints(At(0, 0), At(0, 20)));
			EnemyController far = Guard(WayPoints(At(10, 0), At(10, 20)));
			// The player at (0, -30) is about 31.6 from this guard, which is beyond 10. The other
			// guard, 30 away, still answers with its default radius.
			far.alarmDetectionRadius = 10;
			Engine.Step();
			manager.AlarmOn();
			Engine.Step();
			Assert.Equal(player.transform.position, guard.GetComponent<NavMeshAgent>().destination);
			Assert.NotEqual(player.transform.position, far.GetComponent<NavMeshAgent>().destination);
		}

		[Fact]
		public void KeepsClearOfEarlierGuardsAndHidesItsWayPoints() {
			DumpManager manager = Manager();
			EnemyController first = Guard(WayPoints(At(0, 0)));
			EnemyController second = Guard(WayPoints(At(3, 0), At(3, 10)));
			// A guard keeps clear of guards listed before it. While the first stands nearby, the
			// second stays on its start.
			manager.enemies = new GameObject[] { first.gameObject, second.gameObject };
			Engine.Run(0.5f);
			Assert.Equal(At(3, 0), second.transform.position);
			first.transform.position = At(-20, 0);
			Engine.Run(0.5f);
			Assert.NotEqual(At(3, 0), second.transform.position);
			// Waypoints are hidden by deactivating their objects.
			manager.hideWayPoints = true;
			Engine.Step();
			Assert.False(second.defaultWayPoints[1].activeSelf);
		}
	}
}
