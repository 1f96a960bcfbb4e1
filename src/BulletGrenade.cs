/*
 * A physics-driven grenade. Its LaunchInit replaces the base setup, so there is no start-point
 * overlap check and no five-second Hide. The Rigidbody gets the launch velocity and a random spin,
 * and Explode is scheduled after timeToExplode. Collisions count bounces and explode early on
 * enough bounces or on touching a damageable enemy. Explode either spawns a damage zone or damages
 * everything in a sphere, then calls the base Hit with no target for the effect and Hide.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
	[RequireComponent(typeof(Rigidbody))]
	public class BulletGrenade : BulletBase
	{
		[Range(0f, 30f)]
		[SerializeField]
		private float timeToExplode = 5f;

		[SerializeField]
		[Range(0f, 100f)]
		private int bouncesToExplode = 1;

		[SerializeField]
		[Range(1f, 10f)]
		private float explosionRadius = 1f;

		[SerializeField]
		private ZoneObject damageObject;

		private Rigidbody body;

		private int bouncesCount;

		protected override void LaunchInit(Vector3 startPos, int level, int senderTeam, float speed, float range, DestroyableObject sender = null)
		{
			this.body = base.GetComponent<Rigidbody>();
			this.bouncesCount = 0;
			base.CancelInvoke();
			this.IsActive = true;
			this.sender = sender;
			this.speed = speed;
			this.level = level;
			this.senderTeam = senderTeam;
			this.range = range;
			this.startPosition = startPos;
			base.Invoke("Explode", this.timeToExplode);
			base.transform.position = startPos;
			base.transform.rotation = UnityEngine.Random.rotation;
			// velocity was set by the base Launch before it called this method.
			this.body.velocity = this.velocity;
			// Each axis spins at a whole number from -90 to 89, since the int Random.Range
			// excludes the top value.
			this.body.angularVelocity = new Vector3(UnityEngine.Random.Range(-90, 90), UnityEngine.Random.Range(-90, 90), UnityEngine.Random.Range(-90, 90));
			this.trail.Clear();
			this.trail.transform.position = startPos;
			this.trail.gameObject.SetActive(true);
			base.gameObject.SetActive(true);
			this.firstMove = true;
		}

		protected override void FixedUpdate()
		{
			// The Rigidbody moves the grenade, so each step only drags the trail along.
			this.trail.transform.position = base.transform.position;
		}

		private void OnCollisionEnter(Collision collision)
		{
			if (!this.IsActive)
			{
				return;
			}
			DestroyableObject target = collision.gameObject.GetComponent<DestroyableObject>();
			if (target == null)
			{
				DestroyableObjectCollider destroyableObjectCollider = collision.gameObject.GetComponent<DestroyableObjectCollider>();
				if (destroyableObjectCollider)
				{
					target = destroyableObjectCollider.Object;
				}
			}
			// Contact with anything but the sender counts as a bounce. Example: with
			// bouncesToExplode 1, the first bounce leaves the count at 1 and the second makes it
			// 2, which explodes.
			if (target == null || target != this.sender)
			{
				this.bouncesCount++;
			}
			if (this.bouncesCount > this.bouncesToExplode || (target && (this.senderTeam == -1 || this.senderTeam != target.Team)))
			{
				this.Explode();
			}
		}

		protected virtual void Explode()
		{
			// Stops the timed Explode so it cannot fire again after an early one.
			base.CancelInvoke();
			if (this.damageObject)
			{
				// The zone takes its team from the sender, so this path needs a sender, and the
				// zone gets health 1. Hit with no target then only shows the effect and hides the
				// grenade.
				UnityEngine.Object.Instantiate(this.damageObject, base.transform.position, Quaternion.identity).Init(base.transform.position, Vector3.zero, 1f, this.level, this.weapon, this.sender);
				this.Hit(null, base.transform.position);
				return;
			}
			Collider[] colliders = Physics.OverlapSphere(base.transform.position, this.explosionRadius, 5121);
			// A target with several part colliders in the radius is damaged once.
			HashSet<DestroyableObject> damaged = new HashSet<DestroyableObject>();
			for (int i = 0; i < colliders.Length; i++)
			{
				DestroyableObject destroyableObject;
				// ColliderToTarget skips the sender and same-team parts on layer 12; the null
				// check drops walls and other colliders without a target.
				if (this.ColliderToTarget(colliders[i], out destroyableObject) && destroyableObject != null && damaged.Add(destroyableObject))
				{
					destroyableObject.Hit(this.weapon.GetDamage(this.level), this.sender);
				}
			}
			this.Hit(null, base.transform.position);
		}
	}
}
