using System.Collections.Generic;
using FendaTo.Common;

namespace FendaTo.TextQuest {
    /// <summary>
    /// Builds ItemId entries from CSV rows, one per row.
    /// </summary>
    public class ItemIdCollection : Collection<ItemId> {
        public override ItemId Create(Dictionary<string, string> csv) {
            ItemId e = new ItemId();
            e.FromCsv(csv);
            return e;
        }
    }
}
