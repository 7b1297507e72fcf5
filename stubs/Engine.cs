// Stand-in for Unity's player loop: object registry, life cycle messages, frames, coroutines, Invoke, Instantiate, scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		internal class Invocation { public MonoBehaviour owner; public string method; public float due, rate; }

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
		internal static readonly List<Component> engineComponents = new List<Component>();
		static readonly Dictionary<Type, bool> engineTypes = new Dictionary<Type, bool>();
		static readonly Dictionary<Type, List<Component>> byType = new Dictionary<Type, List<Component>>();
		internal static readonly List<KeyValuePair<float, Object>> destroyQueue = new List<KeyValuePair<float, Object>>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly Dictionary<int, KeyValuePair<string, Action>> scenes = new Dictionary<int, KeyValuePair<string, Action>>();
		static readonly List<Component> deferred = new List<Component>();
		static int building;
		static int pendingScene = -1;
		static float fixedClock;

		public static int sceneIndex { get; private set; } = -1;
		public static string sceneName { get; private set; }
		public static IEnumerable<GameObject> allObjects { get { return objects.Where(g => !g.destroyed); } }

		public static void RegisterScene(int index, string name, Action build) { scenes[index] = new KeyValuePair<string, Action>(name, build); }
		internal static int SceneIndex(string name) { return scenes.First(s => s.Value.Key == name).Key; }
		internal static void RequestScene(int index) { pendingScene = index; }

		public static void Reset()
		{
			Unload();
			Time.timeScale = 1f;
			Time.time = 0f;
			sceneIndex = -1;
			pendingScene = -1;
		}

		static void Unload()
		{
			foreach (GameObject g in objects.ToArray())
				if (!g.destroyed && g.transform.parent == null) DestroyNow(g);
			destroyQueue.Clear();
			invokes.RemoveAll(i => i.owner.destroyed);
			coroutines.RemoveAll(c => c.owner.destroyed);
		}

		public static void LoadScene(int index)
		{
			Unload();
			pendingScene = -1;
			sceneIndex = index;
			sceneName = scenes[index].Key;
			// Each scene load reseeds Random with the scene index plus one, so the same scene
			// draws the same random numbers every time it loads; Unity does not reseed Random on a
			// scene load.
			Random.InitState(index + 1);
			building++;
			try { scenes[index].Value(); }
			finally { building--; }
			Component[] wake = deferred.ToArray();
			deferred.Clear();
			foreach (Component c in wake) if (!c.destroyed && c.gameObject.activeInHierarchy) Wake(c);
		}

		// ---- components and waking ----
		internal static Component AttachComponent(GameObject go, Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = go;
			if (c is Transform && go.transform == null) go.SetTransform((Transform)c);
			else go.components.Add(c);
			if (c is Behaviour) behaviours.Add((Behaviour)c);
			bool works;
			if (!engineTypes.TryGetValue(type, out works))
				engineTypes[type] = works = type.GetMethods(BindingFlags.Instance | BindingFlags.NonPublic).Any(m => m.Name.StartsWith("Engine") && m.DeclaringType != typeof(Component));
			if (works) engineComponents.Add(c);
			List<Component> same;
			if (!byType.TryGetValue(type, out same)) byType[type] = same = new List<Component>();
			same.Add(c);
			return c;
		}

		internal static void WakeAdded(Component c)
		{
			if (building > 0) { deferred.Add(c); return; }
			if (c.gameObject.activeInHierarchy) Wake(c);
		}

		static void Wake(Component c)
		{
			var b = c as Behaviour;
			if (b == null || b.destroyed) return;
			if (!b.awoken)
			{
				b.awoken = true;
				Call(b, "Awake");
			}
			if (b.enabled && !b.enabledCalled && b.gameObject.activeInHierarchy && !b.destroyed) Enable(b);
		}
		internal static void Enable(Behaviour b)
		{
			b.enabledCalled = true;
			Call(b, "OnEnable");
		}
		internal static void Disable(Behaviour b)
		{
			b.enabledCalled = false;
			Call(b, "OnDisable");
		}

		static IEnumerable<GameObject> Hierarchy(GameObject root)
		{
			yield return root;
			foreach (Transform t in root.transform.children.ToArray())
				foreach (GameObject g in Hierarchy(t.gameObject)) yield return g;
		}

		internal static void Activate(GameObject go)
		{
			if (building > 0)
			{
				foreach (GameObject g in Hierarchy(go).Where(g => g.activeInHierarchy))
					foreach (Component c in g.components) if (!deferred.Contains(c)) deferred.Add(c);
				return;
			}
			foreach (GameObject g in Hierarchy(go).ToArray())
				if (g.activeInHierarchy)
					foreach (Component c in g.components.ToArray()) Wake(c);
		}

		internal static void Deactivate(GameObject go)
		{
			foreach (GameObject g in Hierarchy(go).ToArray())
				foreach (Component c in g.components.ToArray())
				{
					var mb = c as MonoBehaviour;
					if (mb != null) { foreach (Coroutine co in mb.coroutines) co.done = true; mb.coroutines.Clear(); }
					var b = c as Behaviour;
					if (b != null && b.enabledCalled) Disable(b);
				}
		}

		internal static IEnumerable<Component> InChildren(GameObject go, Type type, bool includeInactive)
		{
			if (!includeInactive && !go.activeInHierarchy) yield break;
			foreach (Component c in go.components.ToArray())
				if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
			foreach (Transform t in go.transform.children.ToArray())
				foreach (Component c in InChildren(t.gameObject, type, includeInactive)) yield return c;
		}

		internal static IEnumerable<Object> FindAll(Type type, bool includeInactive)
		{
			if (typeof(Component).IsAssignableFrom(type) || type.IsInterface)
			{
				foreach (var pair in byType.ToArray())
					if (type.IsAssignableFrom(pair.Key))
						foreach (Component c in pair.Value.ToArray())
							if (!c.destroyed && (includeInactive || c.gameObject.activeInHierarchy)) yield return c;
				yield break;
			}
			foreach (GameObject g in objects.ToArray())
			{
				if (g.destroyed || (!includeInactive && !g.activeInHierarchy)) continue;
				if (type.IsInstanceOfType(g)) yield return g;
				foreach (Component c in g.components.ToArray())
					if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
			}
		}

		// ---- messages by reflection ----
		static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();
		internal static MethodInfo FindMethod(Type type, string name, int args)
		{
			var key = (type, name, args);
			MethodInfo m;
			if (methodCache.TryGetValue(key, out m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(mi => mi.Name == name && (args < 0 ? mi.GetParameters().Length <= 1 : mi.GetParameters().Length == args));
			methodCache[key] = m;
			return m;
		}

		internal static void Call(Component c, string name)
		{
			MethodInfo m = FindMethod(c.GetType(), name, 0);
			if (m == null) return;
			object r = Invoke(m, c, null);
			var routine = r as IEnumerator;
			if (routine != null && c is MonoBehaviour) ((MonoBehaviour)c).StartCoroutine(routine);
		}

		internal static void CallMessage(Component c, string name, object value)
		{
			MethodInfo m = FindMethod(c.GetType(), name, -1);
			if (m == null) return;
			object r = Invoke(m, c, m.GetParameters().Length == 1 ? new[] { value } : null);
			var routine = r as IEnumerator;
			if (routine != null && c is MonoBehaviour) ((MonoBehaviour)c).StartCoroutine(routine);
		}

		static object Invoke(MethodInfo m, object target, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		// ---- the frame ----
		public static void Step(float dt)
		{
			Input.NextFrame();
			Time.unscaledDeltaTime = dt;
			Time.deltaTime = dt * Time.timeScale;
			Time.time += Time.deltaTime;

			fixedClock += Time.deltaTime;
			float frameDelta = Time.deltaTime;
			// The fixed steps catch up on the whole accumulated time with no cap, however large dt
			// is; Unity caps a frame's time at Time.maximumDeltaTime, which bounds how many fixed
			// steps one frame can run.
			while (fixedClock >= Time.fixedDeltaTime && Time.timeScale > 0f)
			{
				fixedClock -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				ForEachBehaviour(0);
				foreach (Component c in LiveComponents()) c.EngineFixedStep();
			}
			Time.deltaTime = frameDelta;

			if (Input.GetMouseButtonDown(0)) Physics.MouseDown();
			foreach (Behaviour b in behaviours.ToArray())
			{
				var mb = b as MonoBehaviour;
				if (mb != null && !mb.started && Runs(mb)) { mb.started = true; Call(mb, "Start"); }
			}
			ForEachBehaviour(1);
			RunInvokes();
			RunCoroutines(false);
			foreach (Component c in LiveComponents()) c.EngineUpdate();
			ForEachBehaviour(2);
			GUI.BeginFrame();
			ForEachBehaviour(3);
			RunCoroutines(true);

			foreach (var d in destroyQueue.ToArray())
				if (d.Key <= Time.time) { destroyQueue.Remove(d); DestroyNow(d.Value); }
			objects.RemoveAll(g => g.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
			engineComponents.RemoveAll(c => c.destroyed);
			foreach (List<Component> same in byType.Values) same.RemoveAll(c => c.destroyed);
			if (pendingScene >= 0) LoadScene(pendingScene);
		}

		static bool Runs(Behaviour b) { return !b.destroyed && b.enabled && b.awoken && b.gameObject.activeInHierarchy; }

		static IEnumerable<Component> LiveComponents()
		{
			foreach (Component c in engineComponents.ToArray())
				if (!c.destroyed && (!(c is Behaviour) || ((Behaviour)c).enabled) && c.gameObject.activeInHierarchy) yield return c;
		}

		// The per-frame messages, bound once per behaviour as delegates.
		internal static readonly string[] frameMessages = { "FixedUpdate", "Update", "LateUpdate", "OnGUI" };
		static readonly Action absent = () => { };
		static void ForEachBehaviour(int message)
		{
			foreach (Behaviour b in behaviours.ToArray())
			{
				var mb = b as MonoBehaviour;
				if (mb == null || !mb.started || !Runs(mb)) continue;
				if (mb.frameCalls == null) mb.frameCalls = new Action[frameMessages.Length];
				Action call = mb.frameCalls[message];
				if (call == null)
				{
					MethodInfo m = FindMethod(mb.GetType(), frameMessages[message], 0);
					mb.frameCalls[message] = call = m == null || m.ReturnType != typeof(void) ? absent : (Action)Delegate.CreateDelegate(typeof(Action), mb, m);
				}
				if (call == absent) continue;
				try { call(); }
				catch (Exception e) { Debug.LogException(e); }
			}
		}

		static void RunInvokes()
		{
			if (Time.timeScale == 0f) return;
			foreach (Invocation i in invokes.ToArray())
			{
				if (i.due > Time.time || !invokes.Contains(i)) continue;
				if (i.owner.destroyed) { invokes.Remove(i); continue; }
				if (i.rate > 0f) i.due += i.rate; else invokes.Remove(i);
				Call(i.owner, i.method);
			}
		}

		static void RunCoroutines(bool endOfFrameOnly)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done || co.owner.destroyed) { coroutines.Remove(co); continue; }
				if (co.waitEndOfFrame != endOfFrameOnly) continue;
				if (co.waitFor != null && !co.waitFor.done) continue;
				// While timeScale is 0 this stub resumes no coroutine at all, not even one that
				// yielded null or a WaitForEndOfFrame; in Unity only waits on scaled time such as
				// WaitForSeconds stall at timeScale 0, and other coroutines keep resuming every
				// frame.
				if (co.resumeAt > Time.time || Time.timeScale == 0f) continue;
				Resume(co);
			}
		}

		internal static void Resume(Coroutine co)
		{
			co.waitEndOfFrame = false; co.waitFor = null; co.resumeAt = 0f;
			while (!co.done && co.stack.Count > 0)
			{
				IEnumerator top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); co.done = true; break; }
				if (!more) { co.stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
				if (y is WaitForSeconds) co.resumeAt = Time.time + ((WaitForSeconds)y).seconds;
				else if (y is WaitForEndOfFrame) co.waitEndOfFrame = true;
				else if (y is Coroutine) co.waitFor = (Coroutine)y;
				return;
			}
			co.done = true;
			co.owner.coroutines.Remove(co);
		}

		// ---- destroy ----
		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			var go = obj as GameObject;
			if (go != null)
			{
				if (go.activeInHierarchy) Deactivate(go);
				foreach (GameObject g in Hierarchy(go).Reverse().ToArray())
				{
					foreach (Component c in g.components.ToArray()) RemoveComponent(c);
					g.destroyed = true;
				}
				if (go.transform.m_Parent != null) go.transform.m_Parent.children.Remove(go.transform);
				return;
			}
			var comp = obj as Component;
			if (comp != null)
			{
				var b = comp as Behaviour;
				if (b != null && b.enabledCalled) Disable(b);
				var mb = comp as MonoBehaviour;
				if (mb != null) mb.StopAllCoroutines();
				RemoveComponent(comp);
				comp.gameObject.components.Remove(comp);
				return;
			}
			obj.destroyed = true;
		}

		static void RemoveComponent(Component c)
		{
			if (c.destroyed) return;
			var b = c as Behaviour;
			if (b != null && b.awoken) Call(b, "OnDestroy");
			c.EngineRemoved();
			c.destroyed = true;
		}

		// ---- Instantiate: a copy made the way Unity's serialization copies ----
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<object, object>();
			building++;
			GameObject copy;
			try
			{
				copy = CloneObject(source, map);
				copy.name = source.name + "(Clone)";
				foreach (var pair in map.ToArray())
					if (pair.Key is Component) CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
				if (parent != null) copy.transform.SetParent(parent, false);
				if (position.HasValue) copy.transform.position = position.Value;
				if (rotation.HasValue) copy.transform.rotation = rotation.Value;
			}
			finally { building--; }
			foreach (GameObject g in Hierarchy(copy).ToArray())
				if (g.activeInHierarchy)
					foreach (Component c in g.components.ToArray()) { deferred.Remove(c); Wake(c); }
			deferred.RemoveAll(c => map.ContainsValue(c));
			return original is GameObject ? (Object)copy : (Object)map[original];
		}

		static GameObject CloneObject(GameObject source, Dictionary<object, object> map)
		{
			var copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
			copy.tag = source.tag; copy.layer = source.layer; copy.active = source.active;
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.components)
				if (!(c is Transform) && !c.destroyed) map[c] = AttachComponent(copy, c.GetType());
			foreach (Transform child in source.transform.children)
			{
				GameObject cc = CloneObject(child.gameObject, map);
				cc.transform.m_Parent = copy.transform;
				copy.transform.children.Add(cc.transform);
			}
			return copy;
		}

		static void CopyFields(object from, object to, Type type, Dictionary<object, object> map)
		{
			for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!Serialized(f)) continue;
					object v = CloneValue(f.GetValue(from), map);
					if (v != Skip) f.SetValue(to, v);
				}
		}

		static bool Serialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsLiteral) return false;
			if (typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
		}

		static readonly object Skip = new object();
		static object CloneValue(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			Type t = v.GetType();
			if (v is Object)
			{
				object mapped;
				return map.TryGetValue(v, out mapped) ? mapped : v;
			}
			if (t.IsPrimitive || t.IsEnum || v is string || t.Namespace == "UnityEngine" && t.IsValueType) return v;
			if (v is Delegate) return Skip;
			if (t.IsArray)
			{
				var a = (Array)v;
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) { object e = CloneValue(a.GetValue(i), map); n.SetValue(e == Skip ? null : e, i); }
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) { object c = CloneValue(e, map); list.Add(c == Skip ? null : c); }
				return list;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) || t.IsValueType)
			{
				object n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
				if (!t.IsValueType && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
					n = Activator.CreateInstance(t, true);
				CopyFields(v, n, t, map);
				// Only OnAfterDeserialize is called, on the copy; the stub never calls
				// OnBeforeSerialize on the source, which Unity calls when it serializes the
				// original for Instantiate.
				if (n is ISerializationCallbackReceiver) ((ISerializationCallbackReceiver)n).OnAfterDeserialize();
				if (v is Events.UnityEventBase) ((Events.UnityEventBase)n).CopyListeners((Events.UnityEventBase)v, map);
				return n;
			}
			return Skip;
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
		public static void LogException(Exception e) { Console.Error.WriteLine("Exception: " + e); }
		/// <summary>
		/// Both draw calls do nothing in this stub, while Unity draws the line or ray in the Scene
		/// view, and in the Game view when gizmos are shown.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	public static class Application
	{
		public static int loadedLevel { get { return Engine.sceneIndex; } }
		public static void LoadLevel(int index) { Engine.RequestScene(index); }
	}

	public static class Resources
	{
		/// <summary>
		/// Only GameObjects and components found through the object registry are returned, so
		/// assets such as textures, materials or clips made outside it are never found, while
		/// Unity's FindObjectsOfTypeAll also returns loaded assets.
		/// </summary>
		public static T[] FindObjectsOfTypeAll<T>() where T : Object { return Engine.FindAll(typeof(T), true).Cast<T>().ToArray(); }
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	public interface ISerializationCallbackReceiver { void OnBeforeSerialize(); void OnAfterDeserialize(); }
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class TextAreaAttribute : Attribute { public TextAreaAttribute(int minLines, int maxLines) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Method)] public sealed class ImageEffectOpaque : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(int sceneBuildIndex) { Engine.RequestScene(sceneBuildIndex); }
		/// <summary>
		/// An unregistered name makes SceneIndex's First throw InvalidOperationException here;
		/// Unity logs an error for a scene not in the build settings and does not throw.
		/// </summary>
		public static void LoadScene(string sceneName) { Engine.RequestScene(Engine.SceneIndex(sceneName)); }
	}
}
