// Stand-in for the LeanTween tweening plug-in: a small tweener advanced by a hidden runner object each frame.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LeanTween : MonoBehaviour
{
	static LeanTween runner;
	static readonly List<LTDescr> tweens = new List<LTDescr>();

	void Update()
	{
		float dt = Time.deltaTime;
		foreach (LTDescr t in tweens.ToArray())
		{
			if (t.done || !t.Step(dt)) continue;
			t.done = true;
			tweens.Remove(t);
			if (t.target != null && t.onComplete != null) t.onComplete();
		}
	}

	static LTDescr Add(GameObject go, float time, Func<Vector3> get, Action<Vector3> set, Vector3 to, bool rot = false)
	{
		if (runner == null)
		{
			tweens.Clear();
			GameObject g = new GameObject("~LeanTween");
			DontDestroyOnLoad(g);
			runner = g.AddComponent<LeanTween>();
		}
		LTDescr d = new LTDescr { target = go ?? runner.gameObject, time = time, get = get, set = set, to = to, rot = rot };
		// Nothing caps the count here; LeanTween itself holds 400 tweens by default and logs an
		// error past that.
		tweens.Add(d);
		return d;
	}

	static Vector3 X(float v) { return new Vector3(v, 0, 0); }

	public static LTDescr move(GameObject go, Vector3 to, float time)
	{
		Transform t = go.transform;
		return Add(go, time, () => t.position, v => t.position = v, to);
	}

	public static LTDescr moveLocal(GameObject go, Vector3 to, float time)
	{
		Transform t = go.transform;
		return Add(go, time, () => t.localPosition, v => t.localPosition = v, to);
	}

	public static LTDescr moveLocalX(GameObject go, float to, float time)
	{
		Transform t = go.transform;
		return Add(go, time, () => X(t.localPosition.x), v => { Vector3 p = t.localPosition; p.x = v.x; t.localPosition = p; }, X(to));
	}

	public static LTDescr moveLocalZ(GameObject go, float to, float time)
	{
		Transform t = go.transform;
		return Add(go, time, () => X(t.localPosition.z), v => { Vector3 p = t.localPosition; p.z = v.x; t.localPosition = p; }, X(to));
	}

	public static LTDescr rotate(GameObject go, Vector3 to, float time)
	{
		Transform t = go.transform;
		return Add(go, time, () => t.eulerAngles, v => t.eulerAngles = v, to, true);
	}

	public static LTDescr rotateLocal(GameObject go, Vector3 to, float time)
	{
		Transform t = go.transform;
		return Add(go, time, () => t.localEulerAngles, v => t.localEulerAngles = v, to, true);
	}

	public static LTDescr rotateZ(GameObject go, float to, float time)
	{
		Transform t = go.transform;
		return Add(go, time, () => X(t.eulerAngles.z), v => { Vector3 e = t.eulerAngles; e.z = v.x; t.eulerAngles = e; }, X(to), true);
	}

	public static LTDescr scale(GameObject go, Vector3 to, float time)
	{
		Transform t = go.transform;
		return Add(go, time, () => t.localScale, v => t.localScale = v, to);
	}

	public static LTDescr scaleY(GameObject go, float to, float time)
	{
		Transform t = go.transform;
		return Add(go, time, () => X(t.localScale.y), v => { Vector3 s = t.localScale; s.y = v.x; t.localScale = s; }, X(to));
	}

	// alpha and textAlpha fade the colour of the UI Graphic (Image, Text) on the RectTransform's object.
	public static LTDescr alpha(RectTransform rt, float to, float time) { return GraphicAlpha(rt, to, time); }

	public static LTDescr textAlpha(RectTransform rt, float to, float time) { return GraphicAlpha(rt, to, time); }

	static LTDescr GraphicAlpha(RectTransform rt, float to, float time)
	{
		Graphic g = rt.GetComponent<Graphic>();
		return Add(rt.gameObject, time, () => X(g != null ? g.color.a : 0f), v => { if (g == null) return; Color c = g.color; c.a = v.x; g.color = c; }, X(to));
	}

	public static LTDescr value(GameObject go, float from, float to, float time)
	{
		return Add(go, time, () => X(from), null, X(to));
	}

	public static LTDescr delayedCall(float delay, Action callback) { return delayedCall(null, delay, callback); }

	public static LTDescr delayedCall(GameObject go, float delay, Action callback)
	{
		return Add(go, delay, null, null, Vector3.zero).setOnComplete(callback);
	}

	public static void cancel(GameObject go)
	{
		foreach (LTDescr t in tweens.ToArray())
			if (t.target == go) { t.done = true; tweens.Remove(t); }
	}

	public static bool isTweening(GameObject go)
	{
		foreach (LTDescr t in tweens)
			if (t.target == go) return true;
		return false;
	}
}
