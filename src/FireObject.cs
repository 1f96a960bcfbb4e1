/*
 * A burning zone that damages every enemy inside it each physics step. The damage is scaled by the
 * step, so the weapon damage acts as a rate per second.
 */
using UnityEngine;

namespace Game
{
	public class FireObject : ZoneObject
	{
		[SerializeField]
		private ParticleSystem particles;

		private Vector2 materialOffset;

		protected override bool EnemyTarget
		{
			get
			{
				return true;
			}
		}

		private void FixedUpdate()
		{
			if (this.IsActive)
			{
				foreach (DestroyableObject target in this.targets)
				{
					target.Hit(this.Weapon.GetDamage(base.Level) * Time.deltaTime, this.sender);
				}
			}
		}

		public override void Die(DestroyableObject from)
		{
			base.Die(from);
			// After the base Die, a zone with particles turns off their emission; one without
			// particles is destroyed here.
			if (this.particles)
			{
				ParticleSystem.EmissionModule emission = this.particles.emission;
				emission.enabled = false;
			}
			else
			{
				UnityEngine.Object.Destroy(base.gameObject);
			}
		}
	}
}
