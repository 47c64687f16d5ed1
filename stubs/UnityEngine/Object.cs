// Stand-in for the Unity engine (not the engine itself): objects, components and transforms,
// only the members that the game's code calls, doing plainly what the engine does with them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

	public class Object {
		public string name;

		//GameObjectを子と部品ごと複製する
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
			// Rotation is ignored and only GameObjects can be cloned here; Unity applies the
			// rotation and also accepts a component, cloning its GameObject.
			GameObject copy = ((GameObject)(Object)original).Copy();
			copy.name = original.name + "(Clone)";
			copy.transform.position = position;
			return (T)(Object)copy;
		}

		//部品を外す
		public static void Destroy(Object obj) {
			// Only components are accepted, and they are removed at once; Unity's Destroy also
			// takes GameObjects and waits until the end of the frame.
			Component component = (Component)obj;
			component.destroyed = true;
			component.gameObject.components.Remove(component);
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public bool activeSelf { get; private set; } = true;
		public Transform transform { get; private set; }
		internal List<Component> components = new List<Component>();

		//RectTransformを渡すとUIのオブジェクトになる
		public GameObject(string name, params Type[] types) {
			this.name = name;
			transform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
			Attach(transform);
			foreach (Type type in types.Where(t => t != typeof(RectTransform))) {
				Attach((Component)Activator.CreateInstance(type));
			}
			Engine.objects.Add(this);
		}

		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value) { activeSelf = value; }

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public T[] GetComponents<T>() => components.OfType<T>().ToArray();

		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

		public T AddComponent<T>() where T : Component, new() => (T)Attach(new T());

		//非公開のメソッドも名前で呼ぶ
		public void SendMessage(string method, object value = null) {
			foreach (Component component in components.ToArray()) {
				Engine.Call(component, method, value);
			}
		}

		Component Attach(Component component) {
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		internal GameObject Copy() {
			GameObject copy = (GameObject)MemberwiseClone();
			copy.components = components.Select(c => c.Copy(copy)).ToList();
			copy.transform = (Transform)copy.components[0];
			foreach (Transform child in transform.children) {
				child.gameObject.Copy().transform.SetParent(copy.transform, false);
			}
			Engine.objects.Add(copy);
			return copy;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		internal bool awoken, started, destroyed;

		public bool CompareTag(string value) => gameObject.tag == value;

		public T GetComponent<T>() => gameObject.GetComponent<T>();

		internal virtual Component Copy(GameObject owner) {
			Component copy = (Component)MemberwiseClone();
			copy.gameObject = owner;
			copy.awoken = copy.started = false;
			return copy;
		}
	}

	public class Behaviour : Component {
	}

	public class MonoBehaviour : Behaviour {
		//最初の一歩はここで進める
		public void StartCoroutine(IEnumerator routine) {
			if (routine.MoveNext()) {
				Engine.coroutines.Add((this, routine));
			}
		}
	}

	//位置は親からの相対で持つ（回転と拡大は位置に効かない）
	public class Transform : Component {
		public Vector3 localScale = Vector3.one;
		internal Vector3 local;
		public Transform parent { get; internal set; }
		internal List<Transform> children = new List<Transform>();

		public Vector3 position {
			get => parent == null ? local : parent.position + local;
			set => local = parent == null ? value : value - parent.position;
		}

		public void SetParent(Transform value, bool worldPositionStays) {
			Vector3 world = position;
			parent?.children.Remove(this);
			parent = value;
			// A null parent fails here, while Unity's SetParent(null) moves the object to the
			// root.
			value.children.Add(this);
			if (worldPositionStays) {
				position = world;
			}
		}

		public Transform GetChild(int index) => children[index];

		public int childCount => children.Count;

		internal override Component Copy(GameObject owner) {
			Transform copy = (Transform)base.Copy(owner);
			copy.parent = null;
			copy.children = new List<Transform>();
			return copy;
		}
	}

	public class RectTransform : Transform {
		public Vector2 sizeDelta;
	}
}
