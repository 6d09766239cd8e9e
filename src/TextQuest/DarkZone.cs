using UnityEngine;
using FendaTo.Common;
using FendaTo.Common.Collections;

namespace FendaTo.TextQuest
{
	using FendaTo.Common;
	
	/// <summary>
	/// The DarkZone class is a custom controller for the Dark location.
	/// It allows the player to determine the conditions of safety without any certain finality.
	/// </summary>
	public class DarkZone : MonoBehaviour 
	{
		public DarkZoneSection outerSection;
		public DarkZoneSection innerSection;

		void OnOuterEnter()
		{
			Player player = Global.Hero;
			// The warning shows only when the player goes from light to dark.
			if(!player.InDark)
			{
				player.InDark = true;
				
				if(!player.HasLightSource)
				{
					Common.UI.Get<HUDView>().SetInfoText("It is dark. You are likely to be eaten by a grue.",false,5f,0.5f,1f);
				}
			}
		}
		
		void OnOuterExit()
		{
			Player player = Global.Hero;
			player.InDark = false;
			Common.UI.Get<HUDView>().SetInfoText(string.Empty, true,0f,0.5f,1f);
		}
		
		void OnInnerEnter()
		{
			Player player = Global.Hero;
			if(!player.HasLightSource)
			{
				// No death while the player has lost control, for example during a cutscene.
				if(player.movement.canControl)
				{
					Debug.Log ("TEST");
					Common.UI.Get<GameOverView>().OpenWithText ("You were eaten by a grue.");
					player.InDark = false;
					Common.UI.Get<HUDView>().SetInfoText(string.Empty, true,0f,0.5f,1f);
				}
			}
		}
		
		/// <summary>
		/// Does nothing; leaving goes through OnOuterExit only.
		/// </summary>
		void OnInnerExit()
		{

		}

		void Start()
		{
			outerSection.OnZoneEnter += OnOuterEnter;
			outerSection.OnZoneExit += OnOuterExit;
			innerSection.OnZoneEnter += OnInnerEnter;
			innerSection.OnZoneExit += OnInnerExit;
		}
	}
}
