/*
 * Handles menu hotkeys only while the hero can be controlled, no view is current and no fade is
 * running. The pause key opens the pause view, but only while the hero is alive. The inventory,
 * help and input-menu keys go through Interact, which casts the same centre-screen ray used for
 * interaction, limited to the hero's interactRange. If that ray hits an interactive object, the
 * requested view is opened, then the input view opens from the object's interactions and Parser
 * receives the list. Otherwise only the requested view opens.
 */
using FendaTo.Common;
using FendaTo.Common.DependencyInjection;
using UnityEngine;

namespace FendaTo.TextQuest
{
    public class MenuControls : MonoBehaviour
    {
	    Player cachedHero;
	    /// <summary>
	    /// Fetched from this object on first use, and fetched again if the cached component is
	    /// destroyed.
	    /// </summary>
	    Player CachedHero => cachedHero ? cachedHero : cachedHero = GetComponent<Player>();


	    void Interact(System.Action callback)
	    {
		    RaycastHit hit;
		    Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0f));
		    if (Physics.Raycast(ray, out hit, Global.Hero.interaction.interactRange))
		    {
			    var hitLayer = hit.transform.gameObject.layer;
			    if (hitLayer == GlobalVariables.LayerInteractive)
			    {
				    var owner = hit.transform.GetComponent<CollisionModule>().Owner;

				    var interactionList = (owner as InteractiveObject).InteractionList;

				    // The requested view opens first; the interaction-driven opening of the input
				    // view runs after it in the same call.
				    callback.Invoke();

				    // The choice follows the same rule as Interaction: a Container alone, a
				    // listOnlyFirst ComplexObject's first entry, or otherwise the whole list.
				    var container = owner as Container;
				    var complexObject = owner as ComplexObject;
				    if (container != null)
				    {
					    UI.Get<InputView>().OpenFromInteraction(new InteractiveObject[] { container});
				    }
				    else if (complexObject != null)
				    {
					    if (complexObject.listOnlyFirst)
					    {
						    UI.Get<InputView>().OpenFromInteraction(new InteractiveObject[] { complexObject.interactiveObjects[0] });
					    }
					    else
					    {
						    UI.Get<InputView>().OpenFromInteraction(interactionList);
					    }
				    }
				    else
					    UI.Get<InputView>().OpenFromInteraction(interactionList);

				    Parser.SetInteractedObjects(interactionList);

				    return;
			    }
			    else
			    {
				    callback.Invoke();
			    }
		    }
		    else
		    {
			    callback.Invoke();
		    }
	    }
		// Update is called once per frame
		void Update()
        {
	        if (CachedHero.movement.canControl && UI.CurrentView == null && !UI.Get<FadeView>().IsFading)
	        {
		        if (Input.GetKeyDown(Options.Pause) && CachedHero.CurrentState == ActorState.Alive)
			        UI.Open<PauseView>();

		        if (Input.GetKeyDown(Options.OpenInventory))
		        {
			        Interact(() => UI.Get<InputView>().OpenInventory());
		        }

		        if (Input.GetKeyDown(Options.OpenHelp))
		        {
				    Interact(() => UI.Get<InputView>().OpenHelp());
		        }

		        if (Input.GetKeyDown(Options.OpenInputMenu))
		        {
					Interact(() => UI.Open<InputView>());
		        }
	        }
			
			else if (Input.GetKeyDown(Options.Pause))
	        {
		        if (UI.Get<InputView>().IsOpen)
			        UI.Close<InputView>();
		        if (UI.Get<PauseView>().IsOpen)
			        UI.Close<PauseView>();
	        }
        }
    }
}
