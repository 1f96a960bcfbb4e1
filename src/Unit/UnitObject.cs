using UnityEngine;
using Data;

namespace Game.Unit
{
	[RequireComponent(typeof(UnitController))]
	public class UnitObject : MonoBehaviour
	{
		[SerializeField]
		private UnitsInfo.Unit unit;

		[SerializeField]
		private int level = 1;

		public UnitParams UnitParams
		{
			get;
			private set;
		}

		public UnitController UnitController
		{
			get;
			private set;
		}

		private void Awake()
		{
			this.UnitParams = new UnitParams(this.unit, this.level);
			this.UnitController = base.GetComponent<UnitController>();
		}

		private void Update()
		{
			// Takes away the bonuses whose time has passed.
			this.UnitParams.Refresh();
		}
	}
}
