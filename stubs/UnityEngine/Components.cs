// Stand-in for Unity 4's built-in components and assets (UnityEngine): renderers and materials,
// textures, cameras with perspective and orthographic projection, lights, projectors, text meshes,
// audio, legacy Animation following game time, and legacy particle emitters. Nothing is drawn or
// heard: art is blank placeholders.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		public static Shader Find(string name) { return (Shader)Resources.Art(typeof(Shader), name); }
	}

	public class Texture : Object
	{
		[SerializeField] int m_Height = 256;
		public virtual int height { get { return m_Height; } set { m_Height = value; } }
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { this.height = height; }
	}

	public static class Graphics
	{
		/// <summary>There is no renderer: nothing is copied.</summary>
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		Texture texture;
		public Shader shader;

		internal Material() { }
		public Material(Shader shader) { this.shader = shader; name = shader == null ? "Material" : shader.name; }
		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			texture = source.texture;
			foreach (KeyValuePair<string, Color> pair in source.colors)
			{
				colors[pair.Key] = pair.Value;
			}
		}

		public Color color { get { return GetColor("_Color"); } }

		/// <summary>A blank placeholder texture of the material's name.</summary>
		public Texture mainTexture
		{
			get { return texture ?? (texture = (Texture)Resources.Art(typeof(Texture), name)); }
		}

		public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }
		public Color GetColor(string propertyName)
		{
			Color c;
			return colors.TryGetValue(propertyName, out c) ? c : Color.white;
		}
	}

	public class Renderer : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] Material m_SharedMaterial;
		Material instance;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		/// <summary>As in Unity, reading it gives this renderer its own copy of the shared material.</summary>
		public Material material
		{
			get
			{
				if (instance == null && m_SharedMaterial != null)
				{
					instance = new Material(m_SharedMaterial);
				}
				return instance;
			}
			set
			{
				m_SharedMaterial = value;
				instance = value;
			}
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f;

		public float aspect { get { return (float)Screen.width / Screen.height; } }
		/// <summary>
		/// Always the whole screen here, whereas Unity's pixelWidth and pixelHeight follow the
		/// camera's viewport rect.
		/// </summary>
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }

		/// <summary>The first enabled camera tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				foreach (Behaviour b in Engine.behaviours)
				{
					if (b is Camera c && c.IsActiveAndEnabled && c.CompareTag("MainCamera"))
					{
						return c;
					}
				}
				return null;
			}
		}

		float TanHalf { get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

		/// <summary>The view-space direction (z = 1) or offset (orthographic) through a screen point.</summary>
		Vector3 ViewOffset(Vector3 screen, float depth)
		{
			float nx = screen.x / pixelWidth * 2f - 1f, ny = screen.y / pixelHeight * 2f - 1f;
			return orthographic
				? new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, depth)
				: new Vector3(nx * TanHalf * aspect * depth, ny * TanHalf * depth, depth);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float nx, ny;
			if (orthographic)
			{
				nx = local.x / (orthographicSize * aspect);
				ny = local.y / orthographicSize;
			}
			else
			{
				nx = local.x / (local.z * TanHalf * aspect);
				ny = local.y / (local.z * TanHalf);
			}
			return new Vector3((nx + 1f) * 0.5f * pixelWidth, (ny + 1f) * 0.5f * pixelHeight, local.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return transform.position + transform.rotation * ViewOffset(position, position.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 near = ViewOffset(position, nearClipPlane);
			Vector3 direction = orthographic ? Vector3.forward : near;
			return new Ray(transform.position + transform.rotation * near, transform.rotation * direction);
		}
	}

	public class Light : Behaviour
	{
		public Color color = Color.white;
		public float intensity = 1f;
	}

	public class Projector : Behaviour
	{
		public float fieldOfView = 60f;
	}

	public class TextMesh : Component
	{
		public string text = string.Empty;
	}

	public class AudioClip : Object
	{
		/// <summary>Seconds; a placeholder clip lasts one second.</summary>
		public float length = 1f;
	}

	public class AudioListener : Behaviour
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool playOnAwake = true;
		bool playing;
		float time;

		public bool isPlaying { get { return playing; } }

		public void Play()
		{
			if (clip == null)
			{
				return;
			}
			playing = true;
			time = 0f;
		}

		public void Stop() { playing = false; }

		internal override void EngineEnable()
		{
			if (playOnAwake && !playing)
			{
				Play();
			}
		}

		internal override void EngineTick(float dt)
		{
			if (playing && (time += dt * pitch) >= clip.length && !loop)
			{
				playing = false;
			}
		}

		/// <summary>A short-lived source that plays the clip once there.</summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
			if (clip == null)
			{
				return;
			}
			GameObject go = new GameObject("One shot audio");
			go.transform.position = position;
			AudioSource source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.volume = volume;
			source.Play();
			Object.Destroy(go, clip.length);
		}
	}

	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public class AnimationClip : Object
	{
		public float length = 1f;
		public WrapMode wrapMode;
	}

	public class AnimationState
	{
		internal bool enabled;
		public string name;
		public AnimationClip clip;
		public float speed = 1f;
		public float time;
		public int layer;
		public WrapMode wrapMode;

		public float length { get { return clip.length; } }
		public float normalizedTime { get { return length > 0f ? time / length : 0f; } }
		public float normalizedSpeed { set { speed = value * length; } }

		/// <summary>
		/// Does nothing here, whereas in Unity it limits the state to the given transform and its
		/// children.
		/// </summary>
		public void AddMixingTransform(Transform mix) { }
	}

	/// <summary>Legacy animation: the states play in game time; Loop and PingPong keep playing, the
	/// other wrap modes stop at the end of the clip.</summary>
	public class Animation : Behaviour
	{
		[SerializeField] List<AnimationClip> m_Clips = new List<AnimationClip>();
		[SerializeField] List<string> m_ClipNames = new List<string>();
		List<AnimationState> states;
		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;

		List<AnimationState> States
		{
			get
			{
				if (states == null)
				{
					states = new List<AnimationState>();
					for (int i = 0; i < m_Clips.Count; i++)
					{
						states.Add(new AnimationState { name = m_ClipNames[i], clip = m_Clips[i] });
					}
				}
				return states;
			}
		}

		public void AddClip(AnimationClip newClip, string newName)
		{
			m_Clips.Add(newClip);
			m_ClipNames.Add(newName);
			if (states != null)
			{
				states.Add(new AnimationState { name = newName, clip = newClip });
			}
		}

		public AnimationState this[string name]
		{
			get { return States.Find(s => s.name == name); }
		}

		public bool isPlaying { get { return States.Exists(s => s.enabled); } }
		public bool IsPlaying(string name)
		{
			AnimationState state = this[name];
			return state != null && state.enabled;
		}

		public bool Play() { return Play(PlayMode.StopSameLayer); }
		public bool Play(PlayMode mode)
		{
			string name = clip != null ? m_ClipNames[m_Clips.IndexOf(clip)] : (m_ClipNames.Count > 0 ? m_ClipNames[0] : null);
			return name != null && Play(name, mode);
		}
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }

		/// <summary>Stops the others (of its layer or all); a clip already playing goes on without
		/// rewinding.</summary>
		public bool Play(string animation, PlayMode mode)
		{
			AnimationState state = this[animation];
			if (state == null)
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			foreach (AnimationState other in States)
			{
				if (other != state && (mode == PlayMode.StopAll || other.layer == state.layer))
				{
					other.enabled = false;
				}
			}
			if (!state.enabled)
			{
				state.time = state.speed < 0f ? state.length : 0f;
				state.enabled = true;
			}
			return true;
		}

		/// <summary>
		/// Switches at once with no fade, whereas Unity fades the other states of the layer out
		/// over fadeLength, 0.3 seconds when it is not given.
		/// </summary>
		public void CrossFade(string animation) { Play(animation); }
		public void CrossFade(string animation, float fadeLength) { Play(animation); }

		/// <summary>Plays the clip beside the others; weight 0 stops it. Weights are not mixed.</summary>
		public void Blend(string animation, float targetWeight) { Blend(animation, targetWeight, 0.3f); }
		public void Blend(string animation, float targetWeight, float fadeLength)
		{
			AnimationState state = this[animation];
			if (state == null)
			{
				return;
			}
			if (targetWeight > 0f && !state.enabled)
			{
				state.time = 0f;
			}
			state.enabled = targetWeight > 0f;
		}

		public void Stop()
		{
			foreach (AnimationState state in States)
			{
				state.enabled = false;
				state.time = 0f;
			}
		}

		internal override void EngineEnable()
		{
			if (playAutomatically)
			{
				Play();
			}
		}

		internal override void EngineTick(float dt)
		{
			foreach (AnimationState state in States)
			{
				if (!state.enabled)
				{
					continue;
				}
				state.time += dt * state.speed;
				WrapMode mode = state.wrapMode != WrapMode.Default ? state.wrapMode : (wrapMode != WrapMode.Default ? wrapMode : state.clip.wrapMode);
				if (mode == WrapMode.Loop || mode == WrapMode.PingPong)
				{
					continue;
				}
				bool ended = state.speed >= 0f ? state.time >= state.length : state.time <= 0f;
				if (ended && mode == WrapMode.ClampForever)
				{
					state.time = Mathf.Clamp(state.time, 0f, state.length);
				}
				else if (ended)
				{
					state.enabled = false;
					state.time = 0f;
				}
			}
		}
	}

	public struct Particle
	{
		public Vector3 position;
		public Vector3 velocity;
		public float energy;
	}

	/// <summary>Legacy particles: each lives for its energy in seconds, moving by its velocity; while
	/// emit is on, the emitter adds minEmission to maxEmission particles a second.</summary>
	public class ParticleEmitter : Behaviour
	{
		List<Particle> live = new List<Particle>();
		float emissionDebt;
		public bool emit = true;
		public float minSize = 0.1f, maxSize = 0.1f;
		public float minEnergy = 3f, maxEnergy = 3f;
		public float minEmission = 50f, maxEmission = 50f;

		public Particle[] particles { get { return live.ToArray(); } set { live = new List<Particle>(value); } }

		/// <summary>
		/// Size and color are dropped here, since this Particle keeps only position, velocity and
		/// energy, whereas Unity's legacy particles carry a size and a color too.
		/// </summary>
		public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color)
		{
			live.Add(new Particle { position = pos, velocity = velocity, energy = energy });
		}

		void Emit(int count)
		{
			for (int i = 0; i < count; i++)
			{
				Emit(transform.position, Vector3.zero, Random.Range(minSize, maxSize), Random.Range(minEnergy, maxEnergy), Color.white);
			}
		}

		internal override void EngineTick(float dt)
		{
			for (int i = live.Count - 1; i >= 0; i--)
			{
				Particle p = live[i];
				p.energy -= dt;
				p.position += p.velocity * dt;
				if (p.energy <= 0f)
				{
					live.RemoveAt(i);
				}
				else
				{
					live[i] = p;
				}
			}
			if (emit)
			{
				emissionDebt += Random.Range(minEmission, maxEmission) * dt;
				int count = (int)emissionDebt;
				emissionDebt -= count;
				Emit(count);
			}
		}
	}

	public class ParticleSystem : Component
	{
	}
}
