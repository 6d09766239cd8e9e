using CinemaDirector;
using UnityEngine;

namespace FendaTo.TextQuest
{
	/// <summary>
	/// The UseItemWithCutscene class is an extension of UseItemZone
	/// used for providing the player a transition from success to in-game action
	/// in the Basement Location.
	/// </summary>
	public class UseItemWithCutscene : UseItemZone {

		public Cutscene cutscene;

		protected override void ItemUsed ()
		{
			// Base handling runs first, then the cutscene plays.
			base.ItemUsed ();
			cutscene.Play();

		}

		void Start()
		{
			// If the item was already used in this session, the cutscene skips to its end.
			if (Session.GetBool (id.name, false))
				cutscene.Skip();
		}

		protected override void Awake ()
		{
			base.Awake ();
		}
	}
}
