// Stand-in for the engine: the object model (objects, game objects, components, transforms).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		static int lastID = 0;
		readonly int instanceID = ++lastID;
		string objectName = "";
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public int GetInstanceID() {
			return instanceID;
		}

		// A destroyed object compares equal to null, as in the engine.
		public static bool operator ==(Object a, Object b) {
			bool aNull = a is null || a.destroyed;
			bool bNull = b is null || b.destroyed;
			if (aNull || bNull) {
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) {
			return !(a == b);
		}

		public static implicit operator bool(Object o) {
			return o != null;
		}

		public override bool Equals(object other) {
			return other is Object o ? this == o : other == null && destroyed;
		}

		public override int GetHashCode() {
			return instanceID;
		}

		public override string ToString() {
			return name + " (" + GetType().FullName + ")";
		}

		public static Object Instantiate(Object original) {
			return Copy(original, null, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			return Copy(original, position, rotation);
		}

		public static void Destroy(Object obj) {
			Engine.destroyQueue.Add(obj);
		}

		public static void DestroyImmediate(Object obj) {
			Engine.DestroyNow(obj);
		}

		public static T[] FindObjectsOfType<T>() where T : Object {
			return Engine.Active<T>();
		}

		//-------------------------------------------------
		// Instantiate: copies the hierarchy, then each component field by field; references
		// into the copied hierarchy point at the copies.
		static Object Copy(Object original, Vector3? position, Quaternion rotation) {
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
			GameObject root = CopyTree(source, null, copies);
			root.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in copies) {
				if (pair.Key is Component && !(pair.Key is Transform)) {
					CopyFields(pair.Key, pair.Value, copies);
				}
			}
			if (position.HasValue) {
				root.transform.position = position.Value;
				root.transform.rotation = rotation;
			}
			foreach (MonoBehaviour behaviour in copies.Values.OfType<MonoBehaviour>()) {
				Engine.Awake(behaviour);
			}
			return copies[original];
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> copies) {
			GameObject copy = new GameObject(source.name);
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.SetActive(source.activeSelf);
			if (source.transform is RectTransform rect) {
				copy.AddComponent<RectTransform>().sizeDelta = rect.sizeDelta;
			}
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			copy.transform.parentTransform = parent;
			parent?.children.Add(copy.transform);
			copies[source] = copy;
			copies[source.transform] = copy.transform;
			foreach (Component component in source.components.Where(c => !(c is Transform))) {
				Component twin = (Component)Activator.CreateInstance(component.GetType());
				copy.Attach(twin);
				copies[component] = twin;
			}
			foreach (Transform child in source.transform.children) {
				CopyTree(child.gameObject, copy.transform, copies);
			}
			return copy;
		}

		static void CopyFields(Object source, Object copy, Dictionary<Object, Object> copies) {
			for (Type type = source.GetType(); type != typeof(Component); type = type.BaseType) {
				if (type == typeof(MonoBehaviour)) {
					continue;
				}
				bool engineType = type.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (engineType || field.IsPublic) {
						field.SetValue(copy, CopyValue(field.GetValue(source), copies));
					}
				}
			}
		}

		static object CopyValue(object value, Dictionary<Object, Object> copies) {
			if (value is Object o) {
				return copies.TryGetValue(o, out Object copy) ? copy : o;
			}
			if (value is Array array) {
				Array result = (Array)array.Clone();
				for (int i = 0; i < array.Length; i++) {
					result.SetValue(CopyValue(array.GetValue(i), copies), i);
				}
				return result;
			}
			if (value is IList list && value.GetType().IsGenericType) {
				IList result = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) {
					result.Add(CopyValue(item, copies));
				}
				return result;
			}
			return value;
		}
	}

	//-------------------------------------------------
	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool isPrefab;

		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public bool activeSelf { get; private set; } = true;
		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }

		public GameObject() : this("New Game Object") {
		}

		public GameObject(string name, params Type[] components) {
			this.name = name;
			transform = new Transform();
			Attach(transform);
			Engine.objects.Add(this);
			foreach (Type type in components) {
				AddComponent(type);
			}
		}

		public bool activeInHierarchy {
			get {
				Transform parent = transform.parentTransform;
				return activeSelf && !destroyed && (parent is null ? !isPrefab : parent.gameObject.activeInHierarchy);
			}
		}

		public void SetActive(bool value) {
			activeSelf = value;
		}

		internal void Attach(Component component) {
			component.gameObject = this;
			components.Add(component);
		}

		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}

		Component AddComponent(Type type) {
			foreach (RequireComponent required in type.GetCustomAttributes<RequireComponent>(true)) {
				if (GetComponent(required.type) == null) {
					AddComponent(required.type);
				}
			}
			Component component = (Component)Activator.CreateInstance(type);
			if (component is RectTransform rect) {
				// A RectTransform takes the place of the plain Transform.
				rect.localPosition = transform.localPosition;
				rect.localRotation = transform.localRotation;
				rect.localScale = transform.localScale;
				rect.parentTransform = transform.parentTransform;
				rect.children.AddRange(transform.children);
				rect.children.ForEach(child => child.parentTransform = rect);
				if (rect.parentTransform is Transform parent) {
					parent.children[parent.children.IndexOf(transform)] = rect;
				}
				components[0] = rect;
				rect.gameObject = this;
				transform = rect;
				return rect;
			}
			if (type.Assembly != typeof(Object).Assembly) {
				Serialize(component);
			}
			Attach(component);
			return component;
		}

		// The serializer leaves no public array, list or string null.
		static void Serialize(Component component) {
			foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)) {
				Type type = field.FieldType;
				if (field.GetValue(component) != null) {
					continue;
				}
				if (type == typeof(string)) {
					field.SetValue(component, string.Empty);
				} else if (type.IsArray) {
					field.SetValue(component, Array.CreateInstance(type.GetElementType(), 0));
				} else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
					field.SetValue(component, Activator.CreateInstance(type));
				}
			}
		}

		internal Component GetComponent(Type type) {
			return components.FirstOrDefault(c => type.IsInstanceOfType(c));
		}

		public T GetComponent<T>() {
			return components.OfType<T>().FirstOrDefault();
		}

		public T[] GetComponents<T>() {
			return components.OfType<T>().ToArray();
		}

		public T GetComponentInChildren<T>() {
			return GetComponentsInChildren<T>().FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>() {
			return Tree().SelectMany(g => g.components.OfType<T>()).ToArray();
		}

		public T GetComponentInParent<T>() {
			for (Transform t = transform; t != null; t = t.parentTransform) {
				T found = t.gameObject.activeInHierarchy ? t.GetComponent<T>() : default(T);
				if (found != null) {
					return found;
				}
			}
			return default(T);
		}

		// Depth first through the active part of the hierarchy, this object first.
		IEnumerable<GameObject> Tree() {
			if (!activeInHierarchy) {
				yield break;
			}
			yield return this;
			foreach (Transform child in transform.children.ToArray()) {
				foreach (GameObject found in child.gameObject.Tree()) {
					yield return found;
				}
			}
		}

		public static GameObject Find(string name) {
			return Engine.Scene().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
		}

		public static GameObject FindGameObjectWithTag(string tag) {
			return Engine.Scene().FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
		}
	}

	//-------------------------------------------------
	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T>() {
			return gameObject.GetComponent<T>();
		}

		public T[] GetComponents<T>() {
			return gameObject.GetComponents<T>();
		}

		public T GetComponentInChildren<T>() {
			return gameObject.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>() {
			return gameObject.GetComponentsInChildren<T>();
		}

		public T GetComponentInParent<T>() {
			return gameObject.GetComponentInParent<T>();
		}
	}

	public class Behaviour : Component {
		bool isEnabled = true;

		public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
		public bool isActiveAndEnabled { get { return isEnabled && !destroyed && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken;
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine) {
			return Engine.StartCoroutine(this, routine);
		}
	}

	//-------------------------------------------------
	public class Transform : Component {
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

		public Transform parent {
			get {
				return parentTransform;
			}
			set {
				// The world position and rotation stay as they are.
				Vector3 worldPosition = position;
				Quaternion worldRotation = rotation;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
				position = worldPosition;
				rotation = worldRotation;
			}
		}

		public Vector3 position {
			get { return parentTransform is null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition; }
			set { localPosition = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position); }
		}

		public Quaternion rotation {
			get { return parentTransform is null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value.x, value.y, value.z); }
		}

		public Vector3 forward {
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}

		public Vector3 right {
			get { return rotation * Vector3.right; }
		}

		public Transform Find(string name) {
			return children.FirstOrDefault(child => child.name == name);
		}

		public Transform FindChild(string name) {
			return Find(name);
		}

		public void LookAt(Vector3 worldPosition) {
			rotation = Quaternion.LookRotation(worldPosition - position);
		}
	}

	public class RectTransform : Transform {
		public Vector2 sizeDelta { get; set; }
	}
}
