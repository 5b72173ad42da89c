// Stand-in for Unity's engine: the frame loop (messages in Unity's order, coroutines, Invoke, destroy at
// the end of the frame), the scene's objects, instantiation and scene loading. The host (stubs/Player) drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	/// <summary>The engine's state and loop; the host calls RunFrame and LoadScene and is told when a scene starts.</summary>
	public static class Engine
	{
		/// <summary>The fixed time one frame takes, in seconds.</summary>
		public const float FrameTime = 1f / 30f;
		/// <summary>Called after a scene was loaded by name: the host creates that scene's start object.</summary>
		public static Action<string> SceneStart;
		/// <summary>Set by Application.Quit.</summary>
		public static bool QuitRequested { get; internal set; }
		public static string ActiveScene { get; private set; } = "";
		internal static bool CreatingAsset;
		static bool inFrame;

		static readonly List<GameObject> all = new List<GameObject>();
		static readonly HashSet<GameObject> kept = new HashSet<GameObject>();
		static readonly List<Object> pendingDestroy = new List<Object>();
		static readonly List<KeyValuePair<float, Object>> timedDestroy = new List<KeyValuePair<float, Object>>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<string, AsyncOperation>> pendingScenes = new List<KeyValuePair<string, AsyncOperation>>();

		class InvokeEntry
		{
			public MonoBehaviour owner;
			public string method;
			public float due, repeat;
		}

		// ---- the scene's objects ----

		internal static void AddRoot(GameObject go)
		{
			go.inScene = true;
			all.Add(go);
		}
		internal static IEnumerable<GameObject> SceneObjects() { return all.Where(g => !g.destroyed).ToArray(); }
		/// <summary>The scene's root objects, in creation order.</summary>
		public static IEnumerable<GameObject> Roots() { return SceneObjects().Where(g => g.transform.parent == null); }

		internal static void Keep(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) kept.Add(go.transform.root.gameObject);
		}

		/// <summary>The subtree under go reachable through objects whose own flag is on (go's own flag not asked).</summary>
		static List<GameObject> Branch(GameObject go)
		{
			var list = new List<GameObject> { go };
			foreach (var c in go.transform.children.ToArray())
				if (c.gameObject.activeSelfFlag) list.AddRange(Branch(c.gameObject));
			return list;
		}

		internal static void ActiveChanged(GameObject go, bool nowActive)
		{
			if (!go.inScene) return;
			foreach (var g in Branch(go))
				foreach (var c in g.components.ToArray())
					if (c is MonoBehaviour mb && !mb.destroyed)
					{
						if (nowActive) Wake(mb);
						else if (mb.enabledFlag && mb.awoken)
						{
							StopCoroutines(mb, r => true);
							Call(mb, "OnDisable");
						}
					}
		}

		internal static void EnabledChanged(Behaviour b, bool enabled)
		{
			if (!(b is MonoBehaviour mb) || !b.go.inScene) return;
			if (!mb.awoken) { if (enabled) Wake(mb); return; }
			Call(mb, enabled ? "OnEnable" : "OnDisable");
		}

		internal static void Reparented(GameObject go, bool wasActive)
		{
			var p = go.transform.parent;
			if (!go.inScene && p != null && p.gameObject.inScene)
			{
				foreach (var t in go.GetComponentsInChildren<Transform>(true))
					if (!t.go.inScene) AddRoot(t.go);
				wasActive = false;
			}
			if (go.inScene && wasActive != go.activeInHierarchy) ActiveChanged(go, !wasActive);
		}

		internal static void Added(Component c)
		{
			if (c is MonoBehaviour mb && c.go.inScene && c.go.activeInHierarchy) Wake(mb);
		}

		/// <summary>Awake once, then OnEnable when the behaviour is enabled.</summary>
		static void Wake(MonoBehaviour mb)
		{
			if (!mb.awoken)
			{
				mb.awoken = true;
				Call(mb, "Awake");
			}
			if (mb.enabledFlag && !mb.destroyed && mb.go.activeInHierarchy) Call(mb, "OnEnable");
		}

		// ---- messages ----

		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

		/// <summary>An instance method of that name and parameter count on the type or a base, private ones too.</summary>
		internal static MethodInfo FindMethod(Type type, string name, int argc)
		{
			var key = (type, name, argc);
			if (methods.TryGetValue(key, out var m)) return m;
			for (var t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argc && !x.IsGenericMethodDefinition);
			return methods[key] = m;
		}

		static object Call(MonoBehaviour mb, string name)
		{
			var m = FindMethod(mb.GetType(), name, 0);
			return m == null ? null : Run(mb, m, null);
		}

		static object Run(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try
			{
				return m.Invoke(mb, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
		}

		/// <summary>SendMessage: the method with that name taking the value, or taking nothing.</summary>
		internal static bool Message(MonoBehaviour mb, string name, object value)
		{
			var m = FindMethod(mb.GetType(), name, 1);
			if (m != null) { Run(mb, m, new[] { value }); return true; }
			m = FindMethod(mb.GetType(), name, 0);
			if (m != null) { Run(mb, m, null); return true; }
			return false;
		}

		/// <summary>Sends a message with no argument to every active behaviour of the scene.</summary>
		static void Broadcast(string name)
		{
			foreach (var mb in Behaviours().ToArray())
				if (mb.isActiveAndEnabled) Message(mb, name, null);
		}

		static IEnumerable<MonoBehaviour> Behaviours()
		{
			foreach (var g in SceneObjects())
				foreach (var c in g.components.ToArray())
					if (c is MonoBehaviour mb && !mb.destroyed) yield return mb;
		}

		// ---- the frame ----

		/// <summary>One frame: Start, FixedUpdate, Update, coroutines and Invoke, LateUpdate, end-of-frame, destroys, scene loads.</summary>
		public static void RunFrame()
		{
			inFrame = true;
			Time.Advance();
			var live = Behaviours().ToArray();
			foreach (var mb in live)
				if (!mb.started && !mb.destroyed && mb.isActiveAndEnabled)
				{
					mb.started = true;
					if (Call(mb, "Start") is IEnumerator e) StartCoroutine(mb, e);
				}
			Each(live, "FixedUpdate");
			Physics.Step(FrameTime);
			Each(live, "Update");
			foreach (var g in SceneObjects())
				foreach (var c in g.components.ToArray())
					if (c is Behaviour b && !(c is MonoBehaviour) && !b.destroyed && b.isActiveAndEnabled) b.Tick();
			foreach (var inv in invokes.ToArray())
			{
				if (inv.owner.destroyed) { invokes.Remove(inv); continue; }
				if (inv.due > Time.time || !invokes.Contains(inv)) continue;
				if (inv.repeat >= 0f) inv.due += Mathf.Max(inv.repeat, FrameTime);
				else invokes.Remove(inv);
				var m = FindMethod(inv.owner.GetType(), inv.method, 0);
				if (m != null) Run(inv.owner, m, null);
			}
			StepCoroutines(false);
			Each(live, "LateUpdate");
			StepCoroutines(true);
			foreach (var d in timedDestroy.ToArray())
				if (d.Key <= Time.time) { timedDestroy.Remove(d); pendingDestroy.Add(d.Value); }
			foreach (var o in pendingDestroy.ToArray()) DestroyNow(o);
			pendingDestroy.Clear();
			if (pendingScenes.Count > 0)
			{
				var s = pendingScenes[0];
				if (s.Value == null || s.Value.allowSceneActivation)
				{
					pendingScenes.RemoveAt(0);
					LoadSceneNow(s.Key);
					s.Value?.Done();
				}
				else s.Value.progress = 0.9f;
			}
			inFrame = false;
		}

		static void Each(MonoBehaviour[] live, string name)
		{
			foreach (var mb in live)
				if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) Call(mb, name);
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!owner.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner, routine = routine };
			c.stack.Push(routine);
			coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (var c in coroutines.ToArray())
				if (c.owner == (object)owner && which(c)) Finish(c);
		}

		static void Finish(Coroutine c)
		{
			c.done = true;
			coroutines.Remove(c);
		}

		static void StepCoroutines(bool endOfFrame)
		{
			foreach (var c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (c.owner.destroyed) { Finish(c); continue; }
				if (c.endOfFrame != endOfFrame) continue;
				if (c.waitFor != null && !c.waitFor.done) continue;
				if (c.operation != null && !c.operation.isDone) continue;
				if (c.resumeAt > Time.time) continue;
				if (!endOfFrame && c.stepped == Time.frameCount) continue;
				Step(c);
			}
		}

		/// <summary>Runs the coroutine to its next yield and records what it waits for.</summary>
		static void Step(Coroutine c)
		{
			c.waitFor = null;
			c.operation = null;
			c.endOfFrame = false;
			c.resumeAt = 0f;
			c.stepped = Time.frameCount;
			while (c.stack.Count > 0)
			{
				bool more;
				try
				{
					more = c.stack.Peek().MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Finish(c);
					return;
				}
				if (c.done) return;
				if (!more) { c.stack.Pop(); continue; }
				var y = c.stack.Peek().Current;
				switch (y)
				{
					case WaitForSeconds w: c.resumeAt = Time.time + w.seconds; return;
					case WaitForEndOfFrame _: c.endOfFrame = true; return;
					case Coroutine other: c.waitFor = other; return;
					case AsyncOperation op: c.operation = op; return;
					case IEnumerator nested: c.stack.Push(nested); continue;
					default: return;
				}
			}
			Finish(c);
		}

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
		{
			invokes.Add(new InvokeEntry { owner = owner, method = method, due = Time.time + time, repeat = repeat });
		}
		internal static void CancelInvokes(MonoBehaviour owner, string method)
		{
			invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
		}

		// ---- destroy ----

		internal static void Destroy(Object obj, float t)
		{
			if ((object)obj == null) return;
			if (t > 0f) timedDestroy.Add(new KeyValuePair<float, Object>(Time.time + t, obj));
			else if (!pendingDestroy.Contains(obj)) pendingDestroy.Add(obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.destroyed) return;
			if (obj is GameObject go)
			{
				bool active = go.activeInHierarchy;
				foreach (var child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (var c in go.components.ToArray()) Gone(c, active);
				go.transform.parent?.children.Remove(go.transform);
				go.destroyed = true;
				all.Remove(go);
				kept.Remove(go);
			}
			else if (obj is Component c)
			{
				if (c is Transform) return;
				Gone(c, c.go.activeInHierarchy);
				c.go.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		static void Gone(Component c, bool active)
		{
			if (c.destroyed) return;
			if (c is MonoBehaviour mb && c.go.inScene)
			{
				if (active && mb.enabledFlag && mb.awoken) Call(mb, "OnDisable");
				if (mb.awoken) Call(mb, "OnDestroy");
				StopCoroutines(mb, r => true);
				CancelInvokes(mb, null);
			}
			c.destroyed = true;
		}

		// ---- scenes ----

		/// <summary>Loads a scene by name: at the end of the frame when a frame runs, else now.</summary>
		public static void LoadScene(string name)
		{
			if (inFrame) QueueScene(name, null);
			else LoadSceneNow(name);
		}

		internal static void QueueScene(string name, AsyncOperation op) { pendingScenes.Add(new KeyValuePair<string, AsyncOperation>(name, op)); }

		/// <summary>Destroys what DontDestroyOnLoad did not keep, records the name, builds the scene's listed objects
		/// and lets the host create the start object.</summary>
		static void LoadSceneNow(string name)
		{
			foreach (var r in Roots().ToArray())
				if (!kept.Contains(r)) DestroyNow(r);
			ActiveScene = name;
			Debug.Log("Scene loaded: " + name);
			BuildScene(name);
			SceneStart?.Invoke(name);
		}

		/// <summary>The objects a scene holds, as Assets/Scenes/NAME.txt lists them (scene files are engine data that is
		/// not here): a path of names a line, then " : " and the components, engine, plugin or game scripts, its last object
		/// carries, each followed by any "path=value" the scene sets on it (as Assets/PrefabParts.txt sets one); "pos=x,y,z",
		/// "tag=Name" and "layer=N" anywhere after " : " place the object itself. As Unity does, every listed object is
		/// built with its components and values before the scene's scripts get Awake (in the order the list adds them).</summary>
		static void BuildScene(string name)
		{
			var file = System.IO.Path.Combine(Application.dataPath, "Scenes", name + ".txt");
			if (!System.IO.File.Exists(file)) return;
			var roots = new List<GameObject>();
			var scripts = new List<MonoBehaviour>();
			foreach (var line in System.IO.File.ReadAllLines(file).Where(l => l.Trim().Length > 0 && !l.StartsWith("#")))
			{
				var parts = line.Split(new[] { " : " }, StringSplitOptions.None);
				Transform t = null;
				foreach (var n in parts[0].Split('/'))
				{
					var next = t == null ? roots.FirstOrDefault(r => r.name == n)?.transform : t.Find(n);
					if (next == null)
					{
						next = new GameObject(n, false, false).transform;
						if (t != null) next.SetParentQuiet(t, false);
						else roots.Add(next.gameObject);
					}
					t = next;
				}
				Component added = null;
				foreach (var c in parts.Length > 1 ? parts[1].Split((char[])null, StringSplitOptions.RemoveEmptyEntries) : new string[0])
				{
					if (c.Contains('='))
					{
						// path=value: a value the scene sets on the component named before it, as Assets/PrefabParts.txt sets one.
						if (!Resources.Place(t.gameObject, c)) Resources.Set(added, added, c, false);
						continue;
					}
					added = t.gameObject.AddComponent(Resources.ComponentType(c));
					scripts.AddRange(t.gameObject.components.OfType<MonoBehaviour>().Where(mb => !scripts.Contains(mb)));
					// A serialized array or list that the scene leaves unset is empty, never null.
					foreach (var f in added.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && f.GetValue(added) == null))
						if (f.FieldType.IsArray) f.SetValue(added, Array.CreateInstance(f.FieldType.GetElementType(), 0));
						else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(added, Activator.CreateInstance(f.FieldType));
				}
			}
			foreach (var r in roots)
				foreach (var t in r.GetComponentsInChildren<Transform>(true))
				{
					AddRoot(t.gameObject);
					scripts.AddRange(t.gameObject.components.OfType<MonoBehaviour>().Where(mb => !scripts.Contains(mb)));
				}
			foreach (var mb in scripts)
				if (!mb.destroyed && mb.go.activeInHierarchy) Wake(mb);
		}

		/// <summary>Sends OnApplicationQuit to the scene's behaviours, then destroys every object (kept ones too), as Unity
		/// tears the scene down when the player quits.</summary>
		public static void Quit()
		{
			Broadcast("OnApplicationQuit");
			foreach (var r in Roots().ToArray()) DestroyNow(r);
			PlayerPrefs.Save();
		}

		// ---- instantiate ----

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if ((object)original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var srcGo = original as GameObject ?? (original as Component)?.gameObject;
			if (srcGo == null)
			{
				var copy = (Object)CopyObject(original, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var root = CloneTree(srcGo, map);
			root.name = srcGo.name + "(Clone)";
			foreach (var pair in map.ToArray())
				if (pair.Key is Component sc) CopyFields(sc, pair.Value, map);
			root.transform.position = position ?? srcGo.transform.position;
			root.transform.rotation = rotation ?? srcGo.transform.rotation;
			foreach (var g in map.Values.OfType<GameObject>()) AddRoot(g);
			foreach (var g in root.Walk(false).ToArray())
				foreach (var c in g.components.ToArray())
					if (c is MonoBehaviour mb && !mb.destroyed) Wake(mb);
			return original is GameObject ? root : (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
		{
			var dst = new GameObject(src.name, false, src.transform is RectTransform);
			map[src] = dst;
			dst.activeSelfFlag = src.activeSelfFlag;
			dst.layer = src.layer;
			dst.tag = src.tag;
			var st = src.transform;
			var dt = dst.transform;
			map[st] = dt;
			dt.localPosition = st.localPosition;
			dt.localRotation = st.localRotation;
			dt.localScale = st.localScale;
			foreach (var c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				var n = (Component)New(c.GetType());
				dst.Attach(n);
				map[c] = n;
			}
			foreach (var child in st.children)
				if (!child.destroyed) CloneTree(child.gameObject, map).transform.SetParentQuiet(dt, false);
			return dst;
		}

		static object New(Type t)
		{
			try
			{
				return Activator.CreateInstance(t, true);
			}
			catch (MissingMethodException)
			{
				return RuntimeHelpers.GetUninitializedObject(t);
			}
		}

		static readonly HashSet<Type> bookkeeping = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Transform), typeof(MonoBehaviour), typeof(GameObject) };
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		/// <summary>The fields Unity would copy: every field of engine and plugin types, the serialized ones of the game's.</summary>
		static FieldInfo[] Fields(Type type)
		{
			if (fieldCache.TryGetValue(type, out var f)) return f;
			var list = new List<FieldInfo>();
			for (var t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				if (bookkeeping.Contains(t)) continue;
				var engine = t.Assembly == typeof(Engine).Assembly || t.Assembly.GetName().Name == "Plugins";
				foreach (var fi in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!fi.IsInitOnly && !fi.IsNotSerialized && (engine || fi.IsPublic || fi.IsDefined(typeof(SerializeField), false)))
						list.Add(fi);
			}
			return fieldCache[type] = list.ToArray();
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			foreach (var fi in Fields(src.GetType()))
			{
				var v = CloneValue(fi.GetValue(src), map, out bool skip);
				if (!skip) fi.SetValue(dst, v);
			}
		}

		static object CopyObject(object src, Dictionary<object, object> map)
		{
			var dst = New(src.GetType());
			map[src] = dst;
			CopyFields(src, dst, map);
			return dst;
		}

		/// <summary>A field's value in the copy: objects of the copied tree mapped to their copies, lists and
		/// serializable objects copied, delegates, other collections and plain objects left as the new object made them.</summary>
		static object CloneValue(object v, Dictionary<object, object> map, out bool skip)
		{
			skip = false;
			if (v == null || v is string || v.GetType().IsValueType || v is Type) return v;
			if (map.TryGetValue(v, out var mapped)) return mapped;
			if (v is Object) return v;
			if (v is Delegate) { skip = true; return null; }
			if (v is Array a)
			{
				var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				map[v] = na;
				for (int i = 0; i < a.Length; i++) na.SetValue(CloneValue(a.GetValue(i), map, out _), i);
				return na;
			}
			var type = v.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(type);
				map[v] = nl;
				foreach (var e in (IList)v)
				{
					var ce = CloneValue(e, map, out bool s);
					if (!s) nl.Add(ce);
				}
				return nl;
			}
			if (type.Namespace != null && type.Namespace.StartsWith("System")) { skip = true; return null; }
			var engine = type.Assembly == typeof(Engine).Assembly || type.Assembly.GetName().Name == "Plugins";
			// Unity does not serialize an object of a plain class: the copy keeps what its own initializer made.
			if (!engine && !type.IsSerializable) { skip = true; return null; }
			return CopyObject(v, map);
		}
	}
}
