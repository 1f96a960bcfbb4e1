/*
 * Shows a one-second countdown in a single shared instance that is loaded from Resources on first
 * use. Calling Show while a countdown runs only resets the number, and the running coroutine keeps
 * going. At zero the coroutine hides the object and clears its handle, so the next Show starts a
 * new one.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
	public class RespawnTimer : MonoBehaviour
	{
		private const string AssetPath = "UI/RespawnTimer";

		[SerializeField]
		private Text count;

		private int currentTime;

		private Coroutine countdownRoutine;

		private static RespawnTimer Instance
		{
			get;
			set;
		}

		public static void InstantiateAndShow(int time)
		{
			if (RespawnTimer.Instance == null)
			{
				RespawnTimer.Instance = UnityEngine.Object.Instantiate(Resources.Load<RespawnTimer>(AssetPath));
			}
			RespawnTimer.Instance.Show(time);
		}

		public void Show(int time)
		{
			this.currentTime = time;
			if (this.countdownRoutine == null)
			{
				base.gameObject.SetActive(true);
				this.countdownRoutine = base.StartCoroutine(this.CountdownRoutine());
			}
		}

		private IEnumerator CountdownRoutine()
		{
			// Example: Show(3) displays 3, 2 and 1 for a second each, then hides.
			while (this.currentTime > 0)
			{
				if (this.count)
				{
					this.count.text = this.currentTime.ToString();
					yield return this.waitSecond;
				}
				this.currentTime--;
			}
			base.gameObject.SetActive(false);
			this.countdownRoutine = null;
		}

		/// <summary>
		/// One WaitForSeconds instance is reused for every tick of the countdown.
		/// </summary>
		private YieldInstruction waitSecond = new WaitForSeconds(1f);
	}
}
