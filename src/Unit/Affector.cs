/*
 * A timed effect attached to a target. Init must run before Unity's Start: it parents the effect
 * under the target, listens for the target's death and sets the end time from the weapon's affect
 * time at the given level. Start then raises OnStart and calls Apply once per physics step until
 * that time. After that it raises OnFinish, waits for the particles to die out and destroys
 * itself. If the target dies first, Stop cuts this short.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace Game.Unit
{
	public abstract class Affector : MonoBehaviour
	{
		[SerializeField]
		private UnityEvent onStart = new UnityEvent();

		[SerializeField]
		private UnityEvent onFinish = new UnityEvent();

		private float endTime;

		[SerializeField]
		private ParticleSystem particles;

		protected DestroyableObject Target
		{
			get;
			private set;
		}

		protected DestroyableObject Sender
		{
			get;
			private set;
		}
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

		public UnityEvent OnStart
		{
			get
			{
				return this.onStart;
			}
		}

		public UnityEvent OnFinish
		{
			get
			{
				return this.onFinish;
			}
		}

		protected virtual bool ReadyToDestroy
		{
			get
			{
				return this.particles == null || this.particles.particleCount == 0;
			}
		}

		public void Init(DestroyableObject target, int level, Weapon weapon, DestroyableObject sender)
		{
			this.Target = target;
			this.Sender = sender;
			this.Level = level;
			this.Weapon = weapon;
			if (base.transform.parent != target.transform)
			{
				base.transform.SetParent(target.transform, false);
			}
			target.OnDie.AddListener(this.OnTargetDie);
			// Example: fixedTime 10 and an affect time of 3 give an endTime of 13.
			this.endTime = Time.fixedTime + weapon.GetAffectTime(level);
			if (this.particles)
			{
				// Turning off emission on finish lets the particles already alive fade out, and
				// ReadyToDestroy waits for that.
				this.OnFinish.AddListener(delegate
				{
					ParticleSystem[] particleSystems = this.particles.GetComponentsInChildren<ParticleSystem>();
					for (int i = 0; i < particleSystems.Length; i++)
					{
						ParticleSystem.EmissionModule emission = particleSystems[i].emission;
						emission.enabled = false;
					}
				});
			}
		}

		private IEnumerator Start()
		{
			WaitForFixedUpdate waitForFixedUpdate = new WaitForFixedUpdate();
			this.OnStart.Invoke();
			while (Time.fixedTime < this.endTime)
			{
				this.Apply();
				yield return waitForFixedUpdate;
			}
			this.OnFinish.Invoke();
			yield return new WaitUntil(() => ReadyToDestroy);
			UnityEngine.Object.Destroy(base.gameObject);
		}

		private void OnTargetDie(DestroyableObject victim, DestroyableObject killer)
		{
			this.Stop();
		}

		private void OnDestroy()
		{
			this.Target.OnDie.RemoveListener(this.OnTargetDie);
		}

		private void Stop()
		{
			// Unlike a normal finish, this destroys the effect at once without waiting for the
			// particles.
			base.StopAllCoroutines();
			this.OnFinish.Invoke();
			UnityEngine.Object.Destroy(base.gameObject);
		}

		/// <summary>
		/// Hook for subclasses, called once per physics step while the effect lasts.
		/// </summary>
		protected virtual void Apply()
		{
		}
	}
}
