/*
 * A zone that heals every friendly unit inside it each physics step and is destroyed when it dies.
 * The weapon's damage value is used as heal per second.
 */
using UnityEngine;

namespace Game
{
	public class HealSpotObject : ZoneObject
	{
		protected override bool FriendlyTarget
		{
			get
			{
				return true;
			}
		}

		public override void Init()
		{
			base.Init();
		}

		private void FixedUpdate()
		{
			if (this.IsActive)
			{
				foreach (DestroyableObject target in this.targets)
				{
					target.Heal(this.Weapon.GetDamage(base.Level) * Time.deltaTime, this.sender, false);
				}
			}
		}

		public override void Die(DestroyableObject from)
		{
			base.Die(from);
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
