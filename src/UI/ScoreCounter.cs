/*
 * Shows both teams' kill counts and a countdown to a fixed end time on the synchronized clock.
 * Init sets the end time, picks the enemy team, subscribes to score changes and starts a separator
 * blink loop. Update then redraws the time each frame and starts a ticking sound in the last 30
 * seconds. When time runs out it reports the result once.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Default.Utils;
using DG.Tweening;

namespace Game.UI
{
	public class ScoreCounter : MonoBehaviour
	{
		private const float seporatorInterval = 0.4f;

		[SerializeField]
		private Text leftText;

		[SerializeField]
		private Text rightText;

		[SerializeField]
		private Text minutes;

		[SerializeField]
		private Text seconds;

		[SerializeField]
		private GameObject seporator;

		private bool seporatorActive = true;

		private Tween seporatorAnimation;

		private bool timeEnded;

		private Action<bool> onTimeEnd;

		private DateTime endTime;

		private AudioSource timerSound;

		private int playerTeam;

		private int enemyTeam;

		public void Init(float seconds, Action<bool> onTimeEnd)
		{
			this.endTime = SynchronizedTime.Time.AddSeconds(seconds);
			this.onTimeEnd = onTimeEnd;
			this.timeEnded = false;
			this.playerTeam = GameInfo.PlayerUnit.UnitController.Team;
			// Team 0 faces team 1; any other player team faces team 0.
			this.enemyTeam = ((this.playerTeam == 0) ? 1 : 0);
			this.RefreshScore();
			GameInfo.OnScoreChange.AddListener(this.OnScoreChange);
			this.RefreshTime();
			// A second Init kills the old blink loop so that two loops do not both toggle the
			// separator.
			if (this.seporatorAnimation != null)
			{
				this.seporatorAnimation.Kill(false);
			}
			// The separator flips every 0.4 s in unscaled time and loops until it is killed.
			this.seporatorAnimation = DOVirtual.DelayedCall(seporatorInterval, this.SeporatorAction, true).SetLoops(-1);
		}

		private void OnScoreChange(int team)
		{
			this.RefreshScore();
		}

		private void SeporatorAction()
		{
			this.seporatorActive = !this.seporatorActive;
			this.seporator.SetActive(this.seporatorActive);
		}

		private void RefreshScore()
		{
			this.leftText.text = GameInfo.TeamKills[this.playerTeam].ToString();
			this.rightText.text = GameInfo.TeamKills[this.enemyTeam].ToString();
		}

		private void Update()
		{
			this.RefreshTime();
		}

		/// <summary>
		/// The blinking loop and the score listener would outlive the counter otherwise.
		/// </summary>
		private void OnDestroy()
		{
			if (this.seporatorAnimation != null)
			{
				this.seporatorAnimation.Kill(false);
			}
			GameInfo.OnScoreChange.RemoveListener(this.OnScoreChange);
		}

		private void RefreshTime()
		{
			TimeSpan diff = this.endTime - SynchronizedTime.Time;
			if (diff.TotalSeconds < 0.0)
			{
				this.minutes.text = "00";
				this.seconds.text = "00";
				if (this.timerSound != null)
				{
					this.timerSound.Stop();
				}
				if (!this.timeEnded)
				{
					if (this.onTimeEnd != null)
					{
						// A tie counts as a win for the player's side, and timeEnded limits the
						// callback to one call.
						this.onTimeEnd.Invoke(GameInfo.TeamKills[this.playerTeam] >= GameInfo.TeamKills[this.enemyTeam]);
					}
					this.timeEnded = true;
				}
				return;
			}
			// Example: 125 s left shows 02:05. Whole minutes come from TotalMinutes, so hours fold
			// into the minutes.
			this.minutes.text = ((int)diff.TotalMinutes).ToString("00");
			this.seconds.text = diff.Seconds.ToString("00");
			// The ticking sound starts once and loops until time runs out.
			if (diff.TotalSeconds < 30.0 && this.timerSound == null)
			{
				this.timerSound = Dordevel.SoundManager.Play("tick-tock", true);
			}
		}
	}
}
