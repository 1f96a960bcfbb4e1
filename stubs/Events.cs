// Stand-in for UnityEngine.Events: runtime listeners only.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	public abstract class UnityEventBase<TAction> where TAction : Delegate
	{
		protected readonly List<TAction> calls = new List<TAction>();
		public void AddListener(TAction call) => calls.Add(call);
		public void RemoveListener(TAction call) => calls.RemoveAll(c => c.Equals(call));
	}

	[Serializable]
	public class UnityEvent : UnityEventBase<UnityAction>
	{
		public void Invoke() => Array.ForEach(calls.ToArray(), c => c());
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>>
	{
		public void Invoke(T0 arg0) => Array.ForEach(calls.ToArray(), c => c(arg0));
	}

	[Serializable]
	public class UnityEvent<T0, T1> : UnityEventBase<UnityAction<T0, T1>>
	{
		public void Invoke(T0 arg0, T1 arg1) => Array.ForEach(calls.ToArray(), c => c(arg0, arg1));
	}
}
