/*
 * Every frame casts a ray from the centre of the main camera's view. An interactive-layer hit
 * within interactRange switches the HUD reticle to the 64-pixel interactable sprite. If the
 * interact key or left mouse button is then pressed while canInteract is set, the input view opens
 * and Parser receives the object's interaction list. Any other hit, or no hit, restores the
 * 8-pixel normal reticle. A press aimed at an interactive object beyond interactRange but within
 * distanceRange shows the HUD distance indicator instead.
 */
using FendaTo.Common;
using FendaTo.Common.DependencyInjection;
using UnityEngine;

namespace FendaTo.TextQuest
{
	public class Interaction : MonoBehaviour
	{
		public bool debug;
		public Sprite normalReticle;
		public Sprite interactableReticle;
		public bool canInteract = true;
		public float interactRange = 3f;
		public float distanceRange = 30f;

		
		void Interact()
		{
			RaycastHit hit;
			Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0f));

			if (Physics.Raycast(ray, out hit, interactRange))
			{
				var hitLayer = hit.transform.gameObject.layer;

				if (hitLayer == GlobalVariables.LayerInteractive) // interactable
				{
					// Comparing first means the sprite swap, and the hiding of the distance
					// indicator, happen once on reaching a target rather than every frame.
					if (UI.Get<HUDView>().reticle.sprite != interactableReticle)
					{
						UI.Get<HUDView>().reticle.sprite = interactableReticle;
						UI.Get<HUDView>().reticle.rectTransform.sizeDelta = new Vector2(64f, 64f);
						if (UI.Get<HUDView>().IsOpen)
							UI.Get<HUDView>().HideDistanceIndicator();
					}

					if (canInteract)
					{
						if (Input.GetKeyDown(Options.Interact) || Input.GetMouseButtonDown(0))
						{
							// The hit must carry a CollisionModule whose Owner is an
							// InteractiveObject.
							var owner = hit.transform.GetComponent<CollisionModule>().Owner;

							var interactionList = (owner as InteractiveObject).InteractionList;

							var container = owner as Container;
							var complexObject = owner as ComplexObject;
							// A Container is offered on its own and a listOnlyFirst ComplexObject
							// offers only its first entry, yet Parser still receives the full
							// interaction list.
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

					}
				}
				else
				{
					if (UI.Get<HUDView>().reticle.sprite != normalReticle)
					{
						UI.Get<HUDView>().reticle.sprite = normalReticle;
						UI.Get<HUDView>().reticle.rectTransform.sizeDelta = new Vector2(8f, 8f);
					}
				}
			}
			else
			{
				if (UI.Get<HUDView>().reticle.sprite != normalReticle)
				{
					UI.Get<HUDView>().reticle.sprite = normalReticle;
					UI.Get<HUDView>().reticle.rectTransform.sizeDelta = new Vector2(8f, 8f);
				}
				else if (Physics.Raycast(ray, out hit, distanceRange))
				{
					var hitLayer = hit.transform.gameObject.layer;

					if (hitLayer == GlobalVariables.LayerInteractive && canInteract) // interactable
					{
						if (Input.GetKeyDown(Options.Interact) || Input.GetMouseButtonDown(0))
							if (UI.Get<HUDView>().IsOpen)
								UI.Get<HUDView>().ShowDistanceIndicator();
					}
				}
			}
		}

		// Update is called once per frame
		void Update()
		{
			Interact();
		}
	}
}
