using System;
using UnityEngine;

namespace Default.Utils
{
	public static class Utils
	{
		/// <summary>
		/// Nearest hit first.
		/// </summary>
		public static void SortRaycastResult(RaycastHit[] hits)
		{
			Array.Sort(hits, (a, b) => a.distance.CompareTo(b.distance));
		}
	}

	public class ValuePair<TKey, TValue>
	{
		public ValuePair(TKey key, TValue value)
		{
			this.Key = key;
			this.Value = value;
		}

		public TKey Key
		{
			get;
			private set;
		}

		public TValue Value
		{
			get;
			private set;
		}
	}

	/// <summary>
	/// The clock that every client shares. There is no server to set it by here, so it is UTC
	/// now.
	/// </summary>
	public static class SynchronizedTime
	{
		public static DateTime Time
		{
			get
			{
				return DateTime.UtcNow;
			}
		}
	}
}
