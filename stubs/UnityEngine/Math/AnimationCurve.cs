// Stand-in for the Unity engine (UnityEngine): an animation curve, which src only declares.
using System;

namespace UnityEngine
{
	[Serializable]
	public class AnimationCurve { }
}
