// A plain stand-in for the Unity engine: scene objects, components, transforms and coroutines, as far
// as the game's scripts call them. Written here from those calls; not Unity's code.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

	public class Object {
		public string name;
		internal bool bDestroyed;

		/// <summary>A destroyed object is false and equals null, as in Unity.</summary>
		public static implicit operator bool (Object o) { return !ReferenceEquals(o, null) && !o.bDestroyed; }
		public static bool operator == (Object a, Object b) {
			bool bA = a, bB = b;
			return bA && bB ? ReferenceEquals(a, b) : bA == bB;
		}
		public static bool operator != (Object a, Object b) { return !(a == b); }
		public override bool Equals (object o) { return o is Object other ? this == other : o == null && !this; }
		public override int GetHashCode () { return base.GetHashCode(); }

		/// <summary>Copies a GameObject with its components and children into the scene.</summary>
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			// Only a GameObject can be copied here, since the cast throws on anything else; Unity
			// also clones a component along with its object and returns the copy's matching
			// component.
			GameObject copy = ((GameObject)original).Clone(null);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			Engine.Enable(copy);
			return copy;
		}

		/// <summary>Takes effect at the end of the frame, or after t seconds of scaled time.</summary>
		public static void Destroy (Object obj) { Destroy(obj, 0); }
		public static void Destroy (Object obj, float t) {
			if (obj) Engine.destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public int layer;
		public readonly Transform transform;
		internal bool bActive = true;
		internal bool bInScene = true;
		internal readonly List<Component> components = new List<Component>();

		public GameObject (string name) {
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			Engine.objects.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return bActive; } }
		public bool activeInHierarchy { get { return bActive && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		/// <summary>Activating sends OnEnable; deactivating ends the coroutines below.</summary>
		public void SetActive (bool bValue) {
			bool bWas = activeInHierarchy;
			bActive = bValue;
			if (!bWas && activeInHierarchy) {
				Engine.Enable(this);
			} else if (bWas && !activeInHierarchy) {
				// No OnDisable is sent on deactivation here, while Unity sends it to each enabled
				// script below.
				foreach (MonoBehaviour mb in Engine.Below(this).SelectMany(g => g.components).OfType<MonoBehaviour>()) mb.StopAll();
			}
		}

		/// <summary>OnEnable comes at once (after scene building), Start before the next Update.</summary>
		public T AddComponent<T> () where T : Component, new() {
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour mb && bInScene && !Engine.bBuilding && activeInHierarchy) Engine.Send(mb, "OnEnable");
			return c;
		}

		public T GetComponent<T> () where T : Component { return components.OfType<T>().FirstOrDefault(); }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		/// <summary>Only active objects are found.</summary>
		public static GameObject Find (string name) { return Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy); }
		public static GameObject FindWithTag (string tag) { return Engine.objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy); }
		public static GameObject FindGameObjectWithTag (string tag) { return FindWithTag(tag); }

		internal GameObject Clone (Transform parent) {
			GameObject copy = new GameObject(parent ? name : name + "(Clone)") { tag = tag, layer = layer, bActive = bActive };
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localRotation = transform.localRotation;
			copy.transform.localScale = transform.localScale;
			if (parent) copy.transform.SetParent(parent, false);
			foreach (Component c in components.Where(c => !(c is Transform))) {
				Component cc = c.Clone();
				cc.gameObject = copy;
				copy.components.Add(cc);
			}
			foreach (Transform child in transform.children) child.gameObject.Clone(copy.transform);
			return copy;
		}
	}

	/// <summary>
	/// A component keeps its own name field, null unless set, whereas Unity's component name reads
	/// and writes its GameObject's name.
	/// </summary>
	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public Collider collider { get { return gameObject.collider; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public AudioSource audio { get { return gameObject.audio; } }
		public T GetComponent<T> () where T : Component { return gameObject.GetComponent<T>(); }
		internal virtual Component Clone () { return (Component)MemberwiseClone(); }
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool bStarted;
		internal List<Coroutine> coroutines = new List<Coroutine>();

		/// <summary>Runs the named IEnumerator method at once, up to its first yield.</summary>
		public void StartCoroutine (string methodName) {
			Engine.Step(this, new Coroutine { sName = methodName, routine = (IEnumerator)Engine.Method(GetType(), methodName).Invoke(this, null) });
		}

		public void StopCoroutine (string methodName) {
			foreach (Coroutine co in coroutines.Where(c => c.sName == methodName)) co.bStopped = true;
			coroutines.RemoveAll(c => c.sName == methodName);
		}

		internal void StopAll () {
			foreach (Coroutine co in coroutines) co.bStopped = true;
			coroutines.Clear();
		}

		internal override Component Clone () {
			MonoBehaviour mb = (MonoBehaviour)base.Clone();
			mb.bStarted = false;
			mb.coroutines = new List<Coroutine>();
			return mb;
		}
	}

	public class Coroutine {
		internal string sName;
		internal IEnumerator routine;
		internal float fResumeAt;
		internal bool bStopped;
	}

	public class WaitForSeconds {
		internal readonly float fSeconds;
		public WaitForSeconds (float seconds) { fSeconds = seconds; }
	}

	public enum Space { World, Self }

	public class Transform : Component {
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Transform parent { get { return parentTransform; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild (int index) { return children[index]; }

		public void SetParent (Transform newParent, bool worldPositionStays) {
			Vector3 p = position;
			Quaternion r = rotation;
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = newParent;
			if (newParent != null) newParent.children.Add(this);
			// Only position and rotation are restored; Unity's worldPositionStays also adjusts
			// localScale to keep the world scale.
			if (worldPositionStays) {
				position = p;
				rotation = r;
			}
		}

		public Vector3 position {
			get { return parent ? parent.TransformPoint(localPosition) : localPosition; }
			set { localPosition = parent ? parent.InverseTransformPoint(value) : value; }
		}
		public Quaternion rotation {
			get { return parent ? parent.rotation * localRotation : localRotation; }
			set { localRotation = parent ? Quaternion.Inverse(parent.rotation) * value : value; }
		}
		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}
		public Vector3 lossyScale { get { return parent ? Vector3.Scale(parent.lossyScale, localScale) : localScale; } }

		public Vector3 TransformPoint (Vector3 p) {
			Vector3 v = localPosition + localRotation * Vector3.Scale(localScale, p);
			return parent ? parent.TransformPoint(v) : v;
		}
		public Vector3 InverseTransformPoint (Vector3 p) {
			if (parent) p = parent.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(localRotation) * (p - localPosition);
			return new Vector3(v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
		}

		/// <summary>Moves in local space, like Unity's default.</summary>
		public void Translate (Vector3 translation) { position += rotation * translation; }
		public void Rotate (Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }
		public void Rotate (Vector3 eulers, Space relativeTo) {
			if (relativeTo == Space.World) rotation = Quaternion.Euler(eulers) * rotation;
			else Rotate(eulers);
		}
	}
}
