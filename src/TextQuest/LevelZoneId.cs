/*
 * Defines a serializable level-zone identifier on top of CollectionItem's name and integer hash,
 * with a None value and a default list holding only None.
 */
using FendaTo.Common;
using System.Collections.Generic;

namespace FendaTo.TextQuest
{
    [System.Serializable]
    public class LevelZoneId : CollectionItem
    {
        public LevelZoneId() : base(System.String.Empty, 0) { }
        public LevelZoneId(System.String name) : base(name, 0) { }
        public LevelZoneId(System.String name, System.Int32 hash) : base(name, hash) { }
        /// <summary>
        /// Starts with an empty name and hash 0, then lets the base FromCsv fill values from the
        /// row.
        /// </summary>
        public LevelZoneId(Dictionary<System.String, System.String> csv) : base(System.String.Empty, 0) { base.FromCsv(csv); }

        /// <summary>
        /// Each access builds a new instance rather than returning a shared one.
        /// </summary>
        public static LevelZoneId None { get { return new LevelZoneId("None", 0); } }


        public static List<LevelZoneId> DefaultItems
        {
            get
            {
                List<LevelZoneId> list = new List<LevelZoneId>();
                list.Add(None);

                return list;
            }
        }
    }
}
