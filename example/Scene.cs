using System;
using System.Linq;
using Data;
using Game;
using Game.UI;
using Game.Unit;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	/// <summary>
	/// The host's part: prefabs and scene objects made in code, their fields set as the editor would.
	/// </summary>
	public static class Scene
	{
		public static Weapon Weapon(float damage, float affectTime = 1f, float placeTime = 1f)
		{
			Weapon weapon = new Weapon();
			Engine.Set(weapon, "damage", new[] { damage });
			Engine.Set(weapon, "affectTime", new[] { affectTime });
			Engine.Set(weapon, "placeTime", placeTime);
			return weapon;
		}

		/// <summary>
		/// A unit of 100 health on layer 10, alive at the position.
		/// </summary>
		public static UnitObject Unit(int team, Vector3 position)
		{
			GameObject prefab = Engine.Asset("Unit");
			prefab.layer = 10;
			prefab.AddComponent<SphereCollider>().radius = 1f;
			UnitObject unit = prefab.AddComponent<UnitObject>();
			UnitsInfo.Unit info = new UnitsInfo.Unit();
			Engine.Set(info, "health", new[] { 100f });
			Engine.Set(unit, "unit", info);
			Engine.Set(prefab.GetComponent<UnitController>(), "team", team);
			unit = UnityEngine.Object.Instantiate(unit);
			unit.UnitController.Place(position, Vector3.zero);
			return unit;
		}

		/// <summary>
		/// A bullet pool whose bullets' trails fade in 0.1 s.
		/// </summary>
		public static BulletController Bullets<T>() where T : BulletBase
		{
			GameObject prefab = Engine.Asset("Bullet");
			GameObject trail = new GameObject("Trail");
			trail.transform.SetParent(prefab.transform);
			TrailRenderer trailRenderer = trail.AddComponent<TrailRenderer>();
			trailRenderer.time = 0.1f;
			T bullet = prefab.AddComponent<T>();
			Engine.Set(bullet, "trail", trailRenderer);
			BulletController pool = new GameObject("Bullets").AddComponent<BulletController>();
			Engine.Set(pool, "bulletPrefab", bullet);
			Engine.Set(pool, "particlesContainer", new GameObject("Particles").transform);
			return pool;
		}

		/// <summary>
		/// The HUD's ScoreCounter, its Texts and separator named after its fields.
		/// </summary>
		public static ScoreCounter Hud(float seconds, Action<bool> onTimeEnd)
		{
			ScoreCounter hud = new GameObject("HUD").AddComponent<ScoreCounter>();
			foreach (string field in new[] { "leftText", "rightText", "minutes", "seconds" })
			{
				Engine.Set(hud, field, new GameObject(field).AddComponent<Text>());
			}
			Engine.Set(hud, "seporator", new GameObject("seporator"));
			hud.Init(seconds, onTimeEnd);
			return hud;
		}

		public static GameObject Find(string name)
		{
			return UnityEngine.Object.FindObjectsOfType<Transform>().First(t => t.gameObject.name == name).gameObject;
		}

		public static string Text(string name)
		{
			return Scene.Find(name).GetComponent<Text>().text;
		}
	}
}
