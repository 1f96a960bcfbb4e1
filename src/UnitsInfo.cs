using System;
using UnityEngine;

namespace Data
{
	public class UnitsInfo
	{
		/// <summary>
		/// A unit's values: health has one entry per level, from level 1.
		/// </summary>
		[Serializable]
		public class Unit
		{
			[SerializeField]
			private float[] health;

			[SerializeField]
			private float moveSpeed;

			public float MoveSpeed
			{
				get
				{
					return this.moveSpeed;
				}
			}

			public float GetHealth(int level)
			{
				return this.health[level - 1];
			}
		}
	}
}
