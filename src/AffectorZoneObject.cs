/*
 * A zone that, when an allowed target enters its trigger, spawns a copy of the affector prefab on
 * that target and passes it the zone's level, weapon and sender. The serialized friend and enemy
 * flags feed the base class's target filter. With affectOnce the zone dies after its first target,
 * and dying spawns an optional explosion effect.
 */
using UnityEngine;
using Game.Unit;

namespace Game
{
	public class AffectorZoneObject : ZoneObject
	{
		[SerializeField]
		private Affector affector;

		[SerializeField]
		private GameObject explosionPrefab;

		[SerializeField]
		private bool affectOnce = true;

		[SerializeField]
		private bool friendlyTarget = true;

		[SerializeField]
		private bool enemyTarget = true;

		protected override bool FriendlyTarget
		{
			get
			{
				return this.friendlyTarget;
			}
		}

		protected override bool EnemyTarget
		{
			get
			{
				return this.enemyTarget;
			}
		}

		private void Awake()
		{
			this.onNewTarget.AddListener(this.OnNewTarget);
			this.OnDie.AddListener(this.OnDieExplosion);
		}

		private void OnNewTarget(DestroyableObject target)
		{
			UnityEngine.Object.Instantiate(this.affector, target.transform).Init(target, base.Level, this.Weapon, this.sender);
			if (this.affectOnce)
			{
				this.Die(target);
			}
		}

		private void OnDieExplosion(DestroyableObject victim, DestroyableObject killer)
		{
			if (this.explosionPrefab)
			{
				// Random.Range with ints excludes the top value, so the yaw is a whole degree from
				// -180 to 179.
				UnityEngine.Object.Instantiate(this.explosionPrefab, base.transform.position, Quaternion.Euler(0f, UnityEngine.Random.Range(-180, 180), 0f));
			}
		}
	}
}
