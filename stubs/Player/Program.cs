// Stand-in for the Unity player: loads the first scene (UIScene: MainUIRoot carrying the game's Booter), creates
// the start object of each scene the game loads later, runs frames, and takes commands on standard input:
//   frames N            run N frames
//   tap PATH            a pointer tap on the object at PATH (down, up, click: a Button raises onClick)
//   down PATH           press the pointer on the object at PATH and hold it (pointer-down)
//   up PATH             release it (pointer-up; a click too when it is released on the object it went down on)
//   drag PATH DX DY     drag a finger DX, DY pixels (right, up) from the screen's centre on the object at PATH: a drag
//                       event carrying the move, a frame, then the end of the drag
//   call PATH METHOD [ARGS...]  call a public method of a component on the object at PATH (else a private one,
//                       as a message reaches it); an argument for a GameObject or Component parameter is a path
//                       (that object, or its component of the parameter's type), for an event data parameter a path
//                       (pointer data on that object); "null" passes null
//   key NAME            press a key (Escape = back) and run a frame
//   screen              print every active root object that holds UI (a RectTransform or Canvas root) and what is
//                       under it, with each Text's content and "[tap]" where a tap reaches a handler (not the ones
//                       Unity's editor wires: call reaches those); same-named siblings after the first are numbered "name#2", ...
//   quit                end
// A PATH is a path of object names from a root ("MainUIRoot/GameMainPage_zy(Clone)/teamButton"); "name#N" picks the Nth
// active object of that name among its siblings, as screen numbers them.
// While no command comes it runs frames at the game's pace; it ends when standard input closes.
// Option: --online   play the online mode (GameRoot.netStatVersion = 1: the game server of stubs/GameServer) instead of the
//                    game being its own server.
// Option: --platform-account NAME   the platform account (Google Play) signed in on this device for this run; without it
//                    none is, and the platform login fails.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>The player host: scenes' start objects, the frame loop and the typed commands.</summary>
static class Program
{
	/// <summary>Scenes whose start script is named otherwise than the scene.</summary>
	static readonly Dictionary<string, string> sceneScripts = new Dictionary<string, string>
	{
		{ "Loading", "LoadingScene" },
		{ "LeaveGame", "LoadingScene" },
		{ "LoadingPVP", "PvpFirstUI" },
		{ "LoadingGVE", "GVELoadingPage" },
	};

	static void Main(string[] options)
	{
		if (options.Contains("--online")) GameRoot.netStatVersion = 1;
		int account = Array.IndexOf(options, "--platform-account");
		if (account >= 0 && account + 1 < options.Length) PlatformUtilsManager.SignedInAccount = options[account + 1];
		Engine.SceneStart = StartScene;
		// The game's scripts are loaded before the first scene, whose objects carry them.
		System.Runtime.CompilerServices.RuntimeHelpers.RunModuleConstructor(typeof(Booter).Module.ModuleHandle);
		Engine.LoadScene("UIScene");
		var lines = new BlockingCollection<string>();
		new Thread(() =>
		{
			string line;
			while ((line = Console.In.ReadLine()) != null) lines.Add(line);
			lines.CompleteAdding();
		}) { IsBackground = true }.Start();
		while (!Engine.QuitRequested)
		{
			if (lines.TryTake(out var line, (int)(Engine.FrameTime * 1000)))
			{
				if (!Run(line.Trim())) break;
			}
			else if (lines.IsCompleted) break;
			else Engine.RunFrame();
		}
		Engine.Quit();
		// The Unity player's process ends at quit, its other threads (the network's) with it.
		Environment.Exit(0);
	}

	/// <summary>Creates the start object of a scene that was loaded by name.</summary>
	static void StartScene(string scene)
	{
		// A scene listed in Assets/Scenes/NAME.txt (UIScene: MainUIRoot carrying Booter; Loading; a level) has its objects built by the engine.
		if (System.IO.File.Exists(System.IO.Path.Combine(Application.dataPath, "Scenes", scene + ".txt"))) return;
		var name = sceneScripts.TryGetValue(scene, out var s) ? s : scene;
		var type = typeof(Booter).Assembly.GetTypes().FirstOrDefault(t => t.Name == name && typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract);
		if (type == null)
		{
			Console.WriteLine("scene " + scene + ": no start script here");
			return;
		}
		// The Resources stand-in builds an object carrying the script, its fields filled with blank children.
		var go = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Scenes/UI/" + type.Name));
		go.name = type.Name;
	}

	/// <summary>Runs one command; false to end.</summary>
	static bool Run(string line)
	{
		var args = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (args.Length == 0) return true;
		try
		{
			switch (args[0])
			{
				case "frames":
					var n = args.Length > 1 ? int.Parse(args[1]) : 1;
					for (int i = 0; i < n && !Engine.QuitRequested; i++) Engine.RunFrame();
					break;
				case "tap":
					Tap(Need(args, 1));
					break;
				case "down":
					Down(Need(args, 1));
					break;
				case "up":
					Up(Need(args, 1));
					break;
				case "drag":
					Drag(Need(args, 1), float.Parse(Need(args, 2), CultureInfo.InvariantCulture), float.Parse(Need(args, 3), CultureInfo.InvariantCulture));
					break;
				case "call":
					Call(Need(args, 1), Need(args, 2), args.Skip(3).ToArray());
					break;
				case "key":
					UnityEngine.Input.Press((KeyCode)Enum.Parse(typeof(KeyCode), Need(args, 1), true));
					Engine.RunFrame();
					break;
				case "screen":
					PrintScreen();
					break;
				case "quit":
					return false;
				default:
					Console.WriteLine("unknown command: " + args[0]);
					break;
			}
		}
		catch (TargetInvocationException e)
		{
			Console.WriteLine("error: " + e.InnerException);
		}
		catch (Exception e)
		{
			Console.WriteLine("error: " + e.Message);
		}
		return true;
	}

	static string Need(string[] args, int i)
	{
		if (i >= args.Length) throw new ArgumentException("missing argument " + i + " of " + args[0]);
		return args[i];
	}

	/// <summary>The active object at the path from a root, "name#N" the Nth active sibling of that name; else, for a path
	/// without numbers, the object GameObject.Find finds.</summary>
	static GameObject Find(string path)
	{
		Transform found = null;
		foreach (var part in path.Split('/'))
		{
			var hash = part.LastIndexOf('#');
			var n = 1;
			var name = hash > 0 && int.TryParse(part.Substring(hash + 1), out n) ? part.Substring(0, hash) : part;
			var level = found == null ? Engine.Roots().Select(r => r.transform) : Enumerable.Range(0, found.childCount).Select(found.GetChild);
			found = level.Where(t => t.name == name && t.gameObject.activeInHierarchy).Skip(name == part ? 0 : n - 1).FirstOrDefault();
			if (found == null) break;
		}
		var go = found != null ? found.gameObject : path.Contains('#') ? null : GameObject.Find(path);
		if (go == null) throw new ArgumentException("no active object at " + path);
		return go;
	}

	/// <summary>A tap as the event system delivers it: down, up and click to the nearest object (itself or a
	/// parent) that handles clicks.</summary>
	static void Tap(string path)
	{
		var go = Find(path);
		for (var t = go.transform; t != null; t = t.parent)
		{
			var clicks = t.GetComponents<IPointerClickHandler>();
			if (clicks.Length == 0) continue;
			var data = new PointerEventData { pointerPress = t.gameObject };
			foreach (var h in t.GetComponents<IPointerDownHandler>()) h.OnPointerDown(data);
			foreach (var h in t.GetComponents<IPointerUpHandler>()) h.OnPointerUp(data);
			var answers = Answers(t);
			foreach (var h in clicks) h.OnPointerClick(data);
			Console.WriteLine("tapped " + Path(t) + (answers ? "" : ": no handler answers (one Unity's editor wires is reached with call)"));
			return;
		}
		Console.WriteLine("nothing at " + path + " takes a tap");
	}

	static readonly FieldInfo listeners = typeof(UnityEngine.Events.UnityEventBase).GetField("listeners", BindingFlags.Instance | BindingFlags.NonPublic);

	/// <summary>Whether a tap on the object reaches a handler: a Button's onClick listeners (only those the code adds:
	/// the ones Unity's editor wires are not here), an EventTrigger's pointer entries, or the game's own click handler.</summary>
	static bool Answers(Transform t)
	{
		foreach (var h in t.GetComponents<IPointerClickHandler>())
		{
			if (h is Button b)
			{
				if (b.isActiveAndEnabled && b.interactable && ((System.Collections.ICollection)listeners.GetValue(b.onClick)).Count > 0) return true;
			}
			else if (h is EventTrigger e)
			{
				if (e.triggers.Any(x => x.eventID == EventTriggerType.PointerDown || x.eventID == EventTriggerType.PointerUp || x.eventID == EventTriggerType.PointerClick)) return true;
			}
			else return true;
		}
		return false;
	}

	static PointerEventData press;

	/// <summary>The nearest object (itself or a parent) that takes the pointer: one with a down or click handler.</summary>
	static Transform Pressable(string path)
	{
		for (var t = Find(path).transform; t != null; t = t.parent)
			if (t.GetComponents<IPointerDownHandler>().Length > 0 || t.GetComponents<IPointerClickHandler>().Length > 0) return t;
		Console.WriteLine("nothing at " + path + " takes the pointer");
		return null;
	}

	/// <summary>The pointer goes down on the object and stays down until "up".</summary>
	static void Down(string path)
	{
		var t = Pressable(path);
		if (t == null) return;
		press = new PointerEventData { pointerPress = t.gameObject };
		foreach (var h in t.GetComponents<IPointerDownHandler>()) h.OnPointerDown(press);
		Console.WriteLine("down " + Path(t));
	}

	/// <summary>The pointer comes up on the object: pointer-up, and a click when it went down on the same object.</summary>
	static void Up(string path)
	{
		var t = Pressable(path);
		if (t == null) return;
		var data = press != null && press.pointerPress == t.gameObject ? press : new PointerEventData();
		press = null;
		foreach (var h in t.GetComponents<IPointerUpHandler>()) h.OnPointerUp(data);
		if (data.pointerPress == t.gameObject)
			foreach (var h in t.GetComponents<IPointerClickHandler>()) h.OnPointerClick(data);
		data.pointerPress = null;
		Console.WriteLine("up " + Path(t));
	}

	/// <summary>A drag as the event system delivers it to the nearest object (itself or a parent) that handles drags.</summary>
	static void Drag(string path, float dx, float dy)
	{
		for (var t = Find(path).transform; t != null; t = t.parent)
		{
			var drags = t.GetComponents<IDragHandler>();
			if (drags.Length == 0) continue;
			var start = new Vector2(Screen.width / 2f, Screen.height / 2f);
			var move = new Vector2(dx, dy);
			var data = new PointerEventData { pointerPress = t.gameObject, pressPosition = start, position = start + move, delta = move };
			UnityEngine.Input.Touch(data.position);
			foreach (var h in drags) h.OnDrag(data);
			Engine.RunFrame();
			foreach (var h in t.GetComponents<IEndDragHandler>()) h.OnEndDrag(data);
			Console.WriteLine("dragged " + Path(t));
			return;
		}
		Console.WriteLine("nothing at " + path + " takes a drag");
	}

	/// <summary>Calls the first component method of that name that takes the given number of arguments, each
	/// converted from its text to the parameter's type, public ones first; prints what it returns.</summary>
	static void Call(string path, string method, string[] texts)
	{
		var go = Find(path);
		var found = new[] { BindingFlags.Public, BindingFlags.NonPublic }
			.SelectMany(access => go.GetComponents<Component>().Select(c => (c, m: Methods(c.GetType(), access).FirstOrDefault(x => x.Name == method && Takes(x, texts.Length)))))
			.Where(f => f.m != null);
		foreach (var (c, m) in found)
		{
			var ps = m.GetParameters();
			var values = new object[ps.Length];
			for (int i = 0; i < ps.Length; i++)
			{
				if (IsParams(ps[i]))
				{
					var rest = texts.Skip(i).ToArray();
					var array = Array.CreateInstance(ps[i].ParameterType.GetElementType(), rest.Length);
					for (int k = 0; k < rest.Length; k++) array.SetValue(Convert(rest[k], array.GetType().GetElementType()), k);
					values[i] = array;
				}
				else values[i] = i < texts.Length ? Convert(texts[i], ps[i].ParameterType) : ps[i].DefaultValue;
			}
			var result = m.Invoke(c, values);
			Console.WriteLine("called " + c.GetType().Name + "." + method + (m.ReturnType == typeof(void) ? "" : " -> " + (result ?? "null")));
			return;
		}
		Console.WriteLine("no component at " + path + " has a method " + method + " taking " + texts.Length + " arguments");
	}

	/// <summary>The instance methods of the type and its bases with that access, private ones of bases included.</summary>
	static IEnumerable<MethodInfo> Methods(Type type, BindingFlags access)
	{
		for (var t = type; t != null; t = t.BaseType)
			foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.DeclaredOnly | access))
				yield return m;
	}

	static bool IsParams(ParameterInfo p) { return p.IsDefined(typeof(ParamArrayAttribute), false); }

	/// <summary>Whether the method can take that many arguments: optional ones may be left out, a params array takes the rest.</summary>
	static bool Takes(MethodInfo m, int count)
	{
		var ps = m.GetParameters();
		if (ps.Length > 0 && IsParams(ps[ps.Length - 1])) return count >= ps.Take(ps.Length - 1).Count(p => !p.IsOptional);
		return count <= ps.Length && ps.Skip(count).All(p => p.IsOptional);
	}

	static object Convert(string text, Type type)
	{
		if (type == typeof(string)) return text;
		if (text == "null" && !type.IsValueType) return null;
		if (type == typeof(GameObject)) return Find(text);
		if (typeof(Component).IsAssignableFrom(type))
		{
			var c = Find(text).GetComponent(type);
			if (c == null) throw new ArgumentException("the object at " + text + " has no " + type.Name);
			return c;
		}
		if (typeof(BaseEventData).IsAssignableFrom(type)) return new PointerEventData { pointerPress = Find(text) };
		if (type.IsEnum) return Enum.Parse(type, text, true);
		if (type == typeof(object)) return text;
		return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
	}

	/// <summary>The active root objects that hold UI and what is under them, indented by depth; a Text's content in
	/// quotes, and a mark on objects that take taps.</summary>
	static void PrintScreen()
	{
		var roots = Engine.Roots().Where(r => r.activeInHierarchy && (r.transform is RectTransform || r.GetComponent<Canvas>() != null)).Select(r => r.transform).ToList();
		if (roots.Count == 0) Console.WriteLine("(no UI; scene " + Engine.ActiveScene + ", roots: " + string.Join(", ", Engine.Roots().Where(r => r.activeInHierarchy).Select(r => r.name)) + ")");
		foreach (var t in roots) Print(t, Numbered(t, Engine.Roots().Select(r => r.transform).ToList()), 0);
		Console.WriteLine("--");
	}

	/// <summary>The object's name, "#N" added when it is the Nth active one of that name among its siblings (N > 1).</summary>
	static string Numbered(Transform t, IList<Transform> siblings)
	{
		var n = siblings.TakeWhile(s => s != t).Count(s => s.name == t.name && s.gameObject.activeInHierarchy) + 1;
		return n > 1 ? t.name + "#" + n : t.name;
	}

	static void Print(Transform t, string name, int depth)
	{
		var line = new string(' ', depth * 2) + name;
		var text = t.GetComponent<Text>();
		if (text != null && text.enabled) line += " \"" + (text.text ?? "").Replace("\n", "\\n") + "\"";
		var input = t.GetComponent<InputField>();
		if (input != null) line += " [input \"" + input.text + "\"]";
		if (Answers(t)) line += " [tap]";
		Console.WriteLine(line);
		var children = Enumerable.Range(0, t.childCount).Select(t.GetChild).Where(c => c.gameObject.activeInHierarchy).ToList();
		foreach (var c in children) Print(c, Numbered(c, children), depth + 1);
	}

	/// <summary>The object's path as commands take it, numbered names included.</summary>
	static string Path(Transform t)
	{
		var siblings = t.parent == null ? Engine.Roots().Select(r => r.transform).ToList() : Enumerable.Range(0, t.parent.childCount).Select(t.parent.GetChild).ToList();
		var name = Numbered(t, siblings);
		return t.parent == null ? name : Path(t.parent) + "/" + name;
	}
}
