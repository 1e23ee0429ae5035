// Stand-in for the engine: the built-in components and assets that the scripts use, the UI
// types and the standard assets' Grayscale image effect.
using System;

namespace UnityEngine {
	public class Collider : Component {
		public bool isTrigger { get; set; }

		internal virtual float Radius { get { return 0.5f; } }
	}

	public class SphereCollider : Collider {
		public float radius { get; set; } = 0.5f;

		internal override float Radius { get { return radius; } }
	}

	public class Rigidbody : Component {
		public Vector3 velocity { get; set; }
		public Vector3 centerOfMass { get; set; }
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }

		// ForceMode.VelocityChange: the force is added to the velocity as it is.
		public void AddForce(Vector3 force, ForceMode mode) {
			velocity += force;
		}
	}

	public class Camera : Behaviour {
		public float orthographicSize { get; set; } = 5;
	}

	public class Animator : Behaviour {
	}

	public class AudioClip : Object {
		public float length { get; private set; }

		// Host side: a clip of the given name and length in seconds.
		public AudioClip(string name, float length) {
			this.name = name;
			this.length = length;
		}
	}

	public class AudioSource : Behaviour {
		float playStart;
		bool playing;

		public AudioClip clip { get; set; }

		// Playing until the clip's length of scaled time has passed.
		public bool isPlaying { get { return playing && clip != null && Time.time - playStart < clip.length; } }

		public void Play() {
			Debug.Log("AudioSource " + name + ": play " + (clip == null ? "nothing" : clip.name));
			playStart = Time.time;
			playing = true;
		}

		public void Stop() {
			playing = false;
		}
	}

	public class Shader : Object {
		public static Shader Find(string name) {
			return new Shader { name = name };
		}
	}

	public class Material : Object {
		public Color color { get; set; } = new Color(1, 1, 1);

		public Material(Shader shader) {
			name = shader == null ? string.Empty : shader.name;
		}
	}

	public class MeshRenderer : Component {
		public Material material { get; set; } = new Material(null);
	}

	public class LineRenderer : Component {
		Vector3[] positions = new Vector3[0];
		float startWidth;
		float endWidth;

		public Material material { get; set; }

		public void SetWidth(float start, float end) {
			startWidth = start;
			endWidth = end;
		}

		public void SetVertexCount(int count) {
			Array.Resize(ref positions, count);
		}

		public void SetPosition(int index, Vector3 position) {
			positions[index] = position;
		}
	}

	// Moves its transform straight at the destination each frame: no path finding.
	public class NavMeshAgent : Behaviour {
		Vector3 target;
		bool hasPath;

		public float speed { get; set; } = 3.5f;
		public Vector3 destination { get { return target; } }

		public bool SetDestination(Vector3 target) {
			this.target = target;
			hasPath = true;
			return true;
		}

		public void ResetPath() {
			hasPath = false;
		}

		internal void Move(float deltaTime) {
			if (hasPath) {
				transform.position = Vector3.MoveTowards(transform.position, target, speed * deltaTime);
			}
		}
	}
}

namespace UnityEngine.UI {
	public class Text : Behaviour {
		public string text { get; set; } = string.Empty;
	}

	public class Image : Behaviour {
		public Color color { get; set; } = new Color(1, 1, 1);
		public float fillAmount { get; set; } = 1;
	}

	public class InputField : Behaviour {
		public string text { get; set; } = string.Empty;
		public bool interactable { get; set; } = true;
	}
}

namespace UnityEngine.SceneManagement {
	// The scripts only import this namespace.
	public class SceneManager {
	}
}

namespace UnityStandardAssets.ImageEffects {
	// The alarm's image effect: the scripts only switch it on and off.
	public class Grayscale : UnityEngine.MonoBehaviour {
	}
}
