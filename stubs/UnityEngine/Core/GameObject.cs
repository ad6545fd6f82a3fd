// Stand-in for the Unity engine (UnityEngine): GameObject — holds components, active state, scene membership, Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// The GameObject holds its components and active state, and refreshes components and children
	/// down the tree when it is activated, deactivated or destroyed.
	/// </summary>
	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> all = new List<GameObject>();
		internal readonly List<Component> comps = new List<Component>();
		internal bool selfActive = true, asset, dying;
		internal int scene;
		Transform tr;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		internal GameObject(string name, bool asset)
		{
			this.name = name;
			this.asset = asset;
			scene = UnityEngine.SceneManagement.SceneManager.handle;
			Attach(new Transform());
			all.Add(this);
		}

		public Transform transform { get { return tr; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any string is accepted here; Unity throws for a tag that is not defined in its tag list.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public bool activeSelf { get { return selfActive; } }
		public bool activeInHierarchy
		{
			get { return !destroyed && !dying && selfActive && !asset && (tr.parentT == null || tr.parentT.gameObject.activeInHierarchy); }
		}
		// Active as a scene object would be; true inside a prefab asset too (Unity's lookups work on prefabs).
		internal bool Active
		{
			get { return !destroyed && !dying && selfActive && (tr.parentT == null || tr.parentT.gameObject.Active); }
		}

		public void SetActive(bool value)
		{
			if (selfActive == value || destroyed) return;
			selfActive = value;
			Refresh();
		}

		internal void Refresh()
		{
			foreach (Component c in comps.ToArray()) c.Sync();
			foreach (Transform ch in tr.children.ToArray()) ch.gameObject.Refresh();
		}

		internal void Attach(Component c)
		{
			c.go = this;
			comps.Add(c);
			if (c is Transform) tr = (Transform)c;
		}

		internal void ReplaceTransform()
		{
			RectTransform r = new RectTransform();
			r.go = this;
			r.lp = tr.lp; r.lr = tr.lr; r.ls = tr.ls;
			r.parentT = tr.parentT;
			r.children.AddRange(tr.children);
			foreach (Transform ch in r.children) ch.parentT = r;
			if (r.parentT != null) r.parentT.children[r.parentT.children.IndexOf(tr)] = r;
			comps[comps.IndexOf(tr)] = r;
			tr.destroyed = true;
			tr = r;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			if (type == typeof(RectTransform) || type == typeof(Transform))
			{
				if (type == typeof(RectTransform) && !(tr is RectTransform)) ReplaceTransform();
				return tr;
			}
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type need in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (need != null && !need.IsAbstract && GetComponent(need) == null) AddComponent(need);
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			c.Sync();
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in comps) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public T[] GetComponents<T>()
		{
			var r = new List<T>();
			foreach (Component c in comps) if (c is T && !c.destroyed) r.Add((T)(object)c);
			return r.ToArray();
		}
		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			T[] r = GetComponentsInChildren<T>(includeInactive);
			return r.Length > 0 ? r[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var r = new List<T>();
			Collect(r, includeInactive);
			return r.ToArray();
		}
		void Collect<T>(List<T> r, bool inactive)
		{
			if (!inactive && !Active) return;
			r.AddRange(GetComponents<T>());
			foreach (Transform ch in tr.children) ch.gameObject.Collect(r, inactive);
		}
		public T GetComponentInParent<T>()
		{
			for (Transform t = tr; t != null; t = t.parentT)
			{
				if (!t.gameObject.Active) continue;
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		/// <summary>
		/// Only whole names are compared here; Unity also resolves paths such as "Parent/Child"
		/// through the hierarchy.
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject g in all) if (g.activeInHierarchy && g.name == name) return g;
			return null;
		}

		internal override void Kill()
		{
			if (destroyed || dying) return;
			dying = true;
			Refresh();
			KillTree();
			if (tr.parentT != null) tr.parentT.children.Remove(tr);
		}
		void KillTree()
		{
			foreach (Component c in comps.ToArray()) c.Finish();
			foreach (Transform ch in tr.children.ToArray()) { ch.gameObject.dying = true; ch.gameObject.KillTree(); }
			destroyed = true;
			all.Remove(this);
		}
	}
}
