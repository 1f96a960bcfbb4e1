/*
 * A placed, destroyable area effect that tracks which units are inside its trigger. Init with a
 * position takes the team from the sender and tints its material copies by whether that team is
 * the player's. It also sets weapon, level, health and a lifetime from the weapon's place time.
 * Update counts the lifetime down to Die and scrolls texture offsets. Trigger events keep a set of
 * the targets that pass the subclass filter, raise onNewTarget on entry and drop targets that
 * leave or die.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Game
{
	public class ZoneObject : DestroyableObject
	{
		/// <summary>
		/// UnityEvent&lt;T&gt; is abstract, so a concrete subclass is needed to create the event.
		/// </summary>
		private class UnityEventDestroyableObject : UnityEvent<DestroyableObject>
		{
		}

		[SerializeField]
		private Vector2[] uvOffsetAnimations;

		protected readonly HashSet<DestroyableObject> targets = new HashSet<DestroyableObject>();

		private float time;

		protected readonly UnityEvent<DestroyableObject> onNewTarget = new UnityEventDestroyableObject();

		protected Material[] AnimatedMaterials
		{
			get;
			private set;
		}

		protected DestroyableObject sender;
		protected Weapon Weapon
		{
			get;
			private set;
		}

		protected int Level
		{
			get;
			private set;
		}

		protected virtual bool FriendlyTarget
		{
			get
			{
				return false;
			}
		}

		protected virtual bool EnemyTarget
		{
			get
			{
				return false;
			}
		}

		public override void Init()
		{
			base.Init();
			Renderer[] renderers = base.GetComponentsInChildren<Renderer>();
			AnimatedMaterials = new Material[renderers.Length];
			for (int i = 0; i < AnimatedMaterials.Length; i++)
			{
				// Reading Renderer.material makes a per-renderer copy, so tint and scroll changes
				// stay on this object.
				AnimatedMaterials[i] = renderers[i].material;
			}
			this.targets.Clear();
		}

		public virtual void Init(Vector3 position, Vector3 angle, float health, int level, Weapon weapon, DestroyableObject sender)
		{
			Init();
			SetTeam(sender.Team);
			for (int i = 0; i < AnimatedMaterials.Length; i++)
			{
				AnimatedMaterials[i].color = Data.TeamColors.GetColor(Team == GameInfo.PlayerUnit.UnitController.Team);
			}
			this.Weapon = weapon;
			Level = level;
			maxHealth = health;
			time = weapon.PlaceTime;
			this.sender = sender;
			Place(position, angle);
		}

		protected virtual void Update()
		{
			this.time -= Time.deltaTime;
			if (IsActive && this.time < 0f)
			{
				this.Die(null);
			}
			for (int i = 0; i < this.uvOffsetAnimations.Length; i++)
			{
				// Entry i scrolls material i, and near-zero entries or entries past the material
				// count are skipped. Example: (0.5, 0) moves the texture half a tile per second,
				// in unscaled time.
				if (this.uvOffsetAnimations[i].sqrMagnitude > 1E-05f && i < this.AnimatedMaterials.Length)
				{
					this.AnimatedMaterials[i].mainTextureOffset += this.uvOffsetAnimations[i] * Time.unscaledDeltaTime;
				}
			}
		}

		public override void Die(DestroyableObject from)
		{
			base.Die(from);
			Destroy(base.gameObject);
		}

		/// <summary>
		/// The targets still inside stop calling back, and the material copies made in Init go too.
		/// </summary>
		private void OnDestroy()
		{
			foreach (DestroyableObject target in this.targets)
			{
				target.OnDie.RemoveListener(this.OnTargetDie);
			}
			for (int i = 0; i < this.AnimatedMaterials.Length; i++)
			{
				Destroy(this.AnimatedMaterials[i]);
			}
		}

		private void OnTriggerEnter(Collider collider)
		{
			DestroyableObject target = collider.GetComponent<DestroyableObject>();
			if (target == null)
			{
				DestroyableObjectCollider destroyableObjectCollider = collider.GetComponent<DestroyableObjectCollider>();
				if (destroyableObjectCollider)
				{
					target = destroyableObjectCollider.Object;
				}
			}
			if (target)
			{
				bool isFriend = target.Team == this.Team;
				// A negative zone team takes every target; otherwise the subclass flags choose
				// friends, enemies or both.
				if (this.Team < 0 || (this.FriendlyTarget && isFriend) || (this.EnemyTarget && !isFriend))
				{
					target.OnDie.AddListener(this.OnTargetDie);
					// A target already in the set that enters through another collider is stored
					// once but raises onNewTarget again.
					this.targets.Add(target);
					this.onNewTarget.Invoke(target);
				}
			}
		}

		private void OnTriggerExit(Collider collider)
		{
			DestroyableObject target = collider.GetComponent<DestroyableObject>();
			if (target == null)
			{
				DestroyableObjectCollider destroyableObjectCollider = collider.GetComponent<DestroyableObjectCollider>();
				if (destroyableObjectCollider)
				{
					target = destroyableObjectCollider.Object;
				}
			}
			if (target)
			{
				bool isFriend = target.Team == this.Team;
				if (this.Team < 0 || (this.FriendlyTarget && isFriend) || (this.EnemyTarget && !isFriend))
				{
					target.OnDie.RemoveListener(this.OnTargetDie);
					this.targets.Remove(target);
				}
			}
		}

		private void OnTargetDie(DestroyableObject victim, DestroyableObject killer)
		{
			victim.OnDie.RemoveListener(this.OnTargetDie);
			// Removal waits a frame because subclasses loop over targets and call Hit inside that
			// loop. A kill there raises this handler, and changing the HashSet during the loop
			// would throw.
			base.StartCoroutine(this.RemoveTargetAsync(victim));
		}

		private IEnumerator RemoveTargetAsync(DestroyableObject target)
		{
			yield return null;
			this.targets.Remove(target);
		}
	}
}
