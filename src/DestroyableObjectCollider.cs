using UnityEngine;

namespace Game
{
	/// <summary>
	/// The collider of a part, such as a shield, that belongs to a DestroyableObject.
	/// </summary>
	public class DestroyableObjectCollider : MonoBehaviour
	{
		[SerializeField]
		private DestroyableObject destroyableObject;

		public DestroyableObject Object
		{
			get
			{
				return this.destroyableObject;
			}
		}
	}
}
