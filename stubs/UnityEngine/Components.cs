// A plain stand-in for the Unity engine: the built-in components, plain physics queries, time, input,
// scene loading and PlayerPrefs, as far as the game's scripts call them. No renderer, no sound output
// and no physics engine: written here from those calls; not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {

	public class Material {
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Color GetColor (string name) { return colors.TryGetValue(name, out Color c) ? c : Color.white; }
		public void SetColor (string name, Color value) { colors[name] = value; }
		public Vector2 GetTextureOffset (string name) { return offsets.TryGetValue(name, out Vector2 v) ? v : new Vector2(0, 0); }
		public void SetTextureOffset (string name, Vector2 value) { offsets[name] = value; }
		/// <summary>
		/// In this stub only _Color and _MainTex count as present, whatever the material; Unity
		/// answers from the material's shader.
		/// </summary>
		public bool HasProperty (string name) { return name == "_Color" || name == "_MainTex"; }

		internal Material Copy () {
			Material m = new Material();
			foreach (var c in colors) m.colors[c.Key] = c.Value;
			foreach (var o in offsets) m.offsets[o.Key] = o.Value;
			return m;
		}
	}

	public class Renderer : Behaviour {
		public Material material = new Material();
		internal override Component Clone () {
			Renderer r = (Renderer)base.Clone();
			r.material = material.Copy();
			return r;
		}
	}

	public class TextMesh : Component {
		public string text = "";
	}

	public class AudioSource : Behaviour {
		public bool isPlaying { get; private set; }
		/// <summary>
		/// Play only sets the flag, and only Stop clears it; in Unity isPlaying turns false by
		/// itself when a non-looping clip ends.
		/// </summary>
		public void Play () { isPlaying = true; }
		public void Stop () { isPlaying = false; }
	}

	public enum LightShadows { None, Hard, Soft }

	public class Light : Behaviour {
		public LightShadows shadows = LightShadows.Soft;
	}

	public class Camera : Behaviour {
		public float fieldOfView = 60;
		/// <summary>
		/// The pixel size is a fixed field here; Unity's pixelWidth and pixelHeight are read-only
		/// and follow the screen or render target.
		/// </summary>
		public int pixelWidth = 800;
		public int pixelHeight = 480;

		/// <summary>The enabled camera tagged MainCamera.</summary>
		public static Camera main {
			get { return Engine.objects.Where(g => g.tag == "MainCamera" && g.activeInHierarchy).Select(g => g.camera).FirstOrDefault(c => c && c.enabled); }
		}

		float Height (float fDistance) { return 2 * fDistance * (float)Math.Tan(fieldOfView * Math.PI / 360); }

		public Vector3 ViewportToWorldPoint (Vector3 v) {
			float h = Height(v.z);
			return transform.position + transform.rotation * new Vector3((v.x - 0.5f) * h * pixelWidth / pixelHeight, (v.y - 0.5f) * h, v.z);
		}
		public Vector3 ScreenToWorldPoint (Vector3 p) {
			return ViewportToWorldPoint(new Vector3(p.x / pixelWidth, p.y / pixelHeight, p.z));
		}
		public Vector3 WorldToViewportPoint (Vector3 p) {
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float h = Height(l.z);
			return new Vector3(l.x / (h * pixelWidth / pixelHeight) + 0.5f, l.y / h + 0.5f, l.z);
		}
		public Vector3 WorldToScreenPoint (Vector3 p) {
			Vector3 v = WorldToViewportPoint(p);
			return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
		}
		public Ray ScreenPointToRay (Vector3 p) {
			return new Ray(transform.position, ScreenToWorldPoint(new Vector3(p.x, p.y, 1)) - transform.position);
		}
	}

	public class Collider : Behaviour {
		public bool isTrigger;
		/// <summary>
		/// The base collider never hits, so a ray in this stub passes through every collider but
		/// boxes and spheres, while Unity also tests mesh, capsule and other colliders.
		/// </summary>
		internal virtual bool Hit (Ray ray, out float t) { t = 0; return false; }
		internal virtual Vector3 Min () { return transform.position; }
		internal virtual Vector3 Max () { return transform.position; }
	}

	public class BoxCollider : Collider {
		public Vector3 center;
		public Vector3 size = Vector3.one;

		/// <summary>Slab test in the box's own space; a ray that starts inside misses.</summary>
		internal override bool Hit (Ray ray, out float t) {
			Vector3 o = transform.InverseTransformPoint(ray.origin) - center;
			Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - center - o;
			float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, hs = { size.x / 2, size.y / 2, size.z / 2 };
			for (int i = 0; i < 3; i++) {
				if (ds[i] == 0) {
					if (Math.Abs(os[i]) > hs[i]) { t = 0; return false; }
					continue;
				}
				float t1 = (-hs[i] - os[i]) / ds[i], t2 = (hs[i] - os[i]) / ds[i];
				tMin = Math.Max(tMin, Math.Min(t1, t2));
				tMax = Math.Min(tMax, Math.Max(t1, t2));
			}
			t = tMin;
			return tMin <= tMax && tMin >= 0;
		}

		IEnumerable<Vector3> Corners () {
			for (int i = 0; i < 8; i++)
				yield return transform.TransformPoint(center + Vector3.Scale(size / 2, new Vector3((i & 1) * 2 - 1, (i & 2) - 1, (i & 4) / 2 - 1)));
		}
		internal override Vector3 Min () { var c = Corners().ToList(); return new Vector3(c.Min(v => v.x), c.Min(v => v.y), c.Min(v => v.z)); }
		internal override Vector3 Max () { var c = Corners().ToList(); return new Vector3(c.Max(v => v.x), c.Max(v => v.y), c.Max(v => v.z)); }
	}

	public class SphereCollider : Collider {
		public Vector3 center;
		public float radius = 0.5f;

		float WorldRadius () { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); }

		internal override bool Hit (Ray ray, out float t) {
			Vector3 oc = ray.origin - transform.TransformPoint(center);
			float r = WorldRadius(), b = Vector3.Dot(oc, ray.direction), c = Vector3.Dot(oc, oc) - r * r;
			t = -b - (float)Math.Sqrt(Math.Max(0, b * b - c));
			return c > 0 && b * b - c >= 0 && t >= 0;
		}
		internal override Vector3 Min () { return transform.TransformPoint(center) - Vector3.one * WorldRadius(); }
		internal override Vector3 Max () { return transform.TransformPoint(center) + Vector3.one * WorldRadius(); }
	}

	[Flags]
	public enum RigidbodyConstraints {
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
		FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
	}

	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	/// <summary>Mass 1, no gravity and no collision response: a non-kinematic body moves by its velocity.</summary>
	public class Rigidbody : Component {
		public Vector3 velocity;
		public bool isKinematic;
		public bool useGravity = true;
		public RigidbodyConstraints constraints;

		public void AddForce (Vector3 force, ForceMode mode) {
			if (isKinematic) return;
			bool bInstant = mode == ForceMode.Impulse || mode == ForceMode.VelocityChange;
			velocity += bInstant ? force : force * Time.deltaTime;
		}
	}

	/// <summary>While its object is active, a joint keeps a non-kinematic connected body at its own position.</summary>
	public class Joint : Component {
		public Rigidbody connectedBody;
	}
	public class FixedJoint : Joint { }
	public class SpringJoint : Joint { }

	public struct RaycastHit {
		public Vector3 point;
		public float distance;
		public Collider collider;
	}

	public static class Physics {
		public const int DefaultRaycastLayers = ~(1 << 2);

		public static bool Raycast (Ray ray, float maxDistance) { return Raycast(ray, out RaycastHit hit, maxDistance); }

		/// <summary>Against the enabled box and sphere colliders of active objects, triggers included;
		/// the nearest hit is returned, and a collider that holds the ray's start is skipped.</summary>
		public static bool Raycast (Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) {
			hitInfo = new RaycastHit { distance = Mathf.Infinity };
			foreach (Collider c in Engine.Colliders()) {
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Vector3 s = c.transform.lossyScale;
				if (s.x == 0 || s.y == 0 || s.z == 0) continue;
				if (c.Hit(ray, out float t) && t <= maxDistance && t < hitInfo.distance)
					hitInfo = new RaycastHit { point = ray.GetPoint(t), distance = t, collider = c };
			}
			return hitInfo.collider != null;
		}
	}

	public static class Time {
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
		public static float timeScale = 1;
	}

	public struct Touch {
		public Vector2 position;
	}

	public static class Input {
		public static int touchCount { get { return Engine.touches.Count; } }
		public static Touch GetTouch (int index) { return new Touch { position = Engine.touches[index] }; }
		public static Vector3 mousePosition { get { return Engine.mousePosition; } }
		/// <summary>
		/// Only button 0 is ever reported here; Unity also reports the right and middle mouse
		/// buttons.
		/// </summary>
		public static bool GetMouseButton (int button) { return button == 0 && Engine.bMouseHeld; }
		public static bool GetMouseButtonUp (int button) { return button == 0 && Engine.bMouseUp; }
	}

	public static class Application {
		public static int targetFrameRate;
		public static string loadedLevelName { get { return Engine.sScene; } }
		public static int loadedLevel { get { return Engine.sceneNames.IndexOf(Engine.sScene); } }
		/// <summary>The load happens at the end of the frame.</summary>
		public static void LoadLevel (string name) { Engine.sPendingLoad = name; }
		public static void LoadLevel (int index) { Engine.sPendingLoad = Engine.sceneNames[index]; }
		/// <summary>
		/// Only prints the URL to the console, where Unity hands it to the system to open.
		/// </summary>
		public static void OpenURL (string url) { Console.WriteLine("open URL: " + url); }
	}

	/// <summary>Kept in a plain file in the working directory, so progress lasts from one run to the next.</summary>
	public static class PlayerPrefs {
		const string sFile = "PlayerPrefs.txt";
		static Dictionary<string, int> prefs;

		internal static Dictionary<string, int> All {
			get {
				if (prefs == null) {
					prefs = new Dictionary<string, int>();
					if (File.Exists(sFile))
						foreach (string[] kv in File.ReadAllLines(sFile).Select(l => l.Split('=')).Where(kv => kv.Length == 2)) prefs[kv[0]] = int.Parse(kv[1]);
				}
				return prefs;
			}
		}

		public static int GetInt (string key) { return All.TryGetValue(key, out int v) ? v : 0; }
		/// <summary>
		/// Each SetInt and DeleteAll rewrites the file at once, while Unity writes PlayerPrefs to
		/// disk on PlayerPrefs.Save or when the application quits.
		/// </summary>
		public static void SetInt (string key, int value) { All[key] = value; Save(); }
		public static void DeleteAll () { All.Clear(); Save(); }
		static void Save () { File.WriteAllLines(sFile, prefs.Select(p => p.Key + "=" + p.Value)); }
	}
}
