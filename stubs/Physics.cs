// Stand-in for Unity's input, cameras, physics (box colliders, rigidbodies, triggers) and navigation (NavMeshAgent walking on Ground colliders).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), wasHeld = new HashSet<KeyCode>(), frameHeld = new HashSet<KeyCode>();
		public static Vector3 mousePosition { get; private set; }

		public static void SetKey(KeyCode key, bool down) { if (down) held.Add(key); else held.Remove(key); }
		public static void SetMouseButton(int button, bool down) { SetKey(KeyCode.Mouse0 + button, down); }
		public static void SetMousePosition(Vector3 position) { mousePosition = position; }
		internal static void NextFrame()
		{
			wasHeld.Clear(); wasHeld.UnionWith(frameHeld);
			frameHeld.Clear(); frameHeld.UnionWith(held);
		}

		public static bool GetKey(KeyCode key) { return frameHeld.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return frameHeld.Contains(key) && !wasHeld.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !frameHeld.Contains(key) && wasHeld.Contains(key); }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
	}

	public static class Screen
	{
		/// <summary>
		/// The size is fixed at 1280 by 720 in this stub, unlike Unity, which reports the actual
		/// window or game view size.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	// A top-down orthographic camera: screen x/y map to world x/z around the camera's position.
	public sealed class Camera : Behaviour
	{
		public float orthographicSize = 20f;
		public bool orthographic = true;

		public static Camera main
		{
			get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); }
		}

		float UnitsPerPixel { get { return 2f * orthographicSize / Screen.height; } }

		/// <summary>
		/// Only a straight-down ray from above the camera is built here, so the camera's rotation
		/// and the orthographic and orthographicSize-free perspective case are ignored, unlike
		/// Unity, which projects through the camera's full view and projection.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 screen)
		{
			Vector3 p = transform.position;
			var origin = new Vector3(p.x + (screen.x - Screen.width / 2f) * UnitsPerPixel, p.y, p.z + (screen.y - Screen.height / 2f) * UnitsPerPixel);
			return new Ray(origin, Vector3.down);
		}
		public Vector3 WorldToScreenPoint(Vector3 world)
		{
			Vector3 p = transform.position;
			return new Vector3((world.x - p.x) / UnitsPerPixel + Screen.width / 2f, (world.z - p.z) / UnitsPerPixel + Screen.height / 2f, p.y - world.y);
		}
		public Vector3 WorldToViewportPoint(Vector3 world)
		{
			Vector3 s = WorldToScreenPoint(world);
			return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
		}
	}

	public struct RaycastHit
	{
		public Vector3 point { get; internal set; }
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public class Collider : Component
	{
		[SerializeField] bool m_Enabled = true;
		public bool isTrigger;
		[NonSerialized] internal readonly HashSet<Collider> touching = new HashSet<Collider>();
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }
		internal bool Live { get { return !destroyed && m_Enabled && gameObject.activeInHierarchy; } }

		/// <summary>
		/// In this stub only the trigger's own object gets OnTriggerEnter and OnTriggerExit, and no
		/// Rigidbody is needed. Unity needs a Rigidbody on one side and also sends the messages to
		/// the other collider's object.
		/// </summary>
		internal override void EngineFixedStep()
		{
			if (!isTrigger) return;
			Bounds b = bounds;
			var now = new HashSet<Collider>(Physics.Live().Where(c => c != this && c.gameObject != gameObject && b.Intersects(c.bounds)));
			foreach (Collider c in touching.ToArray())
				if (!now.Contains(c)) { touching.Remove(c); gameObject.SendMessage("OnTriggerExit", c); }
			foreach (Collider c in now)
				if (touching.Add(c)) gameObject.SendMessage("OnTriggerEnter", c);
		}
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		public override Bounds bounds
		{
			get
			{
				// The box's rotated half-axes, summed by absolute value, give the extents of its axis-aligned bounds.
				Vector3 h = Vector3.Scale(size * 0.5f, transform.lossyScale);
				Quaternion r = transform.rotation;
				Vector3 x = r * new Vector3(h.x, 0f, 0f), y = r * new Vector3(0f, h.y, 0f), z = r * new Vector3(0f, 0f, h.z);
				var extents = new Vector3(Mathf.Abs(x.x) + Mathf.Abs(y.x) + Mathf.Abs(z.x), Mathf.Abs(x.y) + Mathf.Abs(y.y) + Mathf.Abs(z.y), Mathf.Abs(x.z) + Mathf.Abs(y.z) + Mathf.Abs(z.z));
				return new Bounds(transform.TransformPoint(center), extents * 2f);
			}
		}
	}

	public sealed class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic;
		public bool useGravity = true;

		/// <summary>
		/// The only collision handled here is landing on the top face of a collider's bounds while
		/// falling, which zeroes the whole velocity. Sideways and upward motion pass through
		/// everything, unlike Unity's full collision response.
		/// </summary>
		internal override void EngineFixedStep()
		{
			if (isKinematic) return;
			float dt = Time.fixedDeltaTime;
			if (useGravity) velocity += Physics.gravity * dt;
			Vector3 from = transform.position;
			Vector3 to = from + velocity * dt;
			if (velocity.y < 0f)
			{
				Collider own = GetComponent<Collider>();
				float bottom = own != null ? from.y - own.bounds.min.y : 0f;
				foreach (Collider c in Physics.Live().Where(c => !c.isTrigger && !c.transform.IsChildOf(transform)))
				{
					Bounds b = c.bounds;
					float top = b.max.y;
					if (to.x < b.min.x || to.x > b.max.x || to.z < b.min.z || to.z > b.max.z) continue;
					if (from.y - bottom >= top - 0.001f && to.y - bottom < top)
					{
						to.y = top + bottom;
						velocity = Vector3.zero;
					}
				}
			}
			transform.position = to;
		}
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		public const int DefaultRaycastLayers = ~(1 << 2);
		public const int AllLayers = ~0;

		internal static IEnumerable<Collider> Live(int layerMask = AllLayers)
		{
			return Object.FindObjectsOfType<Collider>().Where(c => c.Live && (layerMask & (1 << c.gameObject.layer)) != 0);
		}

		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) { return Raycast(ray, out hit, maxDistance, DefaultRaycastLayers); }
		/// <summary>
		/// Hits are tested against each collider's axis-aligned bounds, not its real shape. A ray
		/// starting inside a box hits it at distance 0, whereas Unity's Raycast does not report
		/// colliders that contain the ray origin.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
		{
			hit = default(RaycastHit);
			float best = maxDistance;
			bool found = false;
			foreach (Collider c in Live(layerMask))
			{
				float d;
				if (Intersect(c.bounds, ray, out d) && d <= best)
				{
					best = d; found = true;
					hit = new RaycastHit { collider = c, point = ray.GetPoint(d) };
				}
			}
			return found;
		}

		// Slab test of a ray against an axis-aligned box; a ray starting inside hits at distance 0.
		static bool Intersect(Bounds b, Ray ray, out float distance)
		{
			float tMin = 0f, tMax = float.MaxValue;
			distance = 0f;
			for (int i = 0; i < 3; i++)
			{
				float o = ray.origin[i], d = ray.direction[i], min = b.min[i], max = b.max[i];
				if (Mathf.Abs(d) < 1e-8f) { if (o < min || o > max) return false; continue; }
				float t1 = (min - o) / d, t2 = (max - o) / d;
				if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
				tMin = Mathf.Max(tMin, t1); tMax = Mathf.Min(tMax, t2);
				if (tMin > tMax) return false;
			}
			distance = tMin;
			return true;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			return Live(layerMask).Where(c => (c.bounds.ClosestPoint(position) - position).sqrMagnitude <= radius * radius).ToArray();
		}
		public static bool CheckSphere(Vector3 position, float radius, int layerMask) { return OverlapSphere(position, radius, layerMask).Length > 0; }
		/// <summary>
		/// The rotated box is widened to its axis-aligned bounds before the test, so it can report
		/// overlaps that Unity's exact oriented test would not.
		/// </summary>
		public static bool CheckBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask)
		{
			var box = new Bounds(center, Vector3.zero);
			for (int i = 0; i < 8; i++)
				box.Encapsulate(center + orientation * new Vector3((i & 1) == 0 ? -halfExtents.x : halfExtents.x, (i & 2) == 0 ? -halfExtents.y : halfExtents.y, (i & 4) == 0 ? -halfExtents.z : halfExtents.z));
			return Live(layerMask).Any(c => c.bounds.Intersects(box));
		}

		// The host's left click: OnMouseDown goes to the object whose collider is under the mouse.
		internal static void MouseDown()
		{
			Camera cam = Camera.main;
			RaycastHit hit;
			if (cam != null && Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, DefaultRaycastLayers))
				hit.collider.gameObject.SendMessage("OnMouseDown");
		}

		// The top of the Ground collider under a point (or its highest below a height), as navigation keeps to it.
		internal static bool GroundBelow(Vector3 position, float above, out Vector3 point)
		{
			RaycastHit hit;
			point = position;
			if (!Raycast(new Ray(position + Vector3.up * above, Vector3.down), out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("Ground"))) return false;
			point = hit.point;
			return true;
		}
	}


	public sealed class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		public float stoppingDistance;
		public bool autoRepath = true;
		public bool updatePosition = true;
		[NonSerialized] Vector3? target;
		[NonSerialized] bool stopped;

		public AI.NavMeshPathStatus pathStatus { get { return target.HasValue ? AI.NavMeshPathStatus.PathComplete : AI.NavMeshPathStatus.PathInvalid; } }
		/// <summary>
		/// There is no pathfinding: the agent walks in a straight line toward the point,
		/// SetDestination always returns true, and pathStatus is PathComplete once any destination
		/// is set.
		/// </summary>
		public bool SetDestination(Vector3 position) { target = position; return true; }
		public void Stop() { stopped = true; }
		public void Resume() { stopped = false; }

		internal override void EngineUpdate()
		{
			if (!target.HasValue || stopped || !updatePosition) return;
			Vector3 pos = transform.position;
			Vector3 to = target.Value - pos;
			to.y = 0f;
			float left = to.magnitude - stoppingDistance;
			if (left <= 0f) return;
			Vector3 step = to.normalized * Mathf.Min(left, speed * Time.deltaTime);
			Vector3 next = pos + step, ground;
			if (Physics.GroundBelow(next, 2f, out ground)) next.y = ground.y;
			transform.position = next;
			if (step.sqrMagnitude > 0f) transform.rotation = Quaternion.LookRotation(step);
		}
	}

	public struct NavMeshHit
	{
		public Vector3 position;
	}

	public static class NavMesh
	{
		public const int AllAreas = -1;
		/// <summary>
		/// Only a vertical ray from maxDistance above the point onto the Ground layer is tried
		/// here, and areaMask is ignored, unlike Unity, which searches the baked NavMesh within a
		/// sphere around the point.
		/// </summary>
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			Vector3 ground;
			hit = new NavMeshHit();
			if (!Physics.GroundBelow(sourcePosition, maxDistance, out ground)) return false;
			float d = Vector3.Distance(sourcePosition, ground);
			if (d > maxDistance) return false;
			hit = new NavMeshHit { position = ground };
			return true;
		}
	}

	public sealed class NavMeshObstacle : Behaviour { }

	public sealed class OffMeshLink : Behaviour
	{
		public Transform startTransform;
		public Transform endTransform;
	}
}

namespace UnityEngine.AI
{
	public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }
}
