// A plain stand-in for the Unity engine: the host's side, which Unity's API does not show. Scenes are
// registered by name in build order and built in code; a frame has a fixed length of 1/60 s and runs
// Start, FixedUpdate, the physics step (velocities, joints, trigger contacts), the mouse messages,
// Update, the coroutines and then destruction; the host sets the touches and the mouse.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public static class Engine {
		public const float fFrame = 1f / 60;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		internal static readonly List<string> sceneNames = new List<string>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
		static GameObject pressed;
		internal static string sScene, sPendingLoad;
		internal static bool bBuilding, bMouseHeld, bMouseDown, bMouseUp;
		internal static Vector3 mousePosition;

		/// <summary>The held touches, in screen pixels.</summary>
		public static readonly List<Vector2> touches = new List<Vector2>();

		public static IEnumerable<GameObject> Objects { get { return objects; } }
		public static IReadOnlyDictionary<string, int> Prefs { get { return PlayerPrefs.All; } }

		public static void AddScene (string sName, Action build) {
			sceneNames.Add(sName);
			scenes[sName] = build;
		}

		/// <summary>The old scene's objects go, the new one is built, and timeSinceLevelLoad restarts.</summary>
		public static void LoadScene (string sName) {
			foreach (GameObject g in objects) g.bDestroyed = true;
			objects.Clear();
			destroyQueue.Clear();
			contacts.Clear();
			touches.Clear();
			pressed = null;
			sPendingLoad = null;
			sScene = sName;
			Time.timeSinceLevelLoad = 0;
			Console.WriteLine("load scene " + sName);
			bBuilding = true;
			scenes[sName]();
			bBuilding = false;
			foreach (GameObject g in objects.Where(g => g.transform.parent == null).ToList()) Enable(g);
		}

		/// <summary>Takes an object out of the scene to serve as a prefab for Instantiate.</summary>
		public static GameObject Prefab (GameObject go) {
			foreach (GameObject g in Below(go)) {
				g.bInScene = false;
				objects.Remove(g);
			}
			return go;
		}

		public static void MouseDown (Vector3 screenPosition) {
			mousePosition = screenPosition;
			bMouseHeld = bMouseDown = true;
		}

		public static void MouseUp () {
			bMouseHeld = false;
			bMouseUp = true;
		}

		public static void Frame () {
			Time.deltaTime = fFrame * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.timeSinceLevelLoad += Time.deltaTime;
			foreach (MonoBehaviour mb in Scripts().Where(mb => !mb.bStarted)) {
				mb.bStarted = true;
				Send(mb, "Start");
			}
			if (Time.timeScale > 0) {
				foreach (MonoBehaviour mb in Scripts()) Send(mb, "FixedUpdate");
				PhysicsStep();
			}
			if (bMouseDown && Camera.main && Physics.Raycast(Camera.main.ScreenPointToRay(mousePosition), out RaycastHit hit)) {
				pressed = hit.collider.gameObject;
				SendAll(pressed, "OnMouseDown", null);
			}
			if (bMouseUp && pressed) SendAll(pressed, "OnMouseUp", null);
			foreach (MonoBehaviour mb in Scripts()) Send(mb, "Update");
			foreach (MonoBehaviour mb in Scripts(true))
				foreach (Coroutine co in mb.coroutines.ToList())
					if (Time.time >= co.fResumeAt) Step(mb, co);
			foreach (var d in destroyQueue.Where(d => d.Value <= Time.time).ToList()) {
				destroyQueue.Remove(d);
				DestroyNow(d.Key);
			}
			bMouseDown = bMouseUp = false;
			if (sPendingLoad != null) LoadScene(sPendingLoad);
		}

		static void PhysicsStep () {
			List<GameObject> live = objects.Where(g => g.activeInHierarchy).ToList();
			foreach (Rigidbody rb in live.SelectMany(g => g.components).OfType<Rigidbody>().Where(rb => !rb.isKinematic))
				rb.transform.position += rb.velocity * Time.deltaTime;
			foreach (Joint j in live.SelectMany(g => g.components).OfType<Joint>().ToList()) {
				Rigidbody body = j.connectedBody;
				if (body && !body.isKinematic) {
					body.transform.position = j.transform.position;
					body.velocity = Vector3.zero;
				}
			}
			// A trigger and another collider that begin to overlap, one of them with a Rigidbody.
			List<Collider> colliders = Colliders().ToList();
			Vector3[] min = colliders.Select(c => c.Min()).ToArray(), max = colliders.Select(c => c.Max()).ToArray();
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < colliders.Count; i++) {
				for (int k = i + 1; k < colliders.Count; k++) {
					Collider a = colliders[i], b = colliders[k];
					bool bOverlap = min[i].x <= max[k].x && min[k].x <= max[i].x && min[i].y <= max[k].y && min[k].y <= max[i].y && min[i].z <= max[k].z && min[k].z <= max[i].z;
					if (!(a.isTrigger || b.isTrigger) || !(a.rigidbody || b.rigidbody) || a.gameObject == b.gameObject || !bOverlap) continue;
					now.Add((a, b));
					if (contacts.Contains((a, b)) || contacts.Contains((b, a))) continue;
					SendAll(a.gameObject, "OnTriggerEnter", b);
					SendAll(b.gameObject, "OnTriggerEnter", a);
				}
			}
			contacts = now;
		}

		internal static IEnumerable<Collider> Colliders () {
			return objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Collider>().Where(c => c.enabled).ToList();
		}

		static List<MonoBehaviour> Scripts (bool bDisabledToo = false) {
			return objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>().Where(mb => bDisabledToo || mb.enabled).ToList();
		}

		internal static IEnumerable<GameObject> Below (GameObject go) {
			return new[] { go }.Concat(go.transform.children.ToList().SelectMany(c => Below(c.gameObject)));
		}

		/// <summary>OnEnable for the enabled scripts of the active objects from go down.</summary>
		internal static void Enable (GameObject go) {
			foreach (MonoBehaviour mb in Below(go).Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList())
				if (mb.enabled) Send(mb, "OnEnable");
		}

		static void SendAll (GameObject go, string sMessage, Collider other) {
			foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().Where(mb => mb.enabled).ToList()) Send(mb, sMessage, other);
		}

		internal static MethodInfo Method (Type type, string sName) {
			string sKey = type.FullName + "." + sName;
			if (!methods.TryGetValue(sKey, out MethodInfo m))
				methods[sKey] = m = type.GetMethod(sName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return m;
		}

		/// <summary>Calls a script's message, with the other collider where it takes one. A script's exception
		/// is printed and the frame goes on, as in Unity.</summary>
		internal static void Send (MonoBehaviour mb, string sMessage, Collider other = null) {
			MethodInfo m = Method(mb.GetType(), sMessage);
			if (m == null || mb.bDestroyed || !mb.gameObject.activeInHierarchy || (sMessage == "Update" && !mb.bStarted)) return;
			try {
				m.Invoke(mb, m.GetParameters().Length == 0 ? null : new object[] { other });
			} catch (TargetInvocationException e) {
				Console.Error.WriteLine(mb.GetType().Name + "." + sMessage + ": " + e.InnerException);
			}
		}

		/// <summary>Runs a coroutine up to its next yield; WaitForSeconds counts scaled time.</summary>
		internal static void Step (MonoBehaviour mb, Coroutine co) {
			if (!co.bStopped && !mb.bDestroyed && MoveNext(mb, co) && !co.bStopped && mb.gameObject.activeInHierarchy) {
				co.fResumeAt = Time.time + (co.routine.Current is WaitForSeconds w ? w.fSeconds : 0);
				if (!mb.coroutines.Contains(co)) mb.coroutines.Add(co);
			} else {
				mb.coroutines.Remove(co);
			}
		}

		static bool MoveNext (MonoBehaviour mb, Coroutine co) {
			try {
				return co.routine.MoveNext();
			} catch (Exception e) {
				Console.Error.WriteLine(mb.GetType().Name + "." + co.sName + ": " + e);
				return false;
			}
		}

		static void DestroyNow (Object obj) {
			if (obj is GameObject go) {
				foreach (GameObject g in Below(go).ToList()) {
					g.bDestroyed = true;
					foreach (Component c in g.components) c.bDestroyed = true;
					objects.Remove(g);
				}
				if (go.transform.parent) go.transform.parent.children.Remove(go.transform);
			} else if (obj is Component c) {
				c.bDestroyed = true;
				c.gameObject.components.Remove(c);
			}
		}
	}
}
