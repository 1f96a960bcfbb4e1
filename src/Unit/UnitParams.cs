/*
 * Holds a unit's parameter values as initial values changed by per-parameter multipliers and
 * additives. Timed bonuses raise multipliers when added and lower them again when removed. Refresh
 * removes the bonuses whose time has passed, so it has to be called for bonuses to expire.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Data;
using Default.Utils;

namespace Game.Unit
{
	public class UnitParams
	{
		[Serializable]
		public class ParamValue
		{
			public UnitParams.ParamType Type;

			public float Value;
		}

		public enum ParamType
		{
			Health,
			MoveSpeed,
			Damage,
			Range
		}

		[Serializable]
		public class Bonus
		{
			public UnitParams.ParamValue[] Values;

			public float Time;
		}

		private readonly Dictionary<UnitParams.ParamType, float> initials = new Dictionary<UnitParams.ParamType, float>();

		private readonly Dictionary<UnitParams.ParamType, float> multipliers = new Dictionary<UnitParams.ParamType, float>();

		private readonly Dictionary<UnitParams.ParamType, float> additives = new Dictionary<UnitParams.ParamType, float>();

		private List<ValuePair<UnitParams.Bonus, DateTime>> bonusList = new List<ValuePair<UnitParams.Bonus, DateTime>>();

		public float this[UnitParams.ParamType param]
		{
			get
			{
				float result;
				// A parameter with no initial value, such as Damage or Range here, starts at 1, so
				// it reads as the multiplier plus the additive.
				return this.Modify(this.initials.TryGetValue(param, out result) ? result : 1f, param);
			}
		}

		public UnitParams(UnitsInfo.Unit unit, int level)
		{
			this.initials[ParamType.Health] = unit.GetHealth(level);
			this.initials[ParamType.MoveSpeed] = unit.MoveSpeed;
		}

		public float Modify(float initialValue, UnitParams.ParamType param)
		{
			// Example: 100 health, multiplier 1.5 and additive 10 give 160.
			return initialValue * this.GetMultiplier(param) + this.GetAdditive(param);
		}

		public void SetMultiplier(UnitParams.ParamType param, float ratio)
		{
			// A ratio within 1e-6 of 1 removes the entry, which reads back as 1 anyway.
			if (Mathf.Abs(ratio - 1f) < 1E-06f)
			{
				this.multipliers.Remove(param);
				return;
			}
			this.multipliers[param] = ratio;
		}

		public float GetMultiplier(UnitParams.ParamType param)
		{
			float result;
			return this.multipliers.TryGetValue(param, out result) ? result : 1f;
		}

		public void SetAdditive(UnitParams.ParamType param, float amount)
		{
			// An amount within 1e-6 of 0 removes the entry, which reads back as 0 anyway.
			if (Mathf.Abs(amount) < 1E-06f)
			{
				this.additives.Remove(param);
				return;
			}
			this.additives[param] = amount;
		}

		public float GetAdditive(UnitParams.ParamType param)
		{
			float result;
			return this.additives.TryGetValue(param, out result) ? result : 0f;
		}

		public void AddBonus(UnitParams.Bonus bonus)
		{
			this.bonusList.Add(new ValuePair<UnitParams.Bonus, DateTime>(bonus, DateTime.Now));
			// Bonus values add to the multiplier rather than multiply it: a 0.5 Damage bonus on
			// multiplier 1 gives 1.5, and a second one gives 2.
			for (int i = 0; i < bonus.Values.Length; i++)
			{
				UnitParams.ParamValue pv = bonus.Values[i];
				this.SetMultiplier(pv.Type, this.GetMultiplier(pv.Type) + pv.Value);
			}
		}

		private void RemoveBonus(UnitParams.Bonus bonus)
		{
			for (int i = 0; i < this.bonusList.Count; i++)
			{
				if (this.bonusList[i].Key == bonus)
				{
					this.RemoveBonus(i);
					break;
				}
			}
		}

		private void RemoveBonus(int id)
		{
			for (int i = 0; i < this.bonusList[id].Key.Values.Length; i++)
			{
				UnitParams.ParamValue pv = this.bonusList[id].Key.Values[i];
				// Subtracting undoes the matching add, and a multiplier back at 1 is dropped by
				// SetMultiplier.
				this.SetMultiplier(pv.Type, this.GetMultiplier(pv.Type) - pv.Value);
			}
			this.bonusList.RemoveAt(id);
		}

		public void Refresh()
		{
			DateTime now = DateTime.Now;
			for (int i = 0; i < this.bonusList.Count; i++)
			{
				// The bonus Time is in seconds, counted on the local clock from when the bonus was
				// added.
				if ((now - this.bonusList[i].Value).TotalSeconds > this.bonusList[i].Key.Time)
				{
					this.RemoveBonus(i);
					// Stepping back keeps the element that moved into slot i from being skipped.
					i--;
				}
			}
		}
	}
}
