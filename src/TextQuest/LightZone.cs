/*
 * Marks the player as lit while inside this trigger. Leaving without a light source starts a
 * countdown that ends in game over unless light is gained or the player returns first.
 */
using UnityEngine;
using System.Collections;
using FendaTo.Common;

namespace FendaTo.TextQuest
{
	/// <summary>
	/// The LightZone class is used by the player size during the Dark location.
	/// </summary>
	[AddComponentMenu("Text Quest/Environment/Light Zone")]
	[RequireComponent(typeof(Collider))]
	public class LightZone : MonoBehaviour
	{
		private Player hero;
		/// <summary>
		/// The countdown lasts 5 seconds. It also ends early once the player is farther from this
		/// zone's centre than the collider's z extent plus 5, so with an extent of 3 that is beyond
		/// 8 units.
		/// </summary>
		private IEnumerator DarknessCountdown()
		{
			float t = 5f;
			hero.InDark = true;
			Common.UI.Get<HUDView>().SetInfoText("It is dark, you are likely to be eaten by a grue.",false,5f,0.5f,1f);

			while(t > 0f)
			{
				t -= Time.deltaTime;
				
				// Re-entering the zone clears InDark through OnTriggerEnter, which stops the
				// countdown.
				if(hero.HasLightSource || !hero.InDark)
					break;

				if(Vector3.Distance(transform.position, hero.transform.position) > GetComponent<Collider>().bounds.extents.z + 5f)
					break;

				yield return null;
			}


			if(hero.InDark)
			{
                // The verdict waits until the player regains movement control.
                while (!hero.movement.canControl)
                {
                    yield return null;
                }

				if(hero.HasLightSource)
				{
					Common.UI.Get<HUDView>().SetInfoText(string.Empty, true,0f,0.5f,1f);
				}	
				else
				{
					Common.UI.Get<GameOverView>().OpenWithText ("You were eaten by a grue.");
					hero.InDark = false;
					Common.UI.Get<HUDView>().SetInfoText(string.Empty, true,0f,0.5f,1f);
				}
			}
			else
			{
				Common.UI.Get<HUDView>().SetInfoText(string.Empty, true,0f,0.5f,1f);
			}

		}

		void OnTriggerEnter(Collider col)
		{

			if(col.tag == "Player")
			{
				hero = col.GetComponent<Player>();
				hero.InDark = false;
			}

		}

		void OnTriggerExit(Collider col)
		{
			if(col.tag == "Player")
			{
				// The hero is normally stored on entry. This covers an exit without a recorded
				// entry.
				if (!hero)
					hero = col.GetComponent<Player>();

				hero.InDark = true;

				if(!hero.HasLightSource)
				{
					StartCoroutine(DarknessCountdown());
				}
			}
		}
	}
}
