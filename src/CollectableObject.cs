using UnityEngine;
using Game.Unit;

namespace Game
{
	/// <summary>
	/// A pickup: the first unit whose collider enters its trigger collects it, and it is removed.
	/// </summary>
	public abstract class CollectableObject : MonoBehaviour
	{
		public abstract void Collect(UnitObject unit);

		private void OnTriggerEnter(Collider collider)
		{
			UnitObject unit = collider.GetComponent<UnitObject>();
			if (unit)
			{
				this.Collect(unit);
				// Deactivated at once, so another unit in the same physics step can't collect it too.
				base.gameObject.SetActive(false);
				UnityEngine.Object.Destroy(base.gameObject);
			}
		}
	}
}
