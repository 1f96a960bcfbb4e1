/*
 * Checks unit-side behaviour: pickups, healing, stat bonuses, the unit renderer's hide delay, the
 * respawn timer and the score HUD. Each test resets the engine, zeroes both teams' kill counts and
 * makes a team-0 unit at the origin the player. Bonus expiry and the score countdown follow
 * wall-clock time rather than played time, so those tests sleep the thread before they play or
 * refresh.
 */
using System.Collections.Generic;
using System.Threading;
using Example;
using Game;
using Game.UI;
using Game.Unit;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class UnitTests
	{
		private const UnitParams.ParamType Health = UnitParams.ParamType.Health;

		private readonly UnitObject unit;

		public UnitTests()
		{
			Engine.Reset();
			// The kill counts are zeroed here so that the score checks start from 0 to 0.
			GameInfo.TeamKills[0] = GameInfo.TeamKills[1] = 0;
			this.unit = GameInfo.PlayerUnit = Scene.Unit(0, Vector3.zero);
		}

		private static T Pickup<T>() where T : CollectableObject
		{
			GameObject prefab = Engine.Asset("Pickup");
			prefab.AddComponent<SphereCollider>().isTrigger = true;
			// Placed at the origin, where the player stands, so the trigger overlaps on the first
			// physics step.
			return Object.Instantiate(prefab.AddComponent<T>(), Vector3.zero, Quaternion.identity);
		}

		private static UnitParams.Bonus Bonus(float health, float time)
		{
			UnitParams.ParamValue value = new UnitParams.ParamValue { Type = Health, Value = health };
			// A bonus with a single health value. Its time is in seconds, and those tests check it
			// against wall-clock time.
			return new UnitParams.Bonus { Values = new[] { value }, Time = time };
		}

		[Fact]
		public void BonusPickupStacksItsBonusOntoTheUnitUntilItsTimeHasPassed()
		{
			CollectableBonus pickup = Pickup<CollectableBonus>();
			// A 0.5 health bonus lifts health from 100 to 150 and uses up the pickup.
			Engine.Set(pickup, "bonus", Bonus(0.5f, 0.5f));
			Engine.Play(0.04f);
			Assert.Equal(150f, this.unit.UnitParams[Health]);
			Assert.False(pickup);
			// The bonus ends in real time, so the thread sleeps past its 0.5 s before a short
			// play.
			Thread.Sleep(600);
			Engine.Play(0.02f);
			Assert.Equal(100f, this.unit.UnitParams[Health]);
		}

		[Fact]
		public void CrystalPickupPlaysItsSound()
		{
			Pickup<CollectableCrystal>();
			Engine.Play(0.04f);
			AudioSource sound = Assert.Single(Object.FindObjectsOfType<AudioSource>());
			Assert.Equal("Shine Collect", sound.clip.name);
			Assert.True(sound.isPlaying);
		}

		[Fact]
		public void HealthPickupHealsShowsItsEffectAndPlaysItsSoundOnce()
		{
			this.unit.UnitController.Hit(50f, null);
			CollectableHealth pickup = Pickup<CollectableHealth>();
			Engine.Set(pickup, "health", 30f);
			// A second team-0 unit stands on the pickup as well. Heal, effect and sound must still
			// come once, and health goes 50 + 30 = 80.
			Scene.Unit(0, Vector3.zero);
			Engine.Play(0.04f);
			Assert.Equal(80f, this.unit.UnitController.Health);
			Assert.NotNull(Scene.Find("PickHeal"));
			Assert.Equal("success-03", Assert.Single(Object.FindObjectsOfType<AudioSource>()).clip.name);
			Assert.False(pickup);
		}

		[Fact]
		public void HealStopsAtMaximumHealthUnlessOverHealthAndNeverHealsTheDead()
		{
			UnitController controller = this.unit.UnitController;
			controller.Hit(30f, null);
			// 100 - 30 = 70, and a plain heal of 50 stops at 100.
			controller.Heal(50f, null, false);
			Assert.Equal(100f, controller.Health);
			// Overheal reaches 150, and a later plain heal neither pushes it higher nor drops it
			// back.
			controller.Heal(50f, null, true);
			controller.Heal(10f, null, false);
			Assert.Equal(150f, controller.Health);
			controller.Die(null);
			// After death even an overheal leaves health at 150.
			controller.Heal(10f, null, true);
			Assert.Equal(150f, controller.Health);
		}

		[Fact]
		public void UnitParamsAreInitialTimesMultiplierPlusAdditiveWithBonusesAddingUpUntilTheyExpire()
		{
			UnitParams stats = this.unit.UnitParams;
			stats.SetMultiplier(Health, 2f);
			stats.SetAdditive(Health, 10f);
			// 100 × 2 + 10 = 210. Damage, left untouched, reads 1.
			Assert.Equal(210f, stats[Health]);
			Assert.Equal(1f, stats[UnitParams.ParamType.Damage]);
			stats.AddBonus(Bonus(0.5f, 0.3f));
			stats.AddBonus(Bonus(0.5f, 10f));
			// The two 0.5 bonuses take 210 to 310.
			Assert.Equal(310f, stats[Health]);
			Thread.Sleep(400);
			stats.Refresh();
			// After 0.4 s the 0.3 s bonus has expired and only one remains, giving 260.
			Assert.Equal(260f, stats[Health]);
			stats.SetMultiplier(Health, 1.0000005f);
			stats.SetAdditive(Health, 5E-07f);
			Assert.Equal(100f, stats[Health]);
		}

		[Fact]
		public void UnitRendererHidesAfterTheDelayUnlessShownAgainAndTurnsSeeThrough()
		{
			UnitRenderer view = this.unit.gameObject.AddComponent<UnitRenderer>();
			Renderer body = this.unit.gameObject.AddComponent<Renderer>();
			// At 0.4 s the body is still shown; by 0.6 s it is hidden.
			view.Hide(0.5f);
			Engine.Play(0.4f);
			Assert.True(body.enabled);
			Engine.Play(0.2f);
			Assert.False(body.enabled);
			view.Show();
			view.Hide(0.5f);
			// A Show after Hide cancels the pending hide, so the body stays on past the delay.
			view.Show();
			Engine.Play(0.6f);
			Assert.True(body.enabled);
			view.SetInvisible(true);
			Assert.Equal(0.5f, body.material.GetFloat("_Alpha"));
		}

		[Fact]
		public void RespawnTimerCountsDownASecondAtATimeThenHides()
		{
			RespawnTimer.InstantiateAndShow(2);
			GameObject timer = Scene.Find("RespawnTimer");
			Assert.Equal("2", Scene.Text("RespawnTimer"));
			// 2 counts down to 1 after 1.1 s, and the timer is hidden by 2.1 s.
			Engine.Play(1.1f);
			Assert.Equal("1", Scene.Text("RespawnTimer"));
			Engine.Play(1f);
			Assert.False(timer.activeSelf);
		}

		[Fact]
		public void RespawnTimerShownAgainResetsItsCount()
		{
			RespawnTimer.InstantiateAndShow(2);
			Engine.Play(1.1f);
			// Shown again with 3 after 1.1 s: the same single timer restarts, reads 1 two seconds
			// later and is gone one second after that.
			RespawnTimer.InstantiateAndShow(3);
			Assert.Single(Object.FindObjectsOfType<RespawnTimer>());
			Engine.Play(2f);
			Assert.Equal("1", Scene.Text("RespawnTimer"));
			Engine.Play(1f);
			Assert.Empty(Object.FindObjectsOfType<RespawnTimer>());
		}

		[Fact]
		public void ScoreCounterShowsTheTeamsKillsAndTheTimeLeftWithABlinkingSeparator()
		{
			GameInfo.TeamKills[1] = 2;
			ScoreCounter hud = Scene.Hud(125f, null);
			GameObject separator = Scene.Find("seporator");
			Assert.Equal("0 2 02:04", Scene.Text("leftText") + " " + Scene.Text("rightText") + " " + Scene.Text("minutes") + ":" + Scene.Text("seconds"));
			// A kill by the player's unit adds to the left count.
			Scene.Unit(1, new Vector3(10f, 0f, 0f)).UnitController.Hit(100f, this.unit.UnitController);
			Assert.Equal("1", Scene.Text("leftText"));
			// The separator is hidden at 0.42 s and shown again at 0.82 s. Above thirty seconds no
			// tick sound plays.
			Engine.Play(0.42f);
			Assert.False(separator.activeSelf);
			Engine.Play(0.4f);
			Assert.True(separator.activeSelf);
			Assert.Empty(Object.FindObjectsOfType<AudioSource>());
			Object.Destroy(hud.gameObject);
			// Once the HUD is destroyed, the separator stops blinking and a new kill no longer
			// changes the text.
			Engine.Play(0.42f);
			Assert.True(separator.activeSelf);
			Scene.Unit(1, new Vector3(10f, 0f, 0f)).UnitController.Hit(100f, this.unit.UnitController);
			Assert.Equal("1", Scene.Text("leftText"));
		}

		[Fact]
		public void ScoreCounterTicksUnderThirtySecondsAndEndsOnceWithATieAsAWin()
		{
			List<bool> ends = new List<bool>();
			ScoreCounter hud = Scene.Hud(0.3f, ends.Add);
			AudioSource tick = Assert.Single(Object.FindObjectsOfType<AudioSource>());
			Assert.True(tick.isPlaying && tick.loop && tick.clip.name == "tick-tock");
			// The 0.3 s countdown runs on real time, so after sleeping 0.4 s one frame stops the
			// tick and shows 00:00.
			Thread.Sleep(400);
			Engine.Play(0.1f);
			Assert.False(tick.isPlaying);
			Assert.Equal("00:00", Scene.Text("minutes") + ":" + Scene.Text("seconds"));
			GameInfo.TeamKills[1] = 1;
			// Restarted with 0 s against a 0-to-1 score. The list must hold exactly true from the
			// 0-to-0 tie and then false from the loss, each end reported once.
			hud.Init(0f, ends.Add);
			Engine.Play(0.1f);
			Assert.Equal(new[] { true, false }, ends);
		}
	}
}
