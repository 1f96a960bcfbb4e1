using System;
using Game;
using Game.Unit;
using UnityEngine;

namespace Example
{
	/// <summary>
	/// The player's bullets fire at an enemy until it dies; the HUD keeps the score.
	/// </summary>
	public static class Program
	{
		public static void Main()
		{
			GameInfo.PlayerUnit = Scene.Unit(0, Vector3.zero);
			UnitController player = GameInfo.PlayerUnit.UnitController;
			UnitController enemy = Scene.Unit(1, new Vector3(0f, 0f, 20f)).UnitController;
			BulletController bullets = Scene.Bullets<BulletBase>();
			Weapon weapon = Scene.Weapon(30f);
			Scene.Hud(120f, null);
			GameInfo.OnScoreChange.AddListener(team => Console.WriteLine("score " + Scene.Text("leftText") + " : " + Scene.Text("rightText")));

			float health = enemy.Health;
			Console.WriteLine("enemy health " + health);
			while (health > 0f)
			{
				bullets.GetBullet().Launch(player.Center, enemy, 1, player.Team, 50f, 100f, weapon, player);
				Engine.Play(0.5f);
				if (enemy.Health != health)
				{
					health = enemy.Health;
					Console.WriteLine("enemy health " + health);
				}
			}
		}
	}
}
