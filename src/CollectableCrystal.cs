/*
 * Pickup whose only effect on collect is a sound.
 */
using Dordevel;
using Game.Unit;

namespace Game
{
	public class CollectableCrystal : CollectableObject
	{
		public override void Collect(UnitObject unit)
		{
			SoundManager.Play("Shine Collect", false);
		}
	}
}
