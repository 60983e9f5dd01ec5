// Stand-in for the Unity engine (not Unity's code): the components that the game's scripts call.
// Nothing is drawn or heard: they keep the state that the scripts set and read.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Texture : Object { }

	public class Mesh : Object { }

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();

		public Vector2 mainTextureOffset
		{
			get { Vector2 o; offsets.TryGetValue("_MainTex", out o); return o; }
			set { offsets["_MainTex"] = value; }
		}

		public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
		public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material;
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	/// <summary>A box around the object's position, for Physics.Raycast.</summary>
	public class BoxCollider : Component
	{
		public Vector3 size = Vector3.one;
	}

	public class Light : Behaviour
	{
		public Color color = Color.white;
	}

	public class Camera : Behaviour
	{
		static Camera mainCamera;
		public float orthographicSize = 5;
		public Color backgroundColor;

		/// <summary>The camera of the active object tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				if (!mainCamera || !mainCamera.gameObject.activeInHierarchy)
					mainCamera = Host.objects.Where(g => g.CompareTag("MainCamera") && g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault();
				return mainCamera;
			}
		}

		/// <summary>Pixels from the bottom left, for an orthographic camera; z is the distance.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float aspect = Screen.width * 1f / Screen.height;
			return new Vector3((p.x / (orthographicSize * aspect) + 1) * 0.5f * Screen.width, (p.y / orthographicSize + 1) * 0.5f * Screen.height, p.z);
		}
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1;
		internal bool isPlaying;
		float startTime;

		/// <summary>Seconds since Play, while playing.</summary>
		public float time { get { return isPlaying ? Time.time - startTime : 0; } }

		public void Play() { isPlaying = true; startTime = Time.time; }
		public void Stop() { isPlaying = false; }
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1;
	}

	public class ParticleSystem : Component
	{
		public float emissionRate;
		internal bool isPlaying;

		public void Play() { isPlaying = true; }
	}

	public class AnimationClip : Object { }

	public class AnimationState
	{
		public float speed = 1;
	}

	/// <summary>Keeps which clip plays and each state's speed; clips loop, so one plays until
	/// another takes over.</summary>
	public class Animation : Behaviour
	{
		public AnimationClip clip;
		string playing;
		Dictionary<string, AnimationState> states;

		public AnimationState this[string name]
		{
			get
			{
				if (states == null) states = new Dictionary<string, AnimationState>();
				if (!states.ContainsKey(name)) states[name] = new AnimationState();
				return states[name];
			}
		}

		public void Play() { playing = clip.name; }
		public bool IsPlaying(string name) { return playing == name; }
		public void CrossFade(string name) { playing = name; }
		public void CrossFade(string name, float fadeLength) { playing = name; }
	}

	public struct AnimatorStateInfo
	{
		internal string name;

		public bool IsName(string name) { return this.name == name; }
	}

	/// <summary>Keeps the parameters it is given; with no state machine, no state is current.</summary>
	public class Animator : Behaviour
	{
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

		public void SetBool(string name, bool value) { bools[name] = value; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { name = "" }; }
	}

	public struct Keyframe
	{
		public float time, value;

		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	public class AnimationCurve
	{
		readonly Keyframe[] keys;

		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		/// <summary>Straight lines between the keys, flat past either end.</summary>
		public float Evaluate(float time)
		{
			if (keys.Length == 0) return 0;
			if (time <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
				if (time < keys[i].time)
					return Mathf.Lerp(keys[i - 1].value, keys[i].value, (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
			return keys[keys.Length - 1].value;
		}
	}

	public class GUITexture : Behaviour
	{
		public Color color = Color.white;
		public Rect pixelInset;

		/// <summary>The rect is the transform's position as a fraction of the screen, plus
		/// pixelInset.</summary>
		public bool HitTest(Vector3 screenPosition)
		{
			Vector3 p = transform.position;
			return new Rect(p.x * Screen.width + pixelInset.x, p.y * Screen.height + pixelInset.y, pixelInset.width, pixelInset.height).Contains(screenPosition);
		}
	}

	public class GUIText : Behaviour
	{
		public string text;
		public Vector2 pixelOffset;
		public int fontSize;
	}
}
