using UnityEngine;
using UnityEngine.Events;

namespace Game
{
	/// <summary>
	/// Anything with a team and health that bullets, grenades and zones can hit. It is alive from
	/// Place until it dies.
	/// </summary>
	public class DestroyableObject : MonoBehaviour
	{
		private class UnityEventDestroyableObjects : UnityEvent<DestroyableObject, DestroyableObject>
		{
		}

		[SerializeField]
		private int team;

		[SerializeField]
		protected float maxHealth = 100f;

		private readonly UnityEvent<DestroyableObject, DestroyableObject> onDie = new UnityEventDestroyableObjects();

		public int Team
		{
			get
			{
				return this.team;
			}
		}

		public bool IsActive
		{
			get;
			private set;
		}

		public float Health
		{
			get;
			private set;
		}

		public virtual float MaxHealth
		{
			get
			{
				return this.maxHealth;
			}
		}

		public Vector3 Center
		{
			get
			{
				return base.transform.position;
			}
		}

		/// <summary>
		/// Raised with the victim and the killer.
		/// </summary>
		public UnityEvent<DestroyableObject, DestroyableObject> OnDie
		{
			get
			{
				return this.onDie;
			}
		}

		public void SetTeam(int team)
		{
			this.team = team;
		}

		public virtual void Init()
		{
			this.Health = this.MaxHealth;
		}

		public void Place(Vector3 position, Vector3 angle)
		{
			base.transform.position = position;
			base.transform.rotation = Quaternion.Euler(angle.x, angle.y, angle.z);
			this.Health = this.MaxHealth;
			this.IsActive = true;
		}

		public void Hit(float damage, DestroyableObject from)
		{
			if (!this.IsActive)
			{
				return;
			}
			this.Health -= damage;
			if (this.Health <= 0f)
			{
				this.Health = 0f;
				this.Die(from);
			}
		}

		public void Heal(float amount, DestroyableObject from, bool overHealth)
		{
			if (!this.IsActive)
			{
				return;
			}
			// Without overHealth the heal stops at the maximum, but takes away none of the health
			// already over it.
			this.Health = overHealth ? this.Health + amount : Mathf.Max(this.Health, Mathf.Min(this.Health + amount, this.MaxHealth));
		}

		public virtual void Die(DestroyableObject from)
		{
			this.IsActive = false;
			this.OnDie.Invoke(this, from);
		}
	}
}
