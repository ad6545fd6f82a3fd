// Stand-in for the Unity engine (UnityEngine): animation and particle components as plain data holders; nothing animates or emits.
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
	public class AnimationClip : Object { }
	[Serializable]
	public class AnimationState
	{
		public string name;
		public float speed = 1f;
	}
	public class Animation : Behaviour, IEnumerable
	{
		[SerializeField] List<AnimationState> states = new List<AnimationState>();
		public bool isPlaying;
		public AnimationState this[string name] { get { return states.Find(s => s.name == name); } }
		public void AddClip(AnimationClip clip, string newName) { states.Add(new AnimationState { name = newName }); }
		/// <summary>
		/// Only flags a known name; isPlaying then stays true until Stop, where Unity clears it
		/// when the clip ends.
		/// </summary>
		public bool Play(string name) { if (this[name] == null) return false; return isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public IEnumerator GetEnumerator() { return states.GetEnumerator(); }
	}
	public class Animator : Behaviour
	{
		[NonSerialized] Dictionary<string, float> floats = new Dictionary<string, float>();
		[NonSerialized] HashSet<string> triggers = new HashSet<string>();
		public void SetFloat(string name, float value) { floats[name] = value; }
		public float GetFloat(string name) { float v; return floats.TryGetValue(name, out v) ? v : 0f; }
		public void SetTrigger(string name) { triggers.Add(name); }
	}
	public class StateMachineBehaviour : Object
	{
		public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash) { }
	}
	public class ParticleSystem : Component
	{
		public struct MinMaxCurve
		{
			public float constant;
			public MinMaxCurve(float constant) { this.constant = constant; }
		}
		public struct EmissionModule
		{
			internal ParticleSystem ps;
			public MinMaxCurve rate { get { return ps.emissionRate; } set { ps.emissionRate = value; } }
		}
		public MinMaxCurve emissionRate = new MinMaxCurve(10f);
		public float startRotation;
		public bool isPlaying;
		public EmissionModule emission { get { return new EmissionModule { ps = this }; } }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		/// <summary>
		/// Unity keeps a stopped system alive until its last particles die.
		/// </summary>
		public bool IsAlive() { return isPlaying; }
	}
}
