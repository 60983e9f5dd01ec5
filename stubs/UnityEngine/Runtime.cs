// Stand-in for the Unity engine (not Unity's code): time, screen, input, the platform, saved
// settings, logging, raycasts and the immediate GUI, written from what the game's scripts call.
// The host (the example) sets time, screen, input and the platform through Host and these fields.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum KeyCode { Space, UpArrow, DownArrow, RightArrow, LeftArrow, JoystickButton0 }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }

	public static class Time
	{
		public static float deltaTime, time;
	}

	public static class Screen
	{
		public static int width = 480, height = 800;
	}

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>();
		internal static readonly Dictionary<int, Touch> fingers = new Dictionary<int, Touch>();
		internal static bool mouseDown;

		public static Vector3 mousePosition;
		public static Touch[] touches = new Touch[0];

		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }

		/// <summary>The arrow keys: -1, 0 or 1.</summary>
		public static float GetAxisRaw(string axisName)
		{
			if (axisName == "Horizontal")
				return (GetKey(KeyCode.RightArrow) ? 1 : 0) - (GetKey(KeyCode.LeftArrow) ? 1 : 0);
			return (GetKey(KeyCode.UpArrow) ? 1 : 0) - (GetKey(KeyCode.DownArrow) ? 1 : 0);
		}

		/// <summary>Presses, clicks and touch phases last one frame; a touch still down is
		/// stationary until it moves.</summary>
		internal static void EndFrame()
		{
			pressed.Clear();
			mouseDown = false;
			foreach (Touch t in fingers.Values.ToArray()) {
				Touch next = t;
				next.phase = TouchPhase.Stationary;
				if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) fingers.Remove(t.fingerId);
				else fingers[t.fingerId] = next;
			}
		}
	}

	public static class Application
	{
		/// <summary>Desktop unless the host says otherwise.</summary>
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void LoadLevel(string name) { Host.pendingLevel = name; }

		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
	}

	/// <summary>Kept in a small file beside the program, so that a setting outlives a run.</summary>
	public static class PlayerPrefs
	{
		static readonly string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
		static Dictionary<string, int> values;

		static Dictionary<string, int> Values
		{
			get
			{
				if (values == null)
					values = File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new Dictionary<string, int>();
				return values;
			}
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static int GetInt(string key) { int v; Values.TryGetValue(key, out v); return v; }

		public static void SetInt(string key, int value)
		{
			Values[key] = value;
			File.WriteAllLines(file, values.Select(p => p.Key + "=" + p.Value));
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public static class Physics
	{
		/// <summary>Hits the boxes of active objects on the layers of the mask.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask)
		{
			foreach (GameObject g in Host.objects) {
				BoxCollider box = g.GetComponent<BoxCollider>();
				if (box == null || (layerMask & 1 << g.layer) == 0 || !g.activeInHierarchy) continue;
				float near = 0, far = distance;
				Vector3 c = g.transform.position;
				float[] o = { origin.x - c.x, origin.y - c.y, origin.z - c.z }, d = { direction.x, direction.y, direction.z }, half = { box.size.x / 2, box.size.y / 2, box.size.z / 2 };
				for (int i = 0; i < 3 && near <= far; i++) {
					if (d[i] == 0) {
						if (Math.Abs(o[i]) > half[i]) far = -1;
						continue;
					}
					float t1 = (-half[i] - o[i]) / d[i], t2 = (half[i] - o[i]) / d[i];
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
				}
				if (near <= far) return true;
			}
			return false;
		}
	}

	/// <summary>The renderer is a stand-in: nothing is drawn.</summary>
	public static class Graphics
	{
		public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer) { }
	}

	public class RectOffset
	{
		public int right;
	}

	public class GUIStyleState
	{
		public Color textColor;
	}

	public class GUIStyle
	{
		public int fontSize;
		public GUIStyleState normal = new GUIStyleState();
		public RectOffset padding = new RectOffset();
	}

	/// <summary>No pixels are drawn; each box of the frame is kept in Host.drawn.</summary>
	public static class GUI
	{
		public static Color color = Color.white;
		public static int depth;

		public static void Box(Rect position, string text, GUIStyle style)
		{
			if (color.a > 0) Host.drawn.Add(new Host.Box { rect = position, text = text, style = style, color = color });
		}

		public static void BeginGroup(Rect position) { }
		public static void EndGroup() { }
	}
}
