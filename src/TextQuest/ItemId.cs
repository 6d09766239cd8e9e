using System.Collections.Generic;
using FendaTo.Common;

namespace FendaTo.TextQuest
{
    /// <summary>
    /// Core type of <see cref="TextQuest"/> items.
    /// </summary>
    [System.Serializable]
    public class ItemId : ObjectId
    {
        #region Properties

        /// <summary>
        /// Gets the default items name <see cref="List{T}"/>.
        /// </summary>
        public static List<ItemId> DefaultItems
        {
            get
            {
                // A new list is built on every get, so a caller may add or remove entries without
                // changing what the next caller receives.
                List<ItemId> items = new List<ItemId>();
                // Order follows the fixed hashes: index 0 holds None (hash 0), index 1 Hands (hash
                // 1), index 2 Self (hash 2).
                items.Add(None);
                items.Add(Hands);
                items.Add(Self);
                return items;
            }
        }

        /// <summary>
        /// Gets the default item for empty hands.
        /// </summary>
        public static ItemId None
        {
            get
            {
                // Each get returns a new instance, and the hash 0 is passed explicitly rather than
                // left to the name-only constructor.
                return new ItemId("None", 0);
            }
        }

        /// <summary>
        /// Gets the default item for using the hands.
        /// </summary>
        public static ItemId Hands
        {
            get
            {
                // Fixed hash 1, with a new instance on every get, like None and Self.
                return new ItemId("Hands", 1);
            }
        }

        /// <summary>
        /// Gets the default item for using the self.
        /// </summary>
        public static ItemId Self
        {
            get
            {
                // Fixed hash 2, the last of the three built-in items.
                return new ItemId("Self", 2);
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of <see cref="ItemId"/>.
        /// </summary>
        public ItemId() : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="ItemId"/> with the given name.
        /// </summary>
        /// <param name="name">
        /// The <see cref="ItemId"/> name.
        /// </param>
        public ItemId(string name) : base(name)
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="ItemId"/>
        /// with the given name and hash code.
        /// </summary>
        /// <param name="name">
        /// The <see cref="ItemId"/> name.
        /// </param>
        /// <param name="hash">
        /// The <see cref="ItemId"/> hash.
        /// </param>
        public ItemId(string name, int hash) : base(name, hash)
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="ItemId"/>
        /// with <see cref="JsonObject"/>.
        /// </summary>
        /// <param name="json">
        /// The object to initialize the <see cref="ItemId"/> from.
        /// </param>
        public ItemId(JsonObject json) : base(json)
        {
        }

        #endregion
    }
}
