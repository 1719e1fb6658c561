/*
 * Drives a scene from standard input. Main takes the scene name from the last argument, defaulting
 * to "visitor", and builds it with the matching Scenes builder. It then hands each non-empty
 * trimmed line to Run until "quit", end of input or Host.QuitRequested. Simulated time only
 * advances in Frame, which steps the host by 1/60 s and then loads any scene that was requested;
 * Wait, Drag, key, scroll, gui and slider all call it. The static mouse position lasts across
 * commands and scene loads, so ldrag and rdrag start where the previous drag ended.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The host's part: loads a scene by name or build index, runs 60 frames a simulated second and
/// carries out one typed command a line.
/// </summary>
public static class Player
{
	/// <summary>
	/// Position in this array is the build index. It lines up with Scenes.Builders, and a requested
	/// level number selects from it.
	/// </summary>
	public static readonly string[] SceneNames = { "intro", "display", "visitor", "history", "tools" };
	/// <summary>
	/// Last pointer position in screen pixels, kept between commands.
	/// </summary>
	static Vector3 mouse = new Vector3(960, 540, 0);

	static int Main(string[] args)
	{
		string scene = args.Length > 0 ? args[args.Length - 1] : "visitor";
		if (Array.IndexOf(SceneNames, scene) < 0)
		{
			// Exit code 2 marks an unknown scene name; nothing is loaded.
			Console.Error.WriteLine("usage: [x y w h] " + string.Join("|", SceneNames));
			return 2;
		}
		Load(Array.IndexOf(SceneNames, scene));
		string line;
		// ReadLine returns null at end of input, which ends the loop the same way "quit" does.
		while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line == "quit") break;
			if (line.Length > 0) Run(line);
		}
		return 0;
	}

	public static void Load(int index)
	{
		Host.Load(Scenes.Builders[index]);
		Host.SetMouse(mouse, false);
		Console.WriteLine("scene " + SceneNames[index]);
	}

	/// <summary>One frame; a scene that LoadLevel asked for is loaded after it.</summary>
	public static void Frame()
	{
		Host.Step(1 / 60f);
		if (Host.LevelRequested >= 0) Load(Host.LevelRequested);
	}

	public static void Wait(float seconds)
	{
		// The frame count is seconds * 60 rounded. For example, "wait 0.5" runs 30 frames and
		// "wait 0.01" runs 1. The loop also stops early once a quit is requested.
		for (int i = 0; i < Math.Round(seconds * 60) && !Host.QuitRequested; i++) Frame();
	}

	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	static GameObject Obj(string name)
	{
		// An unknown name throws rather than returning null, so the command fails with the
		// object's name in the message.
		return Host.Find(name) ?? throw new ArgumentException("no object " + name);
	}

	public static void Run(string line)
	{
		// Repeated spaces are dropped, so "wait  2" still gives w[1] = "2". rest(i) rejoins the
		// words from i with single spaces, so typed text loses any extra spacing.
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string rest(int i) { return string.Join(" ", w.Skip(i)); }
		Host.Guard(() =>
		{
			switch (w[0])
			{
				case "wait": Wait(F(w[1])); break;
				case "send": Obj(w[1]).SendMessage(w[2], w.Length > 3 ? rest(3) : null); break;
				case "type":
					var go = Obj(w[1]);
					// Without an InputField the object must carry a Text; otherwise GetComponent
					// returns null and the assignment throws.
					if (go.GetComponent<InputField>() != null) go.GetComponent<InputField>().text = rest(2);
					else go.GetComponent<Text>().text = rest(2);
					break;
				case "click":
					// A click delivers enter, down, up and click in that order, and each pass
					// reaches every handler on the object with a new PointerEventData. No exit
					// event follows; the "exit" command sends it separately.
					Pointer(w[1], h => (h as IPointerEnterHandler)?.OnPointerEnter(Data()));
					Pointer(w[1], h => (h as IPointerDownHandler)?.OnPointerDown(Data()));
					Pointer(w[1], h => (h as IPointerUpHandler)?.OnPointerUp(Data()));
					Pointer(w[1], h => (h as IPointerClickHandler)?.OnPointerClick(Data()));
					break;
				case "exit": Pointer(w[1], h => (h as IPointerExitHandler)?.OnPointerExit(Data())); break;
				case "select": EventSystem.current.SetSelectedGameObject(Obj(w[1])); break;
				case "drag": Drag(Obj(w[1]), F(w[2]), F(w[3]), 0); break;
				// ldrag and rdrag start from the current mouse position with the left or right
				// button; "drag" first moves the mouse onto the object.
				case "ldrag": Drag(null, F(w[1]), F(w[2]), 0); break;
				case "rdrag": Drag(null, F(w[1]), F(w[2]), 1); break;
				case "key":
					// The optional second key is passed along with the first, for example "key A
					// LeftShift". Names must match KeyCode members exactly, including letter case.
					Host.PressKey(Enum.Parse<KeyCode>(w[1]), w.Length > 2 ? Enum.Parse<KeyCode>(w[2]) : (KeyCode?)null);
					Frame();
					break;
				case "scroll": Host.Scroll(F(w[1])); Frame(); break;
				case "gui":
					// "gui" on its own lists what was drawn. With text, the whole rest of the line
					// is one button label.
					if (w.Length == 1) { foreach (string d in Host.GuiDrawn) Console.WriteLine(d); break; }
					Host.PressGuiButton(rest(1));
					Frame();
					break;
				case "slider": Host.SetGuiSlider(int.Parse(w[1]), F(w[2])); Frame(); break;
				case "active": Obj(w[1]).SetActive(bool.Parse(w[2])); break;
				case "print": Print(Obj(w[1])); break;
				default: Console.WriteLine("unknown command " + w[0]); break;
			}
		});
	}

	static PointerEventData Data() { return new PointerEventData(EventSystem.current); }

	/// <summary>Each handler on the object; an exception in one is logged.</summary>
	static void Pointer(string name, Action<IEventSystemHandler> call)
	{
		// Components are fetched by the IEventSystemHandler interface, and the cast inside call
		// picks the kind of handler wanted.
		foreach (var h in Obj(name).GetComponents<IEventSystemHandler>()) Host.Guard(() => call(h));
	}

	/// <summary>Button down (on the object's screen point), moved over ten frames, then up.</summary>
	static void Drag(GameObject target, float dx, float dy, int button)
	{
		if (target != null)
		{
			// The main camera projects the object's world position to the screen, and the depth is
			// dropped.
			Vector3 p = Camera.main.WorldToScreenPoint(target.transform.position);
			mouse = new Vector3(p.x, p.y, 0);
			Host.SetMouseTarget(target);
		}
		Vector3 start = mouse;
		Host.SetMouse(mouse, button == 0, button == 1);
		Frame();
		for (int i = 1; i <= 10; i++)
		{
			// The mouse moves in equal steps from the start point. With dx = 100, step 3 is start
			// + 30 px and step 10 reaches start + 100.
			mouse = start + new Vector3(dx * i / 10, dy * i / 10, 0);
			Host.SetMouse(mouse, button == 0, button == 1);
			Frame();
		}
		Host.SetMouse(mouse, false);
		Frame();
		if (target != null) Host.SetMouseTarget(null);
	}

	static void Print(GameObject go)
	{
		var t = go.transform;
		Console.WriteLine(go.name + " active=" + go.activeInHierarchy + " position=" + t.position + " eulerAngles=" + t.eulerAngles + " localScale=" + t.localScale);
		foreach (var c in go.GetComponents<Component>().Where(c => !(c is Transform)))
		{
			Console.WriteLine("  " + c.GetType().Name);
			var flags = BindingFlags.Public | BindingFlags.Instance;
			foreach (var f in c.GetType().GetFields(flags)) Console.WriteLine("    " + f.Name + " = " + Show(f.GetValue(c)));
			// Indexers and properties declared on Component or UnityEngine.Object are skipped, and
			// so is any getter that throws.
			foreach (var p in c.GetType().GetProperties(flags).Where(p => p.GetIndexParameters().Length == 0 && p.DeclaringType != typeof(Component) && p.DeclaringType != typeof(UnityEngine.Object)))
			{
				object v = null;
				try { v = p.GetValue(c); } catch (Exception) { continue; }
				Console.WriteLine("    " + p.Name + " = " + Show(v));
			}
		}
	}

	static string Show(object v)
	{
		// A destroyed Unity object compares equal to null through Unity's overloaded operator, so
		// it prints as "null".
		if (v is UnityEngine.Object o) return o == null ? "null" : o.name ?? "(" + o.GetType().Name + ")";
		if (v is string || v == null) return v == null ? "null" : (string)v;
		// Strings are handled first because they are also IEnumerable. Collections print their
		// elements recursively, as in [1, 2, 3].
		if (v is IEnumerable e) return "[" + string.Join(", ", e.Cast<object>().Select(Show)) + "]";
		return Convert.ToString(v, CultureInfo.InvariantCulture);
	}
}
