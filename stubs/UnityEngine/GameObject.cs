// Stand-in for Unity's engine: GameObject, a named node of the scene holding a Transform and components.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>A scene object: name, active flag, tag, layer, and its components (the first one is its Transform).</summary>
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true;
		internal bool inScene;
		Transform tr;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, !Engine.CreatingAsset, false) { }
		internal GameObject(string name, bool inScene, bool rect)
		{
			this.name = name;
			this.inScene = inScene;
			tr = rect ? new RectTransform() : new Transform();
			Attach(tr);
			if (inScene) Engine.AddRoot(this);
		}

		public Transform transform { get { return tr; } }
		public GameObject gameObject { get { return this; } }
		public int layer { get; set; }
		/// <summary>
		/// Any string can be set as a tag in this stub, while Unity reports an error for a tag that
		/// is not defined in the project's tag list.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public bool activeSelf { get { return activeSelfFlag; } }
		public bool activeInHierarchy
		{
			get { return activeSelfFlag && (tr.parent == null || tr.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (value == activeSelfFlag) return;
			bool was = activeInHierarchy;
			activeSelfFlag = value;
			if (was != activeInHierarchy) Engine.ActiveChanged(this, !was);
		}

		internal void Attach(Component c)
		{
			c.go = this;
			components.Add(c);
		}
		internal void ReplaceTransform(Transform t)
		{
			components.Remove(tr);
			components.Insert(0, t);
			t.go = this;
			tr = t;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			if (type == typeof(RectTransform))
			{
				if (tr is RectTransform) return tr;
				var rt = new RectTransform();
				rt.CopyFrom(tr);
				ReplaceTransform(rt);
				return rt;
			}
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			Engine.Added(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (var c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponents<T>() { return Enumerable.ToArray(GetComponents(typeof(T)).Cast<T>()); }
		public Component[] GetComponents(Type type) { return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray(); }

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
		public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			return Walk(includeInactive).Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null);
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
		internal Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			return Walk(includeInactive).SelectMany(g => g.GetComponents(type)).ToArray();
		}
		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
		public Component GetComponentInParent(Type type)
		{
			for (var t = tr; t != null; t = t.parent)
			{
				if (!t.gameObject.activeInHierarchy) continue;
				var c = t.gameObject.GetComponent(type);
				if (c != null) return c;
			}
			return null;
		}
		/// <summary>This object and its descendants, depth first; inactive branches only when asked.</summary>
		internal IEnumerable<GameObject> Walk(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) yield break;
			yield return this;
			foreach (var c in tr.children.ToArray())
				foreach (var g in c.gameObject.Walk(includeInactive)) yield return g;
		}

		/// <summary>Calls the method of that name (private ones too) on every script of the object, as an
		/// animation event or a message does; an error is logged when none has it.</summary>
		public void SendMessage(string methodName)
		{
			bool any = false;
			foreach (var c in components.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed) any |= Engine.Message(mb, methodName, null);
			if (!any) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		/// <summary>The first active scene object of that name, or of that path ("A/B/C", a leading "/" for a root).</summary>
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			if (name.Contains("/"))
			{
				var rooted = name.StartsWith("/");
				var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				foreach (var r in Engine.Roots())
				{
					if (r.name != parts[0] || !r.activeInHierarchy) continue;
					if (parts.Length == 1) return r;
					var t = r.transform.Find(parts[1]);
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				if (rooted) return null;
				foreach (var g in Engine.SceneObjects())
				{
					if (!g.activeInHierarchy || g.transform.parent == null) continue;
					var t = g.transform.Find(name);
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			return Engine.SceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// A tag that is not defined gives an empty array in this stub, unlike Unity, which
			// throws.
			return Engine.SceneObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
		}
	}
}
