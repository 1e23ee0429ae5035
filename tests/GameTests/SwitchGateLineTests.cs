/*
 * Checks how SwitchGateLine lays a cable from a switch to a gate: the L-shaped path it computes
 * and the corner and straight channel pieces placed along it. It also checks the colour of the
 * LineRenderer material, both when set directly and while pulsing between half and full green
 * until ChangeColor stops it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace GameTests {
	public class SwitchGateLineTests : Scene {
		static SwitchGateLine Line() {
			// Both channel prefabs must be registered before the line draws, since it places
			// copies of them.
			Prefab("Cablechannel_corner_3lines");
			Prefab("Cablechannel_straight_3lines");
			return Add<SwitchGateLine>("Line");
		}

		[Fact]
		public void DrawsAnLShapedLineWithCableChannels() {
			SwitchGateLine line = Line();
			List<Vector3> path = line.CalculatePath(new Vector3(0, 0.2f, 0), new Vector3(6, 0.2f, 4));
			// The path runs along x first and then along z, keeping the start's height.
			Assert.Equal(new Vector3[] { new Vector3(0, 0.2f, 0), new Vector3(6, 0.2f, 0), new Vector3(6, 0.2f, 4) }, path);
			line.DrawLineToGate(path[0], path[2], Color.red);
			Transform[] pieces = Object.FindObjectsOfType<Transform>();
			// Three corners, one per path point, are dropped from 0.2 to the floor.
			Assert.Equal(3, pieces.Count(p => p.name == "Cablechannel_corner_3lines(Clone)" && p.position.y == 0));
			Transform[] channels = pieces.Where(p => p.name == "Cablechannel_straight_3lines(Clone)").ToArray();
			// Each straight channel sits at its segment's midpoint and is scaled one less than the
			// segment's length. A segment 6 long gives scale 5 at (3,0,0), and one 4 long gives
			// scale 3 at (6,0,2).
			Assert.Equal(new Vector3(3, 0, 0), channels[0].position);
			Assert.Equal(new Vector3(1, 1, 5), channels[0].localScale);
			Assert.Equal(90, channels[0].eulerAngles.y, 2);
			Assert.Equal(new Vector3(6, 0, 2), channels[1].position);
			Assert.Equal(new Vector3(1, 1, 3), channels[1].localScale);
			Material material = line.GetComponent<LineRenderer>().material;
			Assert.Equal(Color.red, material.color);
			line.ChangeColor(Color.yellow);
			Assert.Equal(Color.yellow, material.color);
			// Drawn again: the object's one renderer shows the new line.
			line.DrawLineToGate(path[0], path[2], Color.green);
			Assert.Equal(Color.green, line.GetComponent<LineRenderer>().material.color);
		}

		[Fact]
		public void PulsesBetweenHalfAndFullGreenUntilAColourIsSet() {
			SwitchGateLine line = Line();
			line.DrawLineToGate(Vector3.zero, At(3, 3), Color.red);
			Material material = line.GetComponent<LineRenderer>().material;
			line.Pulse();
			List<float> greens = new List<float>();
			for (int frame = 0; frame < 150; frame++) {
				Engine.Step();
				greens.Add(material.color.g);
			}
			// Over 150 frames green swings between 0.5 and 1 while red holds at 0.5.
			Assert.Equal(0.5f, greens.Min(), 2);
			Assert.Equal(1f, greens.Max(), 2);
			Assert.Equal(0.5f, material.color.r);
			line.ChangeColor(Color.red);
			Engine.Step();
			Assert.Equal(Color.red, material.color);
		}
	}
}
