// Stand-in for the Unity engine (UnityEngine): Coroutine and the yield instructions src uses.
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait { Frame, Seconds, EndOfFrame, Routine }
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal Wait wait;
		internal double until;
		internal int frame;
		internal bool done;
		Coroutine waiter;

		internal void Stop() { done = true; MonoBehaviour.running.Remove(this); }

		// Runs the routine up to its next yield and records what it waits for.
		internal void Step()
		{
			while (!done)
			{
				if (!routine.MoveNext())
				{
					Stop();
					if (waiter != null && !waiter.done) waiter.Step();
					return;
				}
				object y = routine.Current;
				frame = Time.frameCount;
				if (y is IEnumerator) y = owner.StartCoroutine((IEnumerator)y);
				if (y is Coroutine)
				{
					Coroutine c = (Coroutine)y;
					if (c.done) continue;
					c.waiter = this;
					wait = Wait.Routine;
				}
				else if (y is WaitForSeconds) { wait = Wait.Seconds; until = Time.t + ((WaitForSeconds)y).seconds; }
				else wait = y is WaitForEndOfFrame ? Wait.EndOfFrame : Wait.Frame;
				return;
			}
		}

		// Resumes the coroutines that are due in this phase of the frame.
		internal static void Resume(bool endOfFrame)
		{
			foreach (Coroutine c in MonoBehaviour.running.ToArray())
			{
				if (c.done) continue;
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.Stop(); continue; }
				bool due = endOfFrame ? c.wait == Wait.EndOfFrame
					: c.frame < Time.frameCount && (c.wait == Wait.Frame || (c.wait == Wait.Seconds && Time.t >= c.until));
				if (due) c.Step();
			}
		}
	}
}
