/*
 * Moves a projectile each physics step and turns what it runs into along its path into weapon
 * damage. Launch sets either a fixed direction or a target to chase. LaunchInit then resets state
 * and hits at once anything already touching the start point; otherwise it shows the bullet with a
 * five-second lifetime. FixedUpdate raycasts each step, and ColliderToTarget and Hit decide what
 * counts. The trail lives outside the bullet so it can fade after Hide.
 */
using Default.Utils;
using DG.Tweening;
using UnityEngine;

namespace Game
{
	public class BulletBase : MonoBehaviour
	{
		[SerializeField]
		protected AudioClip sound;

		[SerializeField]
		protected ExplosionController.ExplosionType explosionType;

		[SerializeField]
		protected TrailRenderer trail;

		protected Vector3 velocity;

		protected int senderTeam;

		public bool IsActive
		{
			get;
			protected set;
		}

		protected DestroyableObject target;
		protected bool targetFollow;

		protected bool firstMove;

		protected DestroyableObject sender;

		protected float range;

		protected Vector3 startPosition;

		protected Weapon weapon;

		[SerializeField]
		protected bool stopOnHit = true;

		protected int level = 1;

		protected float speed = 300f;

		/// <summary>
		/// The trail is moved under the shared container so switching off the bullet does not
		/// switch it off too.
		/// </summary>
		public virtual void Init(BulletController bulletController, Transform particlesContainer)
		{
			this.trail.gameObject.SetActive(false);
			this.trail.transform.parent = particlesContainer;
		}

		protected virtual void FixedUpdate()
		{
			// The first physics step after launch does not move the bullet; it only puts the trail
			// on it.
			if (this.firstMove)
			{
				this.firstMove = false;
				this.trail.transform.position = base.transform.position;
				return;
			}
			if (this.targetFollow)
			{
				// A homing bullet re-aims at the target's transform position every step and keeps
				// the launch speed.
				this.velocity = (this.target.transform.position - base.transform.position).normalized * this.speed;
			}
			// Example: speed 300 and a 0.02 s step give a 6 unit move per step.
			Vector3 moveVector = this.velocity * Time.fixedDeltaTime;
			// When stopOnHit is false a hit does not stop the step, so the bullet keeps flying
			// through targets.
			if (this.CheckStepHit(moveVector) && this.stopOnHit)
			{
				return;
			}
			base.transform.position += moveVector;
			this.trail.transform.position = base.transform.position;
			// Range is the straight distance from the launch point, not the length of the path
			// flown.
			if ((base.transform.position - this.startPosition).magnitude > this.range)
			{
				this.Hide();
			}
		}

		public virtual void Hide()
		{
			base.gameObject.SetActive(false);
			// The trail is hidden after twice its fade time, counted in unscaled time, and only
			// then is IsActive cleared.
			DOVirtual.DelayedCall(this.trail.time * 2f, this.HideTrail, true);
		}

		private void HideTrail()
		{
			if (this.trail != null)
			{
				this.trail.gameObject.SetActive(false);
			}
			this.IsActive = false;
		}

		public virtual void Launch(Vector3 startPos, Vector3 direction, int level, int senderTeam, float speed, float range, Weapon weapon, DestroyableObject sender = null)
		{
			this.weapon = weapon;
			this.targetFollow = false;
			base.transform.forward = direction;
			this.velocity = direction.normalized * speed;
			this.LaunchInit(startPos, level, senderTeam, speed, range, sender);
		}

		public virtual void Launch(Vector3 startPos, DestroyableObject target, int level, int senderTeam, float speed, float range, Weapon weapon, DestroyableObject sender = null)
		{
			this.weapon = weapon;
			this.targetFollow = true;
			this.target = target;
			base.transform.LookAt(this.target.Center);
			this.velocity = (this.target.Center - startPos).normalized * speed;
			this.LaunchInit(startPos, level, senderTeam, speed, range, sender);
		}

		protected virtual void LaunchInit(Vector3 startPos, int level, int senderTeam, float speed, float range, DestroyableObject sender = null)
		{
			// Drops a pending Hide left from an earlier launch of this same object.
			base.CancelInvoke();
			this.IsActive = true;
			this.sender = sender;
			this.speed = speed;
			this.level = level;
			this.senderTeam = senderTeam;
			this.range = range;
			this.startPosition = startPos;
			// A ray that starts inside a collider does not report it, so a small overlap check at
			// the start point catches targets already touching the muzzle. The sender and a layer
			// 12 part of the sender's team are skipped. The first other match is hit, and the
			// bullet is never shown.
			Collider[] colliders = Physics.OverlapSphere(startPos, 0.05f, 5121);
			if (colliders != null && colliders.Length > 0)
			{
				for (int i = 0; i < colliders.Length; i++)
				{
					DestroyableObject destroyableObject = colliders[i].GetComponent<DestroyableObject>();
					if (destroyableObject == null)
					{
						DestroyableObjectCollider destroyableObjectCollider = colliders[i].GetComponent<DestroyableObjectCollider>();
						if (destroyableObjectCollider)
						{
							destroyableObject = destroyableObjectCollider.Object;
						}
					}
					if (destroyableObject != null && destroyableObject != sender && (destroyableObject.gameObject.layer != 12 || destroyableObject.Team != senderTeam))
					{
						this.Hit(destroyableObject, startPos);
						return;
					}
				}
			}
			base.Invoke("Hide", 5f);
			base.transform.position = startPos;
			base.transform.forward = this.velocity;
			this.trail.Clear();
			this.trail.transform.position = startPos;
			this.trail.gameObject.SetActive(true);
			base.gameObject.SetActive(true);
			this.firstMove = true;
		}

		protected virtual bool Hit(DestroyableObject target, Vector3 point)
		{
			if (!this.IsActive)
			{
				return false;
			}
			// The effect shows and a stopping bullet hides on any hit, even one that deals no
			// damage.
			ExplosionController.Show(this.explosionType, point);
			this.trail.transform.position = point;
			if (this.stopOnHit)
			{
				this.Hide();
			}
			// A sender team of -1 damages every team; otherwise only other teams take damage, and
			// only then is true returned.
			if (target && (this.senderTeam == -1 || this.senderTeam != target.Team))
			{
				target.Hit(this.weapon.GetDamage(this.level), this.sender);
				return true;
			}
			return false;
		}

		protected bool CheckStepHit(Vector3 moveVector)
		{
			// RaycastAll returns hits in no set order, so they are sorted before the first
			// accepted collider is taken.
			RaycastHit[] raycastHits = Physics.RaycastAll(base.transform.position, moveVector, moveVector.magnitude, 5121, QueryTriggerInteraction.Ignore);
			if (raycastHits != null && raycastHits.Length > 0)
			{
				Utils.SortRaycastResult(raycastHits);
				for (int i = 0; i < raycastHits.Length; i++)
				{
					DestroyableObject obj;
					if (this.ColliderToTarget(raycastHits[i].collider, out obj))
					{
						this.Hit(obj, raycastHits[i].point);
						return true;
					}
				}
			}
			return false;
		}

		protected bool ColliderToTarget(Collider collider, out DestroyableObject target)
		{
			// The object is looked up on the collider first, then through a part collider. For a
			// part on layer 12, the sender's team lets the bullet pass by returning false. Another
			// team still stops the bullet, but with a null target, so no damage is dealt.
			target = collider.GetComponent<DestroyableObject>();
			if (target == null)
			{
				DestroyableObjectCollider destroyableObjectCollider = collider.GetComponent<DestroyableObjectCollider>();
				if (destroyableObjectCollider)
				{
					target = destroyableObjectCollider.Object;
				}
				if (target && collider.gameObject.layer == 12)
				{
					if (target.Team == this.senderTeam)
					{
						return false;
					}
					target = null;
				}
			}
			// The sender never counts as a hit, so the bullet flies through it. A collider with no
			// target, such as a wall, always counts, even when there is no sender.
			return target == null || target != this.sender;
		}
	}
}
