// Stand-in for the Unity 4 engine's player loop (UnityEngine): the scene's objects, script messages
// found by reflection, the frame (FixedUpdate, Update, coroutines, Invoke, LateUpdate, OnGUI),
// Instantiate, deferred Destroy and level loading; plus Time, Application and Debug.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
		internal static readonly List<Collider> colliders = new List<Collider>();
		internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();
		internal static bool buildingAsset;
		static int deferWake;
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Invocation> invocations = new List<Invocation>();
		static readonly Dictionary<string, MethodInfo> messageCache = new Dictionary<string, MethodInfo>();

		internal static readonly List<string> sceneNames = new List<string>();
		internal static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
		internal static string pendingLevel;
		internal static int frameCount;

		class Invocation
		{
			public MonoBehaviour target;
			public string method;
			public float time;
		}

		/// <summary>Leaves play mode: every object is destroyed, then the engine starts empty.</summary>
		internal static void Reset()
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (go.transform.parentTransform == null)
				{
					DestroyGameObject(go);
				}
			}
			objects.Clear();
			behaviours.Clear();
			colliders.Clear();
			bodies.Clear();
			destroyQueue.Clear();
			coroutines.Clear();
			invocations.Clear();
			pendingLevel = null;
			frameCount = 0;
			deferWake = 0;
			Time.Reset();
			Random.seed = 0;
			Application.loadedLevel = -1;
			Application.loadedLevelName = string.Empty;
			Resources.Clear();
		}

		internal static void Register(GameObject go)
		{
			if (!go.isAsset)
			{
				objects.Add(go);
			}
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type) || type == typeof(Transform))
			{
				throw new ArgumentException("Cannot add a component of type " + type.Name);
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			InitSerialized(c);
			c.owner = go;
			go.components.Add(c);
			if (!go.isAsset)
			{
				if (c is Behaviour b)
				{
					behaviours.Add(b);
				}
				if (c is Collider col)
				{
					colliders.Add(col);
				}
				if (c is Rigidbody body)
				{
					bodies.Add(body);
				}
			}
			if (deferWake == 0 && !go.isAsset && c is Behaviour behaviour && go.activeInHierarchy)
			{
				Wake(behaviour);
			}
			return c;
		}

		/// <summary>As Unity's serialiser does, arrays and lists start empty and strings "".</summary>
		static void InitSerialized(Component c)
		{
			for (Type t = c.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.GetValue(c) != null || (!(f.IsPublic && !f.IsNotSerialized) && !f.IsDefined(typeof(SerializeField), true)))
					{
						continue;
					}
					if (f.FieldType == typeof(string))
					{
						f.SetValue(c, string.Empty);
					}
					else if (f.FieldType.IsArray)
					{
						f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
					}
					else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
					{
						f.SetValue(c, Activator.CreateInstance(f.FieldType));
					}
				}
			}
		}

		// ---- messages ----

		static MethodInfo FindMessage(Type type, string name, int argCount)
		{
			string key = type.FullName + ":" + name + ":" + argCount;
			MethodInfo found;
			if (messageCache.TryGetValue(key, out found))
			{
				return found;
			}
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && (m.GetParameters().Length == argCount || (found == null && m.GetParameters().Length == 0)))
					{
						found = m;
						if (m.GetParameters().Length == argCount)
						{
							break;
						}
					}
				}
			}
			messageCache[key] = found;
			return found;
		}

		/// <summary>Calls the script's method of that name if it has one; an exception is logged, as
		/// Unity does, and the frame goes on.</summary>
		internal static void Send(Behaviour b, string name, params object[] args)
		{
			if (!(b is MonoBehaviour))
			{
				return;
			}
			MethodInfo m = FindMessage(b.GetType(), name, args.Length);
			if (m == null)
			{
				return;
			}
			try
			{
				m.Invoke(b, m.GetParameters().Length == 0 ? null : args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
		}

		internal static void Wake(Behaviour b)
		{
			if (b.awoken || b.destroyed)
			{
				return;
			}
			b.awoken = true;
			Send(b, "Awake");
			if (b.IsActiveAndEnabled && !b.onEnableSent)
			{
				Enable(b);
			}
		}

		static void Enable(Behaviour b)
		{
			b.onEnableSent = true;
			b.EngineEnable();
			Send(b, "OnEnable");
		}

		static void Disable(Behaviour b)
		{
			b.onEnableSent = false;
			Send(b, "OnDisable");
		}

		static List<Behaviour> Subtree(GameObject go)
		{
			List<Behaviour> list = new List<Behaviour>();
			foreach (Component c in InChildren(go, typeof(Behaviour), true))
			{
				list.Add((Behaviour)c);
			}
			return list;
		}

		internal static void ActivationChanged(GameObject go)
		{
			if (go.isAsset)
			{
				return;
			}
			foreach (Behaviour b in Subtree(go))
			{
				Refresh(b);
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!b.owner.isAsset)
			{
				Refresh(b);
			}
		}

		static void Refresh(Behaviour b)
		{
			if (b.destroyed || deferWake > 0)
			{
				return;
			}
			if (b.owner.activeInHierarchy && !b.awoken)
			{
				Wake(b);
			}
			else if (b.IsActiveAndEnabled && !b.onEnableSent && b.awoken)
			{
				Enable(b);
			}
			else if (!b.IsActiveAndEnabled && b.onEnableSent)
			{
				Disable(b);
			}
			if (!b.owner.activeInHierarchy)
			{
				StopCoroutines(b as MonoBehaviour);
			}
		}

		internal static IEnumerable<Component> InChildren(GameObject go, Type type, bool includeInactive)
		{
			if (!includeInactive && !go.activeInHierarchy && !go.isAsset)
			{
				yield break;
			}
			foreach (Component c in go.components.ToArray())
			{
				if (type.IsInstanceOfType(c) && !c.destroyed)
				{
					yield return c;
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
			{
				if (includeInactive || child.gameObject.activeSelf)
				{
					foreach (Component c in InChildren(child.gameObject, type, includeInactive))
					{
						yield return c;
					}
				}
			}
		}

		internal static List<Object> FindActive(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in objects)
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				if (type.IsInstanceOfType(go))
				{
					found.Add(go);
				}
				foreach (Component c in go.components)
				{
					if (type.IsInstanceOfType(c) && !c.destroyed)
					{
						found.Add(c);
					}
				}
			}
			return found;
		}

		// ---- coroutines and Invoke ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine(owner, routine);
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				co.done = true;
				return co;
			}
			Step(co);
			if (!co.done)
			{
				coroutines.Add(co);
			}
			return co;
		}

		static void Step(Coroutine co)
		{
			co.resumeTime = 0f;
			co.waitingFor = null;
			co.lastStep = frameCount;
			while (true)
			{
				IEnumerator top = co.stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					co.done = true;
					return;
				}
				if (!moved)
				{
					co.stack.Pop();
					if (co.stack.Count == 0)
					{
						co.done = true;
						return;
					}
					continue;
				}
				object yielded = top.Current;
				if (yielded is IEnumerator nested)
				{
					co.stack.Push(nested);
					continue;
				}
				if (yielded is WaitForSeconds wait)
				{
					co.resumeTime = Time.time + wait.seconds;
				}
				else if (yielded is Coroutine other)
				{
					co.waitingFor = other;
				}
				// Every other yielded value, null included, waits for the next frame's
				// RunCoroutines, whereas Unity resumes WaitForEndOfFrame later in the same frame
				// and WaitForFixedUpdate after the next physics step.
				return;
			}
		}

		static void RunCoroutines()
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done || co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
				{
					co.done = true;
					coroutines.Remove(co);
					continue;
				}
				if (co.lastStep == frameCount || Time.time < co.resumeTime || (co.waitingFor != null && !co.waitingFor.done))
				{
					continue;
				}
				Step(co);
				if (co.done)
				{
					coroutines.Remove(co);
				}
			}
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in coroutines)
			{
				if (co.owner == (object)owner)
				{
					co.done = true;
				}
			}
		}

		internal static void Invoke(MonoBehaviour target, string method, float delay)
		{
			invocations.Add(new Invocation { target = target, method = method, time = Time.time + delay });
		}

		internal static void CancelInvokes(MonoBehaviour target)
		{
			invocations.RemoveAll(i => i.target == (object)target);
		}

		static void RunInvokes()
		{
			foreach (Invocation i in invocations.ToArray())
			{
				if (i.target.destroyed)
				{
					invocations.Remove(i);
				}
				else if (Time.time >= i.time)
				{
					invocations.Remove(i);
					Send(i.target, i.method);
				}
			}
		}

		// ---- Instantiate ----

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null)
			{
				throw new ArgumentException("The thing you want to instantiate is null.");
			}
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<Component> sources = new List<Component>();
			bool wasBuilding = buildingAsset;
			buildingAsset = false;
			deferWake++;
			GameObject clone;
			try
			{
				clone = CloneTree(source, null, map, sources);
				foreach (Component c in sources)
				{
					CopyFields(c, (Component)map[c], map);
				}
				clone.name = source.name + "(Clone)";
				clone.transform.localPosition = position ?? source.transform.position;
				clone.transform.localRotation = rotation ?? source.transform.rotation;
			}
			finally
			{
				deferWake--;
				buildingAsset = wasBuilding;
			}
			if (deferWake == 0)
			{
				WakeTree(clone);
			}
			return original is GameObject ? clone : map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<Component> sources)
		{
			GameObject go = new GameObject(source.name);
			go.layer = source.layer;
			go.tagName = source.tagName;
			go.activeFlag = source.activeFlag;
			map[source] = go;
			if (parent != null)
			{
				go.transform.parentTransform = parent;
				parent.children.Add(go.transform);
			}
			foreach (Component c in source.components)
			{
				Component copy = c is Transform ? go.transform : AddComponent(go, c.GetType());
				map[c] = copy;
				sources.Add(c);
			}
			foreach (Transform child in source.transform.children)
			{
				CloneTree(child.gameObject, go.transform, map, sources);
			}
			return go;
		}

		/// <summary>Copies what Unity serialises: public and [SerializeField] fields, with references into
		/// the copied hierarchy pointed at the copy.</summary>
		static void CopyFields(Component source, Component target, Dictionary<Object, Object> map)
		{
			for (Type t = source.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || (!(f.IsPublic && !f.IsNotSerialized) && !f.IsDefined(typeof(SerializeField), true)))
					{
						continue;
					}
					f.SetValue(target, CloneValue(f.GetValue(source), map));
				}
			}
		}

		static object CloneValue(object value, Dictionary<Object, Object> map)
		{
			if (value is Object unityObject)
			{
				Object mapped;
				return map.TryGetValue(unityObject, out mapped) ? mapped : unityObject;
			}
			if (value is Array array)
			{
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					copy.SetValue(CloneValue(array.GetValue(i), map), i);
				}
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list)
				{
					copy.Add(CloneValue(item, map));
				}
				return copy;
			}
			return value;
		}

		internal static void WakeTree(GameObject root)
		{
			foreach (Behaviour b in Subtree(root))
			{
				if (b.owner.activeInHierarchy)
				{
					Wake(b);
				}
			}
		}

		// ---- Destroy ----

		internal static void QueueDestroy(Object obj, float delay)
		{
			if (obj == null)
			{
				return;
			}
			destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		internal static void DestroyNow(Object obj)
		{
			// A Transform matches neither destroying branch, so destroying one does nothing here,
			// whereas Unity refuses it and logs an error.
			if (obj is GameObject go)
			{
				DestroyGameObject(go);
			}
			else if (obj is Component c && !(c is Transform))
			{
				DestroyComponent(c);
			}
			else if (!(obj is Component))
			{
				obj.destroyed = true;
			}
		}

		static void DestroyGameObject(GameObject go)
		{
			if (go.destroyed)
			{
				return;
			}
			foreach (Component c in go.components.ToArray())
			{
				if (!(c is Transform))
				{
					DestroyComponent(c);
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
			{
				DestroyGameObject(child.gameObject);
			}
			if (go.transform.parentTransform != null)
			{
				go.transform.parentTransform.children.Remove(go.transform);
			}
			objects.Remove(go);
			go.destroyed = true;
			go.transform.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c.destroyed)
			{
				return;
			}
			if (c is Behaviour b)
			{
				if (b.onEnableSent)
				{
					Disable(b);
				}
				if (b.awoken)
				{
					Send(b, "OnDestroy");
				}
				behaviours.Remove(b);
				if (b is MonoBehaviour mb)
				{
					StopCoroutines(mb);
					CancelInvokes(mb);
				}
			}
			colliders.Remove(c as Collider);
			bodies.Remove(c as Rigidbody);
			c.owner.components.Remove(c);
			c.destroyed = true;
		}

		static void ProcessDestroys()
		{
			while (true)
			{
				int index = destroyQueue.FindIndex(p => p.Value <= Time.time);
				if (index < 0)
				{
					return;
				}
				Object obj = destroyQueue[index].Key;
				destroyQueue.RemoveAt(index);
				DestroyNow(obj);
			}
		}

		// ---- scenes ----

		internal static void LoadLevelNow(string name)
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (go.transform.parentTransform == null && !go.keepOnLoad)
				{
					DestroyGameObject(go);
				}
			}
			ProcessDestroys();
			Application.loadedLevel = sceneNames.IndexOf(name);
			Application.loadedLevelName = name;
			// The builder only adds objects, after the ones kept from the last scene.
			int firstNew = objects.Count;
			deferWake++;
			try
			{
				sceneBuilders[name]();
			}
			finally
			{
				deferWake--;
			}
			foreach (GameObject go in objects.GetRange(firstNew, objects.Count - firstNew))
			{
				if (go.transform.parentTransform == null)
				{
					WakeTree(go);
				}
			}
			foreach (Behaviour b in behaviours.ToArray())
			{
				if (b.awoken && b.owner.activeInHierarchy && !b.destroyed)
				{
					Send(b, "OnLevelWasLoaded", Application.loadedLevel);
				}
			}
		}

		// ---- the frame ----

		static void SendAll(string message)
		{
			foreach (Behaviour b in behaviours.ToArray())
			{
				if (b.started && b.IsActiveAndEnabled)
				{
					Send(b, message);
				}
			}
		}

		static void RunStarts()
		{
			bool any = true;
			while (any)
			{
				any = false;
				foreach (Behaviour b in behaviours.ToArray())
				{
					if (!b.started && b.awoken && b.IsActiveAndEnabled)
					{
						b.started = true;
						any = true;
						Send(b, "Start");
					}
				}
			}
		}

		/// <summary>One frame of 1/60 s of game time.</summary>
		internal static void Frame()
		{
			frameCount++;
			Time.BeginFrame();
			RunStarts();
			while (Time.NextFixedStep())
			{
				SendAll("FixedUpdate");
				foreach (Rigidbody body in bodies.ToArray())
				{
					body.Step(Time.fixedDeltaTime);
				}
			}
			Time.EndFixedSteps();
			SendAll("Update");
			foreach (Behaviour b in behaviours.ToArray())
			{
				if (b.IsActiveAndEnabled)
				{
					b.EngineTick(Time.deltaTime);
				}
			}
			RunCoroutines();
			RunInvokes();
			SendAll("LateUpdate");
			GUI.BeginPass();
			// OnGUI is sent once a frame here, whereas Unity sends it several times a frame, once
			// for each GUI event such as layout and repaint.
			SendAll("OnGUI");
			GUI.EndPass();
			EndOfFrame();
		}

		internal static void EndOfFrame()
		{
			ProcessDestroys();
			while (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				LoadLevelNow(level);
			}
		}

		internal static void Quit()
		{
			foreach (Behaviour b in behaviours.ToArray())
			{
				if (b.awoken && !b.destroyed)
				{
					Send(b, "OnApplicationQuit");
				}
			}
		}
	}

	public static class Time
	{
		internal const float FrameSeconds = 1f / 60f;
		static float frameTime, frameDelta, fixedTime;
		static bool inFixedStep;

		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static float time { get { return inFixedStep ? fixedTime : frameTime; } }
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDelta; } }

		internal static void Reset()
		{
			frameTime = frameDelta = fixedTime = 0f;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
			inFixedStep = false;
		}

		internal static void BeginFrame()
		{
			// Each frame advances by a fixed 1/60 s scaled by timeScale, whereas Unity measures
			// the real time that has passed since the last frame.
			frameDelta = FrameSeconds * timeScale;
			frameTime += frameDelta;
		}

		internal static bool NextFixedStep()
		{
			inFixedStep = false;
			if (fixedDeltaTime <= 0f || fixedTime + fixedDeltaTime > frameTime + 1E-06f)
			{
				return false;
			}
			fixedTime += fixedDeltaTime;
			inFixedStep = true;
			return true;
		}

		internal static void EndFixedSteps()
		{
			inFixedStep = false;
		}
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }

	public static class Application
	{
		/// <summary>
		/// These are fixed values here, whereas Unity reports whether it runs in the editor or a
		/// player, whether play mode is on, and the actual platform.
		/// </summary>
		public static bool isEditor { get { return true; } }
		public static bool isPlaying { get { return true; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.WindowsEditor; } }
		/// <summary>
		/// The system's temporary folder, whereas Unity gives a per-application folder that is kept
		/// between runs.
		/// </summary>
		public static string persistentDataPath { get { return System.IO.Path.GetTempPath(); } }
		public static int loadedLevel { get; internal set; } = -1;
		public static string loadedLevelName { get; internal set; } = string.Empty;

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void LoadLevel(string name)
		{
			if (!Engine.sceneBuilders.ContainsKey(name))
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			Engine.pendingLevel = name;
		}

		public static void LoadLevel(int index)
		{
			if (index < 0 || index >= Engine.sceneNames.Count)
			{
				Debug.LogError("Level '" + index + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			Engine.pendingLevel = Engine.sceneNames[index];
		}
	}

	public static class Debug
	{
		/// <summary>Every log line, also written to standard output.</summary>
		internal static readonly List<string> lines = new List<string>();

		static void Write(string line)
		{
			lines.Add(line);
			Console.WriteLine(line);
		}

		public static void Log(object message) { Write(message == null ? "Null" : message.ToString()); }
		public static void LogWarning(object message) { Write("Warning: " + message); }
		public static void LogError(object message) { Write("Error: " + message); }
		public static void LogException(Exception e)
		{
			string where = e.StackTrace == null ? string.Empty : e.StackTrace.Split('\n')[0].Trim();
			Write(e.GetType().Name + ": " + e.Message + " " + where);
		}
		/// <summary>
		/// Draws nothing here, whereas Unity draws the line in the Scene view.
		/// </summary>
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}
}
