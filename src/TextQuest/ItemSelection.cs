/*
 * A clickable row for one item in a selection list. SetInfo stores the item and its number and
 * fills the name and combat-effect labels. Clicking the child Button raises OnItemSelected with
 * the stored item.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace FendaTo.TextQuest
{
	public class ItemSelection : MonoBehaviour
	{
		public delegate void SelectionEvent(Item item);
		public event SelectionEvent OnItemSelected = delegate{ };

		public TextMeshProUGUI itemLabel;
		public TextMeshProUGUI effectLabel;

		private Button cachedButton;
		private Item reference;

		/// <summary>
		/// The number shown before the item name in the label; it is stored as given and not
		/// checked.
		/// </summary>
		private int selectionIndex;

		public Item ItemReference
		{
			get
			{
				return reference;
			}
		}
		public int Index
		{
			get
			{
				return selectionIndex;
			}
		}
		private Button CachedButton
		{
			get
			{
				if(cachedButton)
				{
					return cachedButton;
				}
				// Looked up once in the children and cached; later reads return the cached Button.
				return cachedButton = GetComponentInChildren<Button>();
			}
		}


		public void SetInfo(Item reference, int index)
		{
			this.reference = reference;
			selectionIndex = index;
			// Index 2 with an item named "Torch" shows "2) Torch".
			itemLabel.text = string.Format("{0}) {1}", index, reference.Name);
			effectLabel.text = reference.CombatEffectMessage;
		}

		private void ItemSelected()
		{
			OnItemSelected(reference);
		}
		private void Awake()
		{
			// Wired in Awake, so a click before SetInfo raises the event with a null item.
			CachedButton.onClick.AddListener(ItemSelected);
		}
	}
}
