// Stand-in for the Unity engine (not Unity's code): the scene, the life of objects and the frame
// loop. The example host registers the scene builders and runs the frames through this class.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public static class Host
	{
		public struct Box
		{
			public Rect rect;
			public string text;
			public GUIStyle style;
			public Color color;
		}

		/// <summary>A builder for each scene name: it makes the scene's objects and sets their fields,
		/// as a saved scene would.</summary>
		public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		public static string loadedLevel;
		/// <summary>What the GUI drew this frame.</summary>
		public static readonly List<Box> drawn = new List<Box>();

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Tuple<GameObject, float>> timedDestroys = new List<Tuple<GameObject, float>>();
		internal static bool building;
		internal static string pendingLevel;
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		/// <summary>Takes a built object and all below it out of the scene, as a template for
		/// Instantiate: it gets no Awake, Start or Update.</summary>
		public static void MakePrefab(GameObject prefab)
		{
			foreach (GameObject g in prefab.Tree()) {
				g.prefab = true;
				objects.Remove(g);
				behaviours.RemoveAll(b => b.gameObject == g);
			}
		}

		public static void Key(KeyCode key, bool down)
		{
			if (!down) Input.held.Remove(key);
			else if (Input.held.Add(key)) Input.pressed.Add(key);
		}

		public static void Click(Vector2 position)
		{
			Input.mousePosition = position;
			Input.mouseDown = true;
		}

		public static void Touch(int fingerId, Vector2 position, TouchPhase phase)
		{
			Input.fingers[fingerId] = new Touch { fingerId = fingerId, position = position, phase = phase };
		}

		/// <summary>One frame: Start for new behaviours, Update, then OnGUI; at its end the due
		/// destroys and a requested scene load.</summary>
		public static void Frame(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Input.touches = Input.fingers.Values.ToArray();
			behaviours.RemoveAll(b => b.destroyed);
			MonoBehaviour[] list = behaviours.ToArray();
			foreach (MonoBehaviour b in list)
				if (Live(b)) StartOnce(b);
			foreach (MonoBehaviour b in list)
				if (Live(b)) {
					StartOnce(b);
					Call(b, "Update");
				}
			drawn.Clear();
			GUI.color = Color.white;
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (Live(b)) Call(b, "OnGUI");
			foreach (Tuple<GameObject, float> d in timedDestroys.ToArray())
				if (d.Item2 <= Time.time) {
					timedDestroys.Remove(d);
					DestroyNow(d.Item1);
				}
			Input.EndFrame();
			if (pendingLevel != null) {
				string level = pendingLevel;
				pendingLevel = null;
				Load(level);
			}
		}

		/// <summary>Every object but the DontDestroyOnLoad ones goes, then the named scene is built and
		/// its objects awakened, all fields set first.</summary>
		static void Load(string level)
		{
			foreach (GameObject g in objects.ToArray())
				if (g.transform.parent == null && !g.persistent) DestroyNow(g);
			int kept = objects.Count;
			loadedLevel = level;
			building = true;
			scenes[level]();
			building = false;
			foreach (GameObject g in objects.Skip(kept).ToArray())
				if (g.transform.parent == null) Activate(g);
		}

		static bool Live(MonoBehaviour b) { return !b.destroyed && b.enabled && b.awoken && b.gameObject.activeInHierarchy; }

		static void StartOnce(MonoBehaviour b)
		{
			if (b.started) return;
			b.started = true;
			Call(b, "Start");
		}

		/// <summary>Awake for behaviours that come into the scene, OnEnable for each enabled
		/// one.</summary>
		internal static void Activate(GameObject root)
		{
			foreach (GameObject g in root.Tree())
				foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToArray()) {
					if (b.destroyed || !g.activeInHierarchy) continue;
					if (!b.awoken) {
						b.awoken = true;
						Call(b, "Awake");
					}
					if (b.enabled && !b.destroyed) Call(b, "OnEnable");
				}
		}

		/// <summary>Copies the whole hierarchy: each component's fields, with references that point
		/// inside it pointing at the copies.</summary>
		internal static GameObject Instantiate(GameObject original, Vector3? position = null, Quaternion? rotation = null)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = Copy(original, null, map);
			foreach (Component c in map.Values.OfType<Component>())
				for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						object v = f.GetValue(c);
						Object o = v as Object;
						Object[] array = v as Object[];
						if (o != null && map.ContainsKey(o))
							f.SetValue(c, map[o]);
						else if (array != null) {
							array = (Object[])array.Clone();
							for (int i = 0; i < array.Length; i++)
								if (array[i] != null && map.ContainsKey(array[i])) array[i] = map[array[i]];
							f.SetValue(c, array);
						}
					}
			if (position.HasValue) copy.transform.position = position.Value;
			if (rotation.HasValue) copy.transform.rotation = rotation.Value;
			if (!building && copy.activeSelf) Activate(copy);
			return copy;
		}

		static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject g = new GameObject(original.name) { tag = original.tag, layer = original.layer, activeSelf = original.activeSelf };
			g.transform.CopyLocal(original.transform, parent);
			map[original] = g;
			map[original.transform] = g.transform;
			foreach (Component c in original.components.Skip(1)) {
				Component copy = c.Copy();
				copy.gameObject = g;
				g.components.Add(copy);
				map[c] = copy;
				MonoBehaviour b = copy as MonoBehaviour;
				if (b != null) {
					b.awoken = b.started = false;
					behaviours.Add(b);
				}
			}
			foreach (Transform child in original.transform.children)
				Copy(child.gameObject, g.transform, map);
			return g;
		}

		internal static void DestroyNow(GameObject root)
		{
			if (root.destroyed) return;
			if (root.transform.parent != null) root.transform.parent.children.Remove(root.transform);
			foreach (GameObject g in root.Tree()) {
				g.destroyed = true;
				g.components.ForEach(c => c.destroyed = true);
				objects.Remove(g);
			}
		}

		static void Call(MonoBehaviour b, string name)
		{
			string key = b.GetType().FullName + "." + name;
			MethodInfo m;
			if (!methods.TryGetValue(key, out m))
				methods[key] = m = b.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (m != null) Invoke(m, b, null);
		}

		/// <summary>A script's exception comes out as itself.</summary>
		internal static void Invoke(MethodInfo m, object target, object[] args)
		{
			try {
				m.Invoke(target, args);
			} catch (TargetInvocationException e) {
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}
	}
}
