using UnityEngine;

namespace Data
{
	public static class TeamColors
	{
		public static Color GetColor(bool friendly)
		{
			return friendly ? new Color(0.2f, 0.6f, 1f) : new Color(1f, 0.25f, 0.2f);
		}
	}
}
