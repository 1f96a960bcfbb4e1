using System;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// A weapon's values: one entry per level, from level 1.
	/// </summary>
	[Serializable]
	public class Weapon
	{
		[SerializeField]
		private float[] damage;

		[SerializeField]
		private float[] affectTime;

		[SerializeField]
		private float placeTime;

		public float PlaceTime
		{
			get
			{
				return this.placeTime;
			}
		}

		public float GetDamage(int level)
		{
			return this.damage[level - 1];
		}

		public float GetAffectTime(int level)
		{
			return this.affectTime[level - 1];
		}
	}
}
