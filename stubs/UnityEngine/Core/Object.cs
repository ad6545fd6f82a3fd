// Stand-in for the Unity engine (UnityEngine): Object — names, Unity's null semantics, Instantiate (deep copy), Destroy, FindObjectOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	/// <summary>
	/// Base of engine objects: its null semantics treat a destroyed object as null, and Instantiate
	/// copies a GameObject tree by reflection.
	/// </summary>
	public class Object
	{
		string objName;
		internal bool destroyed;

		public string name { get { return GetName(); } set { SetName(value); } }
		internal virtual string GetName() { return objName; }
		internal virtual void SetName(string v) { objName = v; }
		public override string ToString() { return destroyed ? "null" : name + " (" + GetType().FullName + ")"; }
		public override bool Equals(object o) { return (o == null || o is Object) && this == (Object)o; }
		public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }

		static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public static implicit operator bool(Object o) { return Alive(o); }
		public static bool operator ==(Object a, Object b)
		{
			if (ReferenceEquals(a, b)) return true;
			if (ReferenceEquals(a, null)) return !Alive(b);
			if (ReferenceEquals(b, null)) return !Alive(a);
			return false;
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static void Destroy(Object obj, float t = 0f)
		{
			if (Alive(obj)) FrameLoop.pendingDestroy.Add(new KeyValuePair<Object, double>(obj, Time.t + t));
		}
		internal virtual void Kill() { destroyed = true; }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject g = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
			if (g == null) return;
			Transform r = g.transform;
			while (r.parentT != null) r = r.parentT;
			r.gameObject.scene = -1;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			T[] r = FindObjectsOfType<T>();
			return r.Length > 0 ? r[0] : null;
		}
		/// <summary>
		/// Only components on active scene objects are searched; unlike Unity, asking for
		/// GameObject or any other non-component type always gives an empty array.
		/// </summary>
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var r = new List<T>();
			foreach (GameObject g in GameObject.all)
				if (g.activeInHierarchy)
					foreach (Component c in g.comps)
						if (c is T && !c.destroyed) r.Add((T)(Object)c);
			return r.ToArray();
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, false, Vector3.zero, Quaternion.identity); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, true, position, rotation); }

		static Object Clone(Object original, bool place, Vector3 pos, Quaternion rot)
		{
			if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (src == null)
			{
				Object o = (Object)original.MemberwiseClone();
				o.name = original.name + "(Clone)";
				return o;
			}
			var map = new Dictionary<object, object>();
			GameObject copy = CopyTree(src, map);
			foreach (KeyValuePair<object, object> p in new List<KeyValuePair<object, object>>(map))
				if (p.Key is Component) CopyFields(p.Key, p.Value, p.Key.GetType(), map, true, 0);
			copy.name = src.name + "(Clone)";
			Transform t = copy.transform;
			t.localPosition = place ? pos : src.transform.position;
			t.localRotation = place ? rot : src.transform.rotation;
			copy.asset = false;
			copy.Refresh();
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
		{
			GameObject g = new GameObject(src.name, true);
			map[src] = g;
			g.tag = src.tag; g.layer = src.layer; g.selfActive = src.selfActive;
			foreach (Component c in src.comps)
			{
				if (c is Transform) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				g.Attach(n);
				if (c is Behaviour) ((Behaviour)n).on = ((Behaviour)c).on;
				map[c] = n;
			}
			if (src.transform is RectTransform) g.ReplaceTransform();
			Transform st = src.transform, dt = g.transform;
			map[st] = dt;
			if (st is RectTransform) CopyFields(st, dt, typeof(RectTransform), map, true, 0);
			dt.lp = st.lp; dt.lr = st.lr; dt.ls = st.ls;
			foreach (Transform ch in st.children)
			{
				GameObject cg = CopyTree(ch.gameObject, map);
				cg.asset = false;
				cg.transform.parentT = dt;
				dt.children.Add(cg.transform);
			}
			return g;
		}

		static readonly Type[] core = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(object), typeof(ValueType) };

		static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map, bool component, int depth)
		{
			for (Type t = type; t != null && Array.IndexOf(core, t) < 0; t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (f.IsInitOnly || f.IsNotSerialized) continue;
					if (!engine && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
					object v;
					if (CopyValue(f.GetValue(src), map, engine, depth, out v)) f.SetValue(dst, v);
				}
			}
		}

		static bool CopyValue(object v, Dictionary<object, object> map, bool engine, int depth, out object r)
		{
			r = v;
			// A null list, array or serializable-class field stays null in the clone; Unity's
			// serialized copy gives an empty list or array, or a new instance, instead.
			if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return true;
			object m;
			if (v is Object) { if (map.TryGetValue(v, out m)) r = m; return true; }
			if (v is Delegate)
			{
				if (!engine) return false;
				Delegate d = null;
				foreach (Delegate one in ((Delegate)v).GetInvocationList())
					d = Delegate.Combine(d, one.Target != null && map.TryGetValue(one.Target, out m) ? Delegate.CreateDelegate(one.GetType(), m, one.Method) : one);
				r = d;
				return true;
			}
			Type t = v.GetType();
			if (t.IsArray)
			{
				Array a = (Array)v, b = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) { object e; if (CopyValue(a.GetValue(i), map, engine, depth, out e)) b.SetValue(e, i); }
				r = b;
				return true;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList b = (IList)Activator.CreateInstance(t);
				foreach (object x in (IList)v) { object e; CopyValue(x, map, engine, depth, out e); b.Add(e); }
				r = b;
				return true;
			}
			// A struct is copied whole, so object references inside it keep pointing at the
			// original's objects, where Unity remaps them into the cloned hierarchy.
			if (t.IsValueType) return true;
			if ((t.Attributes & TypeAttributes.Serializable) != 0 && depth < 7 && !(v is IDictionary))
			{
				object n = RuntimeHelpers.GetUninitializedObject(t);
				ConstructorInfo ci = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				if (ci != null) ci.Invoke(n, null);
				CopyFields(v, n, t, map, false, depth + 1);
				r = n;
				return true;
			}
			return engine;
		}
	}
}
