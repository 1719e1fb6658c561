// Stand-in of the Unity engine's player loop, input, time and application services (no registry serves Unity).
// Host is the host side: the example player and the tests load scenes and drive frames through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<Object> toDestroy = new List<Object>();
		internal static bool loading;
		internal static int frame;
		internal static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();
		internal static readonly bool[] buttons = new bool[3], buttonsBefore = new bool[3];
		internal static float scroll;
		internal static Vector3 mousePosition;
		internal static readonly List<string> guiPresses = new List<string>();
		internal static readonly Dictionary<int, float> guiSliders = new Dictionary<int, float>();
		internal static int sliderCount;
		static GameObject mouseTarget;

		internal class Invocation { public MonoBehaviour owner; public string method; public float at, repeat; }

		/// <summary>Every line the scripts logged or printed, oldest first.</summary>
		public static readonly List<string> Logs = new List<string>();
		/// <summary>What IMGUI drew in the last OnGUI pass.</summary>
		public static readonly List<string> GuiDrawn = new List<string>();
		/// <summary>Set by Application.LoadLevel; the host loads that scene.</summary>
		public static int LevelRequested = -1;
		public static bool QuitRequested;

		/// <summary>Builds a scene with Awake held back, then wakes every active script in creation order.</summary>
		public static void Load(Action build)
		{
			foreach (var g in objects) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }
			objects.Clear(); coroutines.Clear(); invokes.Clear(); toDestroy.Clear();
			EventSystems.EventSystem.current = null;
			LevelRequested = -1; QuitRequested = false; mouseTarget = null;
			loading = true;
			try { build(); } finally { loading = false; }
			foreach (var g in objects.ToList())
				if (g.activeInHierarchy)
					foreach (var b in g.components.OfType<Behaviour>().ToList()) Wake(b);
		}

		/// <summary>A scene object by name, active or not and not about to be destroyed; "name#2" is the second of that name.</summary>
		public static GameObject Find(string name)
		{
			int n = 1, i = name.LastIndexOf('#');
			if (i > 0 && int.TryParse(name.Substring(i + 1), out n)) name = name.Substring(0, i); else n = 1;
			return objects.Where(g => g.name == name && !toDestroy.Contains(g) && !g.InPrefab).Skip(n - 1).FirstOrDefault();
		}

		/// <summary>A template object outside the scene, for Instantiate.</summary>
		public static GameObject Prefab(string name) { return new GameObject(name, true); }

		public static void SetMouse(Vector3 position, bool left, bool right = false)
		{
			mousePosition = position; buttons[0] = left; buttons[1] = right;
		}
		/// <summary>The object under the mouse: it gets OnMouseEnter/Exit, and OnMouseDown, Drag and Up with the left button.</summary>
		public static void SetMouseTarget(GameObject target)
		{
			if (mouseTarget != null) mouseTarget.SendMessage("OnMouseExit", null, SendMessageOptions.DontRequireReceiver);
			mouseTarget = target;
			if (target != null) target.SendMessage("OnMouseEnter", null, SendMessageOptions.DontRequireReceiver);
		}
		public static void PressKey(KeyCode key, KeyCode? held = null)
		{
			keysDown.Add(key); keysHeld.Add(key);
			if (held != null) keysHeld.Add(held.Value);
		}
		public static void Scroll(float value) { scroll = value; }
		public static void PressGuiButton(string label) { guiPresses.Add(label); }
		public static void SetGuiSlider(int index, float value) { guiSliders[index] = value; }

		public static void Step(float dt)
		{
			frame++;
			Time.deltaTime = dt;
			Time.time += dt;
			foreach (var b in Live().Where(b => b.enabled && !b.started).ToList())
			{
				if (!b.gameObject.activeInHierarchy || !b.enabled || b.destroyed) continue;
				b.started = true;
				CallMessage(b, "Start");
			}
			if (mouseTarget != null)
			{
				string msg = buttons[0] && !buttonsBefore[0] ? "OnMouseDown" : buttons[0] ? "OnMouseDrag" : buttonsBefore[0] ? "OnMouseUp" : null;
				if (msg != null) Guard(() => mouseTarget.SendMessage(msg, null, SendMessageOptions.DontRequireReceiver));
			}
			foreach (var b in Live().Where(b => b.enabled && b.started).ToList())
				if (b.gameObject.activeInHierarchy && b.enabled && !b.destroyed) CallMessage(b, "Update");
			foreach (var inv in invokes.ToList())
			{
				if (inv.owner.destroyed) { invokes.Remove(inv); continue; }
				if (inv.at > Time.time + 1e-4f) continue;
				if (inv.repeat > 0) inv.at += inv.repeat; else invokes.Remove(inv);
				CallMessage(inv.owner, inv.method);
			}
			foreach (var co in coroutines.ToList())
				if (!co.done && co.frame != frame && co.resumeAt <= Time.time + 1e-4f) Advance(co);
			coroutines.RemoveAll(c => c.done);
			GuiDrawn.Clear(); sliderCount = 0;
			foreach (var b in Live().Where(b => b.enabled && b.started).ToList())
				if (b.gameObject.activeInHierarchy && b.enabled && !b.destroyed) CallMessage(b, "OnGUI");
			guiPresses.Clear(); guiSliders.Clear();
			foreach (var o in toDestroy.ToList()) DestroyNow(o);
			toDestroy.Clear();
			// Held keys are cleared each frame, so Input.GetKey is true only in the frame after
			// PressKey; in Unity it stays true for as long as the key is held.
			keysDown.Clear(); keysHeld.Clear(); scroll = 0;
			Array.Copy(buttons, buttonsBefore, 3);
		}

		static IEnumerable<Behaviour> Live()
		{
			return objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Behaviour>()).Where(b => b.awakened && !b.destroyed);
		}

		internal static void Wake(Behaviour b)
		{
			if (b.awakened || b.destroyed) return;
			b.awakened = true;
			CallMessage(b, "Awake");
			if (b.enabled && b.gameObject.activeInHierarchy) CallMessage(b, "OnEnable");
		}
		internal static void Activate(GameObject g)
		{
			foreach (var t in g.transform.Hierarchy().Where(t => t.gameObject.activeInHierarchy).ToList())
				foreach (var b in t.gameObject.components.OfType<Behaviour>().ToList())
					if (!b.awakened) Wake(b);
					else if (b.enabled) CallMessage(b, "OnEnable");
		}
		internal static void Deactivated(IEnumerable<GameObject> gos)
		{
			var set = new HashSet<GameObject>(gos);
			foreach (var co in coroutines) if (set.Contains(co.owner.gameObject)) co.done = true;
		}

		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		internal static void CallMessage(Behaviour b, string name)
		{
			var key = (b.GetType(), name);
			if (!methods.TryGetValue(key, out var m))
			{
				for (Type t = b.GetType(); t != null && m == null; t = t.BaseType)
					m = t.GetMethod(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				methods[key] = m;
			}
			if (m == null) return;
			Guard(() =>
			{
				object r = m.Invoke(b, null);
				if (r is IEnumerator e && b is MonoBehaviour mb) mb.StartCoroutine(e);
			});
		}

		/// <summary>An exception in a script is logged and the loop goes on.</summary>
		public static void Guard(Action a)
		{
			try { a(); }
			catch (Exception e)
			{
				while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
				// Only the exception's type and the first line of its message are logged, with no
				// stack trace, while Unity logs the whole exception.
				Debug.LogError(e.GetType().Name + ": " + e.Message.Split('\n')[0]);
			}
		}

		internal static void Advance(Coroutine co)
		{
			co.frame = frame;
			Guard(() =>
			{
				co.done = true;
				if (co.owner.destroyed || !co.routine.MoveNext()) return;
				co.done = false;
				// Only WaitForSeconds delays the routine; any other yielded value, a nested
				// IEnumerator included, resumes it on the next frame, whereas Unity waits for a
				// nested routine to finish.
				co.resumeAt = co.routine.Current is WaitForSeconds w ? Time.time + w.seconds : Time.time;
			});
		}

		static void DestroyNow(Object o)
		{
			if (o is GameObject g)
			{
				foreach (var t in g.transform.Hierarchy().ToList())
				{
					t.gameObject.destroyed = true;
					foreach (var c in t.gameObject.components) c.destroyed = true;
					objects.Remove(t.gameObject);
				}
				g.transform.parent?.children.Remove(g.transform);
				foreach (var co in coroutines) if (co.owner.destroyed) co.done = true;
			}
			else if (o is Component c)
			{
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
			else o.destroyed = true;
		}

		/// <summary>Clones the object's whole hierarchy; references inside the clone point into the clone.</summary>
		internal static Object Clone(Object original, Transform parent)
		{
			GameObject src = original is GameObject g ? g : ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject copy = CloneTree(src, parent, map);
			copy.name = src.name + "(Clone)";
			foreach (var c in map.Values.OfType<Component>()) FixReferences(c, map);
			if (!loading && copy.activeInHierarchy)
				foreach (var t in copy.transform.Hierarchy().ToList())
					foreach (var b in t.gameObject.components.OfType<Behaviour>().ToList())
						if (t.gameObject.activeInHierarchy) Wake(b);
			return map[original];
		}
		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name) { layer = src.layer, tag = src.tag };
			go.activeSelf = src.activeSelf;
			map[src] = go;
			var st = src.transform;
			var t = (Transform)Activator.CreateInstance(st.GetType());
			t.gameObject = go;
			go.components[0] = t;
			t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
			if (parent != null) t.SetParent(parent, false);
			map[st] = t;
			foreach (var c in src.components.Skip(1))
			{
				var cc = c.CloneComponent();
				cc.gameObject = go;
				if (cc is Behaviour b) { b.awakened = false; b.started = false; }
				go.components.Add(cc);
				map[c] = cc;
			}
			foreach (var child in st.children.ToList()) CloneTree(child.gameObject, t, map);
			return go;
		}
		static void FixReferences(Component c, Dictionary<Object, Object> map)
		{
			if (c is Transform) return;
			for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
				{
					object v = f.GetValue(c);
					if (v is Object o && map.TryGetValue(o, out var n)) f.SetValue(c, n);
					else if (v is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
					{
						var copy = (Array)a.Clone();
						for (int i = 0; i < copy.Length; i++)
							if (copy.GetValue(i) is Object e && map.TryGetValue(e, out var m)) copy.SetValue(m, i);
						f.SetValue(c, copy);
					}
				}
		}

		internal static void Print(string line) { Logs.Add(line); Console.WriteLine(line); }
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		/// <summary>
		/// Unity gives wall-clock time since startup here; this stub returns the game time that
		/// Host.Step advances.
		/// </summary>
		public static float realtimeSinceStartup { get { return time; } }
	}

	/// <summary>
	/// Only these keys exist, and their numeric values differ from those of Unity's KeyCode.
	/// </summary>
	public enum KeyCode { None, Tab, Return, Escape, Space, LeftShift, RightShift, G, UpArrow, DownArrow }

	public static class Input
	{
		public static Vector3 mousePosition { get { return Host.mousePosition; } }
		public static bool GetMouseButton(int button) { return Host.buttons[button]; }
		public static bool GetKey(KeyCode key) { return Host.keysHeld.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return Host.keysDown.Contains(key); }
		/// <summary>
		/// Any axis other than the scroll wheel reads 0 here; Unity has values for its defined axes
		/// and throws for a name that is not set up.
		/// </summary>
		public static float GetAxisRaw(string axisName) { return axisName == "Mouse ScrollWheel" ? Host.scroll : 0; }
	}

	public static class Screen
	{
		/// <summary>
		/// The screen is fixed at 1920 by 1080, unlike Unity, which reports the real window size.
		/// </summary>
		public static int width { get { return 1920; } }
		public static int height { get { return 1080; } }
	}

	public static class Debug
	{
		public static void Log(object message) { Host.Print(message == null ? "Null" : message.ToString()); }
		/// <summary>
		/// Unity logs at error level without added text; this stub adds an "Error: " prefix to the
		/// line.
		/// </summary>
		public static void LogError(object message) { Host.Print("Error: " + message); }
	}

	public static class Application
	{
		/// <summary>Settings: SPACEMAN_DATA_PATH and SPACEMAN_PAGE_URL.</summary>
		public static string dataPath { get { return Environment.GetEnvironmentVariable("SPACEMAN_DATA_PATH") ?? Path.GetFullPath("001_SimpleJSON"); } }
		public static string absoluteURL { get { return Environment.GetEnvironmentVariable("SPACEMAN_PAGE_URL") ?? "http://127.0.0.1:8080/Web/index.html"; } }
		/// <summary>The page's part is typed by the user.</summary>
		public static void ExternalCall(string functionName, params object[] args)
		{
			// Unity calls the named JavaScript function in the hosting page; this stub only logs
			// the call with its arguments, strings quoted.
			Host.Print("ExternalCall " + functionName + "(" + string.Join(", ", args.Select(a => a is string ? "\"" + a + "\"" : Convert.ToString(a, CultureInfo.InvariantCulture))) + ")");
		}
		/// <summary>
		/// Nothing opens here, and quitting or loading only sets the flags the host reads, where
		/// Unity opens the page, closes the player or loads the level.
		/// </summary>
		public static void OpenURL(string url) { Host.Print("OpenURL " + url); }
		public static void Quit() { Host.QuitRequested = true; }
		public static void LoadLevel(int index) { Host.LevelRequested = index; }
	}

	/// <summary>Kept in a file (setting SPACEMAN_PREFS) so that values outlive the run.</summary>
	public static class PlayerPrefs
	{
		static string FilePath { get { return Environment.GetEnvironmentVariable("SPACEMAN_PREFS") ?? "spaceman.prefs"; } }
		static Dictionary<string, string> Read()
		{
			return File.Exists(FilePath) ? File.ReadAllLines(FilePath).Select(l => l.Split('=', 2)).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
		}
		public static bool HasKey(string key) { return Read().ContainsKey(key); }
		public static float GetFloat(string key)
		{
			return Read().TryGetValue(key, out var v) ? float.Parse(v, CultureInfo.InvariantCulture) : 0f;
		}
		public static void SetFloat(string key, float value)
		{
			var d = Read();
			d[key] = value.ToString(CultureInfo.InvariantCulture);
			File.WriteAllLines(FilePath, d.Select(p => p.Key + "=" + p.Value));
		}
	}

	/// <summary>
	/// Unity's UnloadUnusedAssets returns an AsyncOperation; this one returns nothing.
	/// </summary>
	public static class Resources
	{
		/// <summary>Nothing is loaded from assets here, so there is nothing to unload.</summary>
		public static void UnloadUnusedAssets() { }
	}

	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; }
	}
}
