/*
 * Pickup that adds its bonus to the collecting unit's parameters, raising their multipliers until
 * UnitParams.Refresh finds the bonus time over.
 */
using UnityEngine;
using Game.Unit;

namespace Game
{
	public class CollectableBonus : CollectableObject
	{
		[SerializeField]
		private UnitParams.Bonus bonus;

		public override void Collect(UnitObject unit)
		{
			unit.UnitParams.AddBonus(this.bonus);
		}
	}
}
