using System.Collections.Generic;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// The bullet pool. A bullet stays in use (IsActive) until its trail has faded.
	/// </summary>
	public class BulletController : MonoBehaviour
	{
		[SerializeField]
		private BulletBase bulletPrefab;

		[SerializeField]
		private Transform particlesContainer;

		private readonly List<BulletBase> bullets = new List<BulletBase>();

		public BulletBase GetBullet()
		{
			for (int i = 0; i < this.bullets.Count; i++)
			{
				if (!this.bullets[i].IsActive)
				{
					return this.bullets[i];
				}
			}
			BulletBase bullet = UnityEngine.Object.Instantiate(this.bulletPrefab, base.transform);
			bullet.Init(this, this.particlesContainer);
			this.bullets.Add(bullet);
			return bullet;
		}
	}
}
