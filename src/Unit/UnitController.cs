namespace Game.Unit
{
	public class UnitController : DestroyableObject
	{
		public override float MaxHealth
		{
			get
			{
				return base.GetComponent<UnitObject>().UnitParams[UnitParams.ParamType.Health];
			}
		}

		public override void Die(DestroyableObject from)
		{
			base.Die(from);
			// A death by another's hand is a kill for the killer's team.
			if (from && from != this)
			{
				GameInfo.TeamKills[from.Team]++;
				GameInfo.OnScoreChange.Invoke(from.Team);
			}
		}
	}
}
