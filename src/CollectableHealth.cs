using UnityEngine;
using Dordevel;
using Game.Unit;

namespace Game
{
	public class CollectableHealth : CollectableObject
	{
		[SerializeField]
		private float health;

		[SerializeField]
		private bool owerHealth;

		public override void Collect(UnitObject unit)
		{
			// With owerHealth set, the heal may go past maximum health.
			unit.UnitController.Heal(this.health, null, this.owerHealth);
			ExplosionController.Show(ExplosionController.ExplosionType.PickHeal, base.transform.position);
			SoundManager.Play("success-03", false);
		}
	}
}
