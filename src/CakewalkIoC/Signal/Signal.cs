using System;
using System.Collections.Generic;

namespace CakewalkIoC.Signal
{
	/// <summary>
	/// Listeners are called in the order they were added, once per AddListener; one removed during
	/// a dispatch is not called after it.
	/// </summary>
	public abstract class BaseSignal<TListener> where TListener : Delegate
	{
		readonly List<TListener> listeners = new List<TListener>();

		public void AddListener(TListener listener)
		{
			listeners.Add(listener);
		}

		public void RemoveListener(TListener listener)
		{
			listeners.Remove(listener);
		}

		protected void Call(Action<TListener> call)
		{
			foreach (TListener listener in listeners.ToArray())
				if (listeners.Contains(listener))
					call(listener);
		}
	}

	public class Signal : BaseSignal<Action>
	{
		public void Dispatch()
		{
			Call(l => l());
		}
	}

	public class Signal<T> : BaseSignal<Action<T>>
	{
		public void Dispatch(T a)
		{
			Call(l => l(a));
		}
	}

	public class Signal<T, U> : BaseSignal<Action<T, U>>
	{
		public void Dispatch(T a, U b)
		{
			Call(l => l(a, b));
		}
	}

	public class Signal<T, U, V> : BaseSignal<Action<T, U, V>>
	{
		public void Dispatch(T a, U b, V c)
		{
			Call(l => l(a, b, c));
		}
	}
}
