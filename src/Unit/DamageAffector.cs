using UnityEngine;

namespace Game.Unit
{
	/// <summary>
	/// Hurts its target each physics step by the weapon's damage per second.
	/// </summary>
	public class DamageAffector : Affector
	{
		protected override void Apply()
		{
			this.Target.Hit(this.Weapon.GetDamage(this.Level) * Time.fixedDeltaTime, this.Sender);
		}
	}
}
