/*
 * Wraps GetComponent, GetComponentInChildren and Transform.Find so that every lookup ends in
 * Found. Found logs an error naming the asking component's type (or "Find" when there is none),
 * the thing sought and the object searched, then returns the result unchanged. Path lookups
 * resolve the child first and check for the component only once that child exists.
 */
using UnityEngine;

namespace RGCommon
{
	/// <summary>
	/// Looks up components and children by "a/b/c" paths below an object. A miss is logged, naming
	/// the component that asked, and gives null.
	/// </summary>
	public static class Find
	{
		public static T ComponentOnGameObject<T>(Component component) where T : Component
		{
			return Found(component.GetComponent<T>(), component, component.gameObject, typeof(T).Name);
		}

		public static T ComponentOnGameObject<T>(GameObject gameObject) where T : Component
		{
			// There is no context here, so a miss is logged under the name Find.
			return Found(gameObject.GetComponent<T>(), null, gameObject, typeof(T).Name);
		}

		public static T ComponentOnGameObject<T>(Component context, GameObject gameObject) where T : Component
		{
			return Found(gameObject.GetComponent<T>(), context, gameObject, typeof(T).Name);
		}

		public static T ComponentInChildren<T>(Component component) where T : Component
		{
			return Found(component.GetComponentInChildren<T>(), component, component.gameObject, typeof(T).Name + " in children");
		}

		public static T ComponentOnChild<T>(Component context, string path) where T : Component
		{
			return ComponentOnChild<T>(context, context.gameObject, path);
		}

		public static T ComponentOnChild<T>(Component context, GameObject parent, string path) where T : Component
		{
			GameObject child = ChildByName(context, parent, path);
			return child == null ? null : ComponentOnGameObject<T>(context, child);
		}

		public static GameObject ChildByName(Component context, string path)
		{
			return ChildByName(context, context.gameObject, path);
		}

		public static GameObject ChildByName(Component context, GameObject parent, string path)
		{
			Transform child = parent.transform;
			// The path is searched one level per name: for example, "Arm/Hand" looks for Arm under
			// the parent, then for Hand under Arm.
			foreach (string name in path.Split('/'))
			{
				child = child.Find(name);
				// The first missing name stops the walk; the log names the whole path and the
				// starting parent, not the name that failed.
				if (child == null)
					return Found<GameObject>(null, context, parent, "child " + path);
			}
			return child.gameObject;
		}

		static T Found<T>(T found, Component context, GameObject on, string what) where T : Object
		{
			if (found == null)
				Debug.LogError(string.Format("{0}: no {1} on {2}", context != null ? context.GetType().Name : "Find", what, on.name));
			return found;
		}
	}
}
