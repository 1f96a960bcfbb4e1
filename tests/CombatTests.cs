/*
 * Checks combat: bullets, grenades, fire and heal zones, affector zones and timed effects. Each
 * test plays time with Engine.Play and asserts on health, active state and what is left in the
 * scene. The constructor resets the engine and makes a team-0 unit at the origin the player. Tests
 * build targets, prefabs and weapons with the Scene and Engine helpers, and set private fields by
 * name with Engine.Set. Units start at 100 health, so the 70s asserted below are one hit from the
 * 30-damage weapon.
 */
using Data;
using Example;
using Game;
using Game.Unit;
using UnityEngine;
using Xunit;

// The engine stand-in is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	public class CombatTests
	{
		private class Marker : MonoBehaviour
		{
		}

		private readonly UnitController player;

		/// <summary>
		/// xUnit makes a new instance for each test, so each test gets its own weapon; its 30 is
		/// what takes an enemy from 100 to 70.
		/// </summary>
		private readonly Weapon weapon = Scene.Weapon(30f);

		public CombatTests()
		{
			// Reset has to run before the player unit is made, or the unit would be cleared along
			// with the last test's objects.
			Engine.Reset();
			GameInfo.PlayerUnit = Scene.Unit(0, Vector3.zero);
			this.player = GameInfo.PlayerUnit.UnitController;
		}

		/// <summary>
		/// Fires straight along +z from (0, 0, z), from the player's team and with the player as
		/// sender. Unless a weapon is given, it uses the shared 30-damage one. It returns the same
		/// bullet so a caller can keep it.
		/// </summary>
		private T Launch<T>(T bullet, float z, float speed, float range = 100f, Weapon weapon = null) where T : BulletBase
		{
			bullet.Launch(new Vector3(0f, 0f, z), new Vector3(0f, 0f, 1f), 1, this.player.Team, speed, range, weapon ?? this.weapon, this.player);
			return bullet;
		}

		// Still shown after the first span of frames, hidden after the second.
		private static void AssertHidesBetween(Component shown, float before, float after)
		{
			// The two spans are played one after the other, so 'after' counts from the end of
			// 'before', not from the start.
			Engine.Play(before);
			Assert.True(shown.gameObject.activeSelf);
			Engine.Play(after);
			Assert.False(shown.gameObject.activeSelf);
		}

		private static BulletGrenade Grenade(BulletController grenades, string field = null, object value = null)
		{
			BulletGrenade grenade = (BulletGrenade)grenades.GetBullet();
			// A pooled grenade that is handed out again already has its collider, so this check
			// keeps it from getting a second one.
			if (!grenade.GetComponent<SphereCollider>())
			{
				grenade.gameObject.AddComponent<SphereCollider>();
			}
			if (field != null)
			{
				Engine.Set(grenade, field, value);
			}
			return grenade;
		}

		private static T Zone<T>(float radius) where T : ZoneObject
		{
			// The asset is given a trigger sphere of the given radius and a Renderer for the team
			// tint. The returned component is either instantiated by Place or handed to a grenade
			// as the object it leaves behind.
			GameObject prefab = Engine.Asset("Zone");
			SphereCollider trigger = prefab.AddComponent<SphereCollider>();
			trigger.radius = radius;
			trigger.isTrigger = true;
			prefab.AddComponent<Renderer>();
			return prefab.AddComponent<T>();
		}

		private static T Place<T>(T prefab, Vector3 position, Weapon weapon, DestroyableObject sender) where T : ZoneObject
		{
			// The zone is instantiated at the position with no rotation and then initialised there
			// with a zero direction.
			T zone = Object.Instantiate(prefab, position, Quaternion.identity);
			zone.Init(position, Vector3.zero, 1f, 1, weapon, sender);
			return zone;
		}

		[Fact]
		public void BulletDamagesTheNearestEnemyInItsPath()
		{
			UnitController far = Scene.Unit(1, new Vector3(0f, 0f, 12f)).UnitController;
			UnitController near = Scene.Unit(1, new Vector3(0f, 0f, 6f)).UnitController;
			// At speed 1000 the bullet covers 100 units in 0.1 s, past both enemies at z=6 and
			// z=12, yet only the nearer one loses 30.
			this.Launch(Scene.Bullets<BulletBase>().GetBullet(), 0f, 1000f);
			Engine.Play(0.1f);
			Assert.Equal(70f, near.Health);
			Assert.Equal(100f, far.Health);
		}

		[Fact]
		public void BulletFliesThroughItsSenderAndSparesTeammates()
		{
			UnitController enemy = Scene.Unit(1, new Vector3(0f, 0f, 10f)).UnitController;
			BulletController bullets = Scene.Bullets<BulletBase>();
			Vector3 behind = new Vector3(0f, 0f, -3f);
			// Launched from z=-3 toward the enemy, so the sender standing at the origin is in its
			// path and must come through unhurt.
			bullets.GetBullet().Launch(behind, enemy, 1, 0, 50f, 100f, this.weapon, this.player);
			Engine.Play(0.5f);
			Assert.Equal(70f, enemy.Health);
			UnitController mate = Scene.Unit(0, new Vector3(0f, 0f, 5f)).UnitController;
			// This time a teammate stands at z=5 between the shot and the enemy; both must keep
			// their health.
			bullets.GetBullet().Launch(behind, enemy, 1, 0, 50f, 100f, this.weapon, this.player);
			Engine.Play(0.5f);
			Assert.Equal(100f, mate.Health);
			Assert.Equal(70f, enemy.Health);
			Assert.Equal(100f, this.player.Health);
		}

		[Fact]
		public void LayerTwelvePartStopsBulletsUnharmedForEnemiesAndLetsThemPassForTeammates()
		{
			UnitController enemy = Scene.Unit(1, new Vector3(0f, 0f, 10f)).UnitController;
			GameObject shield = new GameObject("Shield");
			shield.layer = 12;
			shield.transform.position = new Vector3(0f, 0f, 5f);
			shield.AddComponent<SphereCollider>();
			DestroyableObjectCollider part = shield.AddComponent<DestroyableObjectCollider>();
			Engine.Set(part, "destroyableObject", enemy);
			BulletController bullets = Scene.Bullets<BulletBase>();
			// The shield part at z=5 belongs to the enemy, so this shot stops there and the enemy
			// stays at 100.
			this.Launch(bullets.GetBullet(), 0f, 50f);
			Engine.Play(0.5f);
			Assert.Equal(100f, enemy.Health);
			// A shot with no sender, from z=2, is stopped by the shield too.
			bullets.GetBullet().Launch(new Vector3(0f, 0f, 2f), new Vector3(0f, 0f, 1f), 1, 0, 50f, 100f, this.weapon);
			Engine.Play(0.5f);
			Assert.Equal(100f, enemy.Health);
			// Once the part belongs to the player's side, the next shot passes it and takes the
			// enemy to 70.
			Engine.Set(part, "destroyableObject", this.player);
			this.Launch(bullets.GetBullet(), 0f, 50f);
			Engine.Play(0.5f);
			Assert.Equal(70f, enemy.Health);
		}

		[Fact]
		public void BulletHidesAtItsRangeOrAfterFiveSecondsAndIsHandedOutAgainOnceItsTrailFades()
		{
			BulletController bullets = Scene.Bullets<BulletBase>();
			// A range of 5 at speed 50 is covered in 0.1 s, so the bullet is hidden by 0.2 s.
			BulletBase first = this.Launch(bullets.GetBullet(), 2f, 50f, 5f);
			Engine.Play(0.2f);
			Assert.False(first.gameObject.activeSelf);
			BulletBase slow = this.Launch(bullets.GetBullet(), 2f, 1f);
			// The hidden bullet is not handed out again straight away, so a new one comes back.
			Assert.NotSame(first, slow);
			Engine.Play(0.3f);
			// 0.5 s after its launch, the first bullet is handed out again.
			Assert.Same(first, this.Launch(bullets.GetBullet(), 2f, 50f, 5f));
			// At speed 1 the 100-unit range would take 100 s, so it is the five-second limit that
			// hides it, between 4.9 s and 5.1 s after launch.
			AssertHidesBetween(slow, 4.6f, 0.2f);
		}

		[Fact]
		public void GrenadeExplodesOnTouchingAnEnemyDamagingWhatIsInItsRadius()
		{
			UnitController enemy = Scene.Unit(1, new Vector3(0f, 0f, 10f)).UnitController;
			UnitController far = Scene.Unit(1, new Vector3(0f, 0f, 14f)).UnitController;
			GameObject part = new GameObject("Part");
			part.transform.position = enemy.Center;
			part.AddComponent<SphereCollider>();
			// The part stands at the enemy's centre and belongs to the enemy. Touching it is what
			// sets off the grenade launched from z=2 at speed 10.
			Engine.Set(part.AddComponent<DestroyableObjectCollider>(), "destroyableObject", enemy);
			BulletGrenade grenade = this.Launch(Grenade(Scene.Bullets<BulletGrenade>()), 2f, 10f);
			Engine.Play(1f);
			Assert.Equal(70f, enemy.Health);
			// The unit at z=14 is outside the blast, so it keeps its 100 health.
			Assert.Equal(100f, far.Health);
			Assert.False(grenade.gameObject.activeSelf);
		}

		[Fact]
		public void GrenadeExplodesOnTheBounceAfterBouncesToExplodeNotCountingItsSenderOrWhenItsFuseRunsOut()
		{
			GameObject wall = new GameObject("Wall");
			wall.transform.position = new Vector3(0f, 0f, 6f);
			wall.AddComponent<SphereCollider>();
			BulletController grenades = Scene.Bullets<BulletGrenade>();
			// Launched from z=2 at speed 10 toward the wall at z=6, it is still out at 0.8 s and
			// gone by 1.1 s.
			AssertHidesBetween(this.Launch(Grenade(grenades), 2f, 10f), 0.8f, 0.3f);
			// At speed 0 it never touches anything, so only its 0.5 s fuse can hide it, which
			// happens between 0.4 s and 0.6 s.
			AssertHidesBetween(this.Launch(Grenade(grenades, "timeToExplode", 0.5f), -3f, 0f), 0.4f, 0.2f);
		}

		[Fact]
		public void FireZoneLeftByAGrenadeHurtsTheEnemiesInsideEachSecondUntilItExpires()
		{
			UnitController enemy = Scene.Unit(1, new Vector3(0f, 0f, 4f)).UnitController;
			UnitController other = Scene.Unit(1, new Vector3(0f, 0f, -1f)).UnitController;
			BulletGrenade grenade = Grenade(Scene.Bullets<BulletGrenade>(), "timeToExplode", 0.1f);
			Engine.Set(grenade, "damageObject", Zone<FireObject>(3f));
			// The grenade stays at z=2 and its fire has radius 3. The enemy at z=4 is inside, and
			// about 80 after 1.1 s means one 20-damage tick. The player at the origin is inside
			// too but on the fire's own team.
			this.Launch(grenade, 2f, 0f, 100f, Scene.Weapon(20f, 1f, 2f));
			Engine.Play(1.1f);
			Assert.InRange(enemy.Health, 79f, 81f);
			Assert.Equal(100f, this.player.Health);
			// One dies in the fire and comes back; the other is inside when the fire goes out. Their
			// later deaths must not reach the gone zone.
			other.Hit(100f, null);
			other.Place(other.Center, Vector3.zero);
			Engine.Play(1.1f);
			// Health is read after the zone's 2 s life is over; half a second more must bring no
			// further damage.
			float health = enemy.Health;
			Engine.Play(0.5f);
			Assert.Equal(health, enemy.Health);
			Assert.Empty(Object.FindObjectsOfType<FireObject>());
			other.Hit(100f, null);
			enemy.Hit(100f, null);
			Assert.False(other.IsActive || enemy.IsActive);
		}

		[Fact]
		public void HealSpotHealsTheFriendsInsideEachSecond()
		{
			UnitController enemy = Scene.Unit(1, new Vector3(0f, 0f, 2f)).UnitController;
			this.player.Hit(50f, null);
			enemy.Hit(50f, null);
			// With radius 3 at the origin, the heal spot covers both units, but after 1 s it has
			// healed only the player, by about 20.
			Place(Zone<HealSpotObject>(3f), Vector3.zero, Scene.Weapon(20f, 1f, 5f), this.player);
			Engine.Play(1f);
			Assert.InRange(this.player.Health, 69f, 71f);
			Assert.Equal(50f, enemy.Health);
		}

		[Fact]
		public void ZoneLivesForItsPlaceTimeTintedByWhetherItIsOnThePlayersTeam()
		{
			// Units are kept far from both zones, so only lifetime and tint are tested. Weapon's
			// third value, 0.5, makes both zones gone between 0.4 s and 0.6 s.
			UnitController enemy = Scene.Unit(1, new Vector3(0f, 0f, 50f)).UnitController;
			HealSpotObject prefab = Zone<HealSpotObject>(1f);
			Weapon weapon = Scene.Weapon(0f, 1f, 0.5f);
			HealSpotObject ours = Place(prefab, new Vector3(20f, 0f, 0f), weapon, this.player);
			HealSpotObject theirs = Place(prefab, new Vector3(-20f, 0f, 0f), weapon, enemy);
			Assert.Equal(TeamColors.GetColor(true), ours.GetComponent<Renderer>().material.color);
			Assert.Equal(TeamColors.GetColor(false), theirs.GetComponent<Renderer>().material.color);
			Engine.Play(0.4f);
			Assert.True(ours);
			Engine.Play(0.2f);
			Assert.False(ours);
			Assert.False(theirs);
		}

		[Fact]
		public void AffectorZoneGivesItsFirstTargetATimedEffectAndDiesWithItsExplosion()
		{
			UnitController enemy = Scene.Unit(1, new Vector3(0f, 0f, 2f)).UnitController;
			AffectorZoneObject zone = Zone<AffectorZoneObject>(3f);
			Engine.Set(zone, "affector", Engine.Asset("Burn").AddComponent<DamageAffector>());
			Engine.Set(zone, "explosionPrefab", Engine.Asset("Explosion").AddComponent<Marker>().gameObject);
			// The zone is made to pick an enemy, so the unit at z=2, inside radius 3, becomes its
			// target.
			Engine.Set(zone, "friendlyTarget", false);
			zone = Place(zone, Vector3.zero, Scene.Weapon(20f, 0.5f, 5f), this.player);
			Engine.Play(0.1f);
			Assert.False(zone);
			// After 0.1 s there is one explosion and one effect instance, and that instance sits
			// on the enemy.
			Assert.Single(Object.FindObjectsOfType<Marker>());
			Assert.Single(Object.FindObjectsOfType<DamageAffector>());
			Assert.Single(enemy.GetComponentsInChildren<DamageAffector>());
			Engine.Play(1f);
			// Over the next second the effect takes about 10 and then removes itself.
			Assert.InRange(enemy.Health, 89f, 91f);
			Assert.Empty(Object.FindObjectsOfType<DamageAffector>());
		}

		[Fact]
		public void EffectEndsOnceItsParticlesFadeOrAtOnceWhenItsTargetDies()
		{
			UnitController enemy = Scene.Unit(1, new Vector3(0f, 0f, 5f)).UnitController;
			GameObject prefab = Engine.Asset("Burn");
			DamageAffector burn = prefab.AddComponent<DamageAffector>();
			// The effect is given particles, so it waits for them to fade after its time has run.
			Engine.Set(burn, "particles", prefab.AddComponent<ParticleSystem>());
			DamageAffector effect = Object.Instantiate(burn, enemy.transform);
			effect.Init(enemy, 1, Scene.Weapon(20f, 0.5f), this.player);
			Engine.Play(1f);
			// Still present after 1 s and gone by 1.6 s.
			Assert.True(effect);
			Engine.Play(0.6f);
			Assert.False(effect);
			effect = Object.Instantiate(burn, enemy.transform);
			// A 1000-damage effect kills the enemy within 0.2 s, and the effect must go with it at
			// once.
			effect.Init(enemy, 1, Scene.Weapon(1000f, 5f), this.player);
			Engine.Play(0.2f);
			Assert.False(enemy.IsActive);
			Assert.False(effect);
		}
	}
}
