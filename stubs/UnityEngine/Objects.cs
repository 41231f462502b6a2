// Stand-in for Unity 4's object model (UnityEngine): Object with Unity's null semantics,
// GameObject, Component, Behaviour, MonoBehaviour, Transform, coroutines and script attributes.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Objects hand creation, cloning, destruction, activation and coroutines to the host's Engine,
	/// and keep only their flags, component lists and the transform hierarchy with its
	/// local-to-world maths.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

	public class Object
	{
		/// <summary>Set once Destroy has taken effect; a destroyed object compares equal to null.</summary>
		internal bool destroyed;
		string objectName;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = IsNull(a), bNull = IsNull(b);
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o == null ? IsNull(this) : ReferenceEquals(this, o); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static Object Instantiate(Object original) { return Engine.Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Clone(original, position, rotation); }

		public static void Destroy(Object obj) { Engine.QueueDestroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { Engine.QueueDestroy(obj, t); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component).gameObject;
			go.transform.root.gameObject.keepOnLoad = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		/// <summary>As in Unity the array's element type is the type asked for.</summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = Engine.FindActive(type);
			Array array = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++)
			{
				array.SetValue(found[i], i);
			}
			return (Object[])array;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly Transform transformComponent;
		internal readonly List<Component> components = new List<Component>();
		internal bool activeFlag = true;
		internal bool keepOnLoad;
		/// <summary>Prefab data loaded by Resources: not part of the scene.</summary>
		internal bool isAsset;
		internal string tagName = "Untagged";

		public int layer;

		public GameObject(string name)
		{
			this.name = name;
			isAsset = Engine.buildingAsset;
			transformComponent = new Transform();
			transformComponent.owner = this;
			components.Add(transformComponent);
			Engine.Register(this);
		}

		public Transform transform { get { return transformComponent; } }
		/// <summary>
		/// Any string is accepted as a tag and the tag cannot be read back, while Unity throws for
		/// a tag that is not defined in the project.
		/// </summary>
		public string tag { set { tagName = value; } }
		public bool CompareTag(string t) { return tagName == t; }

		public bool activeSelf { get { return activeFlag; } }
		public bool activeInHierarchy
		{
			get
			{
				Transform p = transformComponent.parent;
				return activeFlag && !isAsset && !destroyed && (p == null || p.gameObject.activeInHierarchy);
			}
		}
		public bool active { set { SetActive(value); } }

		public void SetActive(bool value)
		{
			if (activeFlag == value)
			{
				return;
			}
			activeFlag = value;
			Engine.ActivationChanged(this);
		}

		public void SetActiveRecursively(bool state)
		{
			SetFlagRecursively(this, state);
			Engine.ActivationChanged(this);
		}

		static void SetFlagRecursively(GameObject go, bool state)
		{
			go.activeFlag = state;
			foreach (Transform child in go.transformComponent.children.ToArray())
			{
				SetFlagRecursively(child.gameObject, state);
			}
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) { return Engine.AddComponent(this, type); }

		public T GetComponent<T>() where T : class { return GetComponent(typeof(T)) as T; }
		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c) && !c.destroyed)
				{
					return c;
				}
			}
			return null;
		}

		public T GetComponentInChildren<T>() where T : class { return GetComponentInChildren(typeof(T)) as T; }
		public Component GetComponentInChildren(Type type)
		{
			foreach (Component c in Engine.InChildren(this, type, false))
			{
				return c;
			}
			return null;
		}
		public T[] GetComponentsInChildren<T>() where T : class { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : class
		{
			List<T> list = new List<T>();
			foreach (Component c in Engine.InChildren(this, typeof(T), includeInactive))
			{
				list.Add(c as T);
			}
			return list.ToArray();
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		/// <summary>The first active object with this name.</summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.objects)
			{
				// The whole name is compared, so a name with slashes never matches, while Unity's
				// GameObject.Find treats slashes as a path through the hierarchy.
				if (go.name == name && go.activeInHierarchy)
				{
					return go;
				}
			}
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transformComponent; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }
		public bool CompareTag(string t) { return owner.CompareTag(t); }

		public T GetComponent<T>() where T : class { return owner.GetComponent<T>(); }
		public Component GetComponent(Type type) { return owner.GetComponent(type); }
		public T GetComponentInChildren<T>() where T : class { return owner.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() where T : class { return owner.GetComponentsInChildren<T>(); }

		public Renderer renderer { get { return owner.renderer; } }
		public Rigidbody rigidbody { get { return owner.rigidbody; } }
		public AudioSource audio { get { return owner.audio; } }
		public Animation animation { get { return owner.animation; } }
		public Collider collider { get { return owner.collider; } }
		public Light light { get { return owner.light; } }
	}

	public class Behaviour : Component
	{
		[SerializeField] internal bool enabledFlag = true;
		internal bool awoken, started, onEnableSent;

		public bool enabled
		{
			get { return enabledFlag; }
			set
			{
				if (enabledFlag == value)
				{
					return;
				}
				enabledFlag = value;
				Engine.EnabledChanged(this);
			}
		}

		internal bool IsActiveAndEnabled { get { return enabledFlag && !destroyed && owner.activeInHierarchy; } }

		/// <summary>Built-in behaviours react to OnEnable and to the frame here (scripts use messages).</summary>
		internal virtual void EngineEnable() { }
		internal virtual void EngineTick(float dt) { }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal float resumeTime;
		internal int lastStep;
		internal Coroutine waitingFor;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			stack.Push(routine);
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
		public void StopAllCoroutines() { Engine.StopCoroutines(this); }
		public void Invoke(string methodName, float time) { Engine.Invoke(this, methodName, time); }
		public static void print(object message) { Debug.Log(message); }
	}

	public enum Space { World, Self }

	public sealed class Transform : Component
	{
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		[SerializeField] Vector3 m_LocalPosition;
		[SerializeField] Quaternion m_LocalRotation = Quaternion.identity;
		[SerializeField] Vector3 m_LocalScale = Vector3.one;

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 worldPosition = position;
				Quaternion worldRotation = rotation;
				if (parentTransform != null)
				{
					parentTransform.children.Remove(this);
				}
				parentTransform = value;
				if (value != null)
				{
					value.children.Add(this);
				}
				// World position and rotation are kept but localScale is left as it was, so under
				// a scaled parent the world scale changes, while Unity also keeps the world scale.
				position = worldPosition;
				rotation = worldRotation;
			}
		}

		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }

		public Transform Find(string path)
		{
			Transform current = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in current.children)
				{
					if (child.name == part)
					{
						next = child;
						break;
					}
				}
				if (next == null)
				{
					return null;
				}
				current = next;
			}
			return current;
		}

		public Vector3 position
		{
			get { return parentTransform == null ? m_LocalPosition : parentTransform.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? m_LocalRotation : parentTransform.rotation * m_LocalRotation; }
			set { m_LocalRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 lossyScale
		{
			get { return parentTransform == null ? m_LocalScale : Vector3.Scale(parentTransform.lossyScale, m_LocalScale); }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { m_LocalRotation = Quaternion.Euler(value); } }

		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 inParent = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
			return parentTransform == null ? inParent : parentTransform.TransformPoint(inParent);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 inParent = parentTransform == null ? p : parentTransform.InverseTransformPoint(p);
			Vector3 local = Quaternion.Inverse(m_LocalRotation) * (inParent - m_LocalPosition);
			return new Vector3(local.x / m_LocalScale.x, local.y / m_LocalScale.y, local.z / m_LocalScale.z);
		}

		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

		public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
		public void Rotate(Vector3 axis, float angle, Space relativeTo)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			rotation = relativeTo == Space.Self ? rotation * q : q * rotation;
		}
		public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(xAngle, yAngle, zAngle);
			rotation = relativeTo == Space.Self ? rotation * q : q * rotation;
		}

		public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
		public void Translate(Vector3 translation, Space relativeTo)
		{
			position += relativeTo == Space.Self ? TransformDirection(translation) : translation;
		}

		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 direction = worldPosition - position;
			if (direction.sqrMagnitude > 1E-10f)
			{
				rotation = Quaternion.LookRotation(direction, worldUp);
			}
		}
	}
}
