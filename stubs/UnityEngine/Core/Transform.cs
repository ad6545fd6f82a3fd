// Stand-in for the Unity engine (UnityEngine): Transform tree (local/world position, rotation, scale) and RectTransform data.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space { World, Self }

	public class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();
		internal Vector3 lp, ls = Vector3.one;
		internal Quaternion lr = Quaternion.identity;

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }
		public Vector3 position
		{
			get { return parentT == null ? lp : parentT.TransformPoint(lp); }
			set { lp = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return parentT == null ? lr : parentT.rotation * lr; }
			set { lr = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { lr = Quaternion.Euler(value); } }
		/// <summary>
		/// This stub multiplies scales axis by axis and ignores any rotation between parent and
		/// child. Unity derives lossyScale from the world matrix, so the two differ under rotated
		/// parents with non-uniform scale.
		/// </summary>
		public Vector3 lossyScale { get { return parentT == null ? ls : Vector3.Scale(parentT.lossyScale, ls); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			p = lp + lr * Vector3.Scale(ls, p);
			return parentT == null ? p : parentT.TransformPoint(p);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (parentT != null) p = parentT.InverseTransformPoint(p);
			return Div(Quaternion.Inverse(lr) * (p - lp), ls);
		}
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }
		static Vector3 Div(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
		}

		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self) lr = lr * q; else rotation = q * rotation;
		}
		public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle), Space.Self); }
		public void Rotate(Vector3 axis, float angle) { lr = lr * Quaternion.AngleAxis(angle, axis); }
		public void LookAt(Vector3 worldPosition)
		{
			Vector3 d = worldPosition - position;
			if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, Vector3.up);
		}

		public Transform parent { get { return parentT; } set { SetParent(value); } }
		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, parentT)) return;
			for (Transform t = p; t != null; t = t.parentT)
				if (t == this) { Debug.LogError("Cannot make a Transform a child of itself"); return; }
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			bool wasActive = go.activeInHierarchy;
			Transform root = this;
			while (root.parentT != null) root = root.parentT;
			if (parentT != null) parentT.children.Remove(this);
			parentT = p;
			if (p != null) p.children.Add(this);
			else go.scene = root.go.scene;
			if (worldPositionStays)
			{
				position = wp;
				rotation = wr;
				ls = p == null ? ws : Div(ws, p.lossyScale);
			}
			if (wasActive != go.activeInHierarchy) go.Refresh();
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				Transform next = null;
				foreach (Transform ch in t.children) if (ch.go.name == part) { next = ch; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}
		public void SetAsFirstSibling() { Move(0); }
		public void SetAsLastSibling() { Move(-1); }
		void Move(int i)
		{
			if (parentT == null) return;
			parentT.children.Remove(this);
			parentT.children.Insert(i < 0 ? parentT.children.Count : i, this);
		}
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}

	public sealed class RectTransform : Transform
	{
		public enum Axis { Horizontal, Vertical }
		public Vector2 sizeDelta;
		// The local position in the plane, anchors at the parent's centre.
		public Vector2 anchoredPosition { get { return new Vector2(localPosition.x, localPosition.y); } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }
		/// <summary>
		/// This stub always centres the rect on the transform, as a pivot of 0.5, 0.5 would, and
		/// sizes it from sizeDelta alone. Unity offsets it by the RectTransform's pivot and also
		/// sizes it from the anchors.
		/// </summary>
		public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }
		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			if (axis == Axis.Horizontal) sizeDelta.x = size; else sizeDelta.y = size;
		}
		public void GetWorldCorners(Vector3[] corners)
		{
			Rect r = rect;
			corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin, 0));
			corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax, 0));
			corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax, 0));
			corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin, 0));
		}
	}
}
