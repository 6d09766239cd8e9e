using UnityEngine;

namespace FendaTo.TextQuest
{
	/// <summary>
	/// Trigger zone where using a carried item counts: while the player is inside, the first
	/// successful verb of the chosen type on that item from the inventory calls ItemUsed, which
	/// records id in the session so it happens only once.
	/// </summary>
	[RequireComponent(typeof(Collider))]
	public class UseItemZone : MonoBehaviour
	{
		public DataId id = DataId.None;
		public ItemId itemId = ItemId.None;
		public VerbType verb = VerbType.Drop;

		private bool used;
		private Item listenedItem;

		protected virtual void ItemUsed()
		{
			used = true;
			Session.SetBool(id.name, true);
		}

		private void OnItemVerb(InteractiveObject io, Verb itemVerb)
		{
			if (itemVerb.verb == verb && !used)
			{
				StopListening();
				ItemUsed();
			}
		}

		/// <summary>
		/// Listens to the item while it is in the inventory; an item taken while inside is found
		/// on the next stay.
		/// </summary>
		private void Listen()
		{
			if (used || listenedItem)
			{
				return;
			}

			listenedItem = Global.Get<Inventory>().FindItem(itemId);
			if (listenedItem)
			{
				listenedItem.VerbSuccess += OnItemVerb;
			}
		}

		private void StopListening()
		{
			if (listenedItem)
			{
				listenedItem.VerbSuccess -= OnItemVerb;
			}
			listenedItem = null;
		}

		private void OnTriggerEnter(Collider col)
		{
			if (col.tag == "Player")
				Listen();
		}

		private void OnTriggerStay(Collider col)
		{
			if (col.tag == "Player")
				Listen();
		}

		private void OnTriggerExit(Collider col)
		{
			if (col.tag == "Player")
				StopListening();
		}

		protected virtual void Awake()
		{
			used = Session.GetBool(id.name, false);
		}
	}
}
