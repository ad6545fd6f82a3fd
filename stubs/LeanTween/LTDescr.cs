// Stand-in for the LeanTween tweening plug-in: one tween (what it animates, ease, delay, loops, callbacks).
using System;
using UnityEngine;

public class LTDescr
{
	internal GameObject target;
	internal Func<Vector3> get;
	internal Action<Vector3> set;
	internal Vector3 from, to;
	internal bool rot, done, started, looping, pingPong;
	internal float time, delay, passed, direction = 1f;
	internal int loopCount;
	internal LeanTweenType ease;
	internal Action onStart, onComplete;
	internal Action<float> onUpdate;
	internal Action<float, float> onUpdateRatio;

	public LTDescr setEase(LeanTweenType e) { ease = e; return this; }
	public LTDescr setDelay(float d) { delay = d; return this; }
	public LTDescr setOnStart(Action a) { onStart = a; return this; }
	public LTDescr setOnUpdate(Action<float> a) { onUpdate = a; return this; }
	public LTDescr setOnUpdateRatio(Action<float, float> a) { onUpdateRatio = a; return this; }
	public LTDescr setOnComplete(Action a) { onComplete = a; return this; }
	// Loop counts are passes: a ping-pong there and back is two.
	public LTDescr setLoopPingPong() { looping = pingPong = true; if (loopCount == 0) loopCount = -1; return this; }
	public LTDescr setLoopPingPong(int loops) { looping = pingPong = true; loopCount = loops == -1 ? -1 : loops * 2; return this; }
	public LTDescr setLoopCount(int loops) { looping = true; loopCount = loops; return this; }
	public LTDescr setRepeat(int repeat) { looping = true; loopCount = repeat; return this; }

	// Advances by dt; true when the tween has run all its passes.
	internal bool Step(float dt)
	{
		if (target == null) return true;
		if (delay > 0f)
		{
			delay -= dt;
			if (delay > 0f) return false;
			dt = -delay;
			delay = 0f;
		}
		if (!started)
		{
			started = true;
			if (get != null) from = get();
			if (rot) to = new Vector3(ClosestRot(from.x, to.x), ClosestRot(from.y, to.y), ClosestRot(from.z, to.z));
			if (onStart != null) onStart();
		}
		passed += dt * direction;
		bool end = direction > 0f ? passed >= time - 1e-5f : passed <= 1e-5f;
		passed = Mathf.Clamp(passed, 0f, time);
		float ratio = end ? (direction > 0f ? 1f : 0f) : passed / time;
		Vector3 v = ratio >= 1f ? to : ratio <= 0f ? from : from + (to - from) * Ease(ease, ratio);
		if (set != null) set(v);
		if (onUpdate != null) onUpdate(v.x);
		if (onUpdateRatio != null) onUpdateRatio(v.x, ratio);
		if (!end) return false;
		loopCount--;
		if (pingPong) direction = -direction; else passed = 0f;
		return !looping || loopCount == 0;
	}

	static float ClosestRot(float from, float to)
	{
		float minus = to - 360f, plus = to + 360f, d = Mathf.Abs(to - from);
		if (d < Mathf.Abs(minus - from) && d < Mathf.Abs(plus - from)) return to;
		return Mathf.Abs(minus - from) < Mathf.Abs(plus - from) ? minus : plus;
	}

	static float Ease(LeanTweenType e, float t)
	{
		const float PI = 3.14159265f;
		switch (e)
		{
			case LeanTweenType.easeInQuad: return t * t;
			case LeanTweenType.easeInCubic: return t * t * t;
			case LeanTweenType.easeInOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - Mathf.Pow(-2f * t + 2f, 3f) / 2f;
			case LeanTweenType.easeInOutQuart: return t < 0.5f ? 8f * t * t * t * t : 1f - Mathf.Pow(-2f * t + 2f, 4f) / 2f;
			case LeanTweenType.easeOutQuint: return 1f - Mathf.Pow(1f - t, 5f);
			case LeanTweenType.easeInSine: return 1f - Mathf.Cos(t * PI / 2f);
			case LeanTweenType.easeOutSine: return Mathf.Sin(t * PI / 2f);
			case LeanTweenType.easeInOutSine: return -(Mathf.Cos(PI * t) - 1f) / 2f;
			case LeanTweenType.easeOutElastic: return Mathf.Pow(2f, -10f * t) * Mathf.Sin((t * 10f - 0.75f) * (2f * PI / 3f)) + 1f;
			case LeanTweenType.easeOutBounce:
				if (t < 1f / 2.75f) return 7.5625f * t * t;
				if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
				if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
				t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
			case LeanTweenType.easeSpring:
				return (Mathf.Sin(t * PI * (0.2f + 2.5f * t * t * t)) * Mathf.Pow(1f - t, 2.2f) + t) * (1f + 1.2f * (1f - t));
			default: return t;
		}
	}
}

// The eases src names; linear is the default.
public enum LeanTweenType
{
	linear, easeInQuad, easeInCubic, easeInOutCubic, easeInOutQuart, easeOutQuint,
	easeInSine, easeOutSine, easeInOutSine, easeOutElastic, easeOutBounce, easeSpring
}
