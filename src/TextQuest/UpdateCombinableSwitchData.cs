/*
 * After the difficulty data values are written, asks the linked combinable switch to refresh so it
 * reflects them.
 */
using UnityEngine;

namespace FendaTo.TextQuest
{
	public class UpdateCombinableSwitchData : UpdateDifficultyData
	{
		#region Variables

		public CombinableSwitch target;

		#endregion

		#region Methods

		protected override void UpdateDataValues (bool value)
		{
			base.UpdateDataValues (value);

			target.RefreshSwitch();
		}

		#endregion
	}
}
