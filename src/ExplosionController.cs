using UnityEngine;

namespace Game
{
	public static class ExplosionController
	{
		public enum ExplosionType
		{
			PickHeal
		}

		/// <summary>
		/// Each type's effect is the prefab "Explosions/<type>" in Resources.
		/// </summary>
		public static void Show(ExplosionType type, Vector3 position)
		{
			UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Explosions/" + type), position, Quaternion.identity);
		}
	}
}
