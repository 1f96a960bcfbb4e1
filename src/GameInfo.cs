using UnityEngine.Events;
using Game.Unit;

namespace Game
{
	public static class GameInfo
	{
		private class UnityEventInt : UnityEvent<int>
		{
		}

		/// <summary>
		/// Kills for teams 0 and 1.
		/// </summary>
		public static readonly int[] TeamKills = new int[2];

		/// <summary>
		/// Raised with the team whose kills changed.
		/// </summary>
		public static readonly UnityEvent<int> OnScoreChange = new UnityEventInt();

		/// <summary>
		/// The local player's unit.
		/// </summary>
		public static UnitObject PlayerUnit
		{
			get;
			set;
		}
	}
}
