/*
 * Creates each DataId for the collection by filling a new instance from one CSV row.
 */
using System.Collections.Generic;
using FendaTo.Common;

namespace FendaTo.TextQuest {
    public class DataIdCollection : Collection<DataId> {
        public override DataId Create(Dictionary<string, string> csv) {
            DataId e = new DataId();
            e.FromCsv(csv);
            return e;
        }
    }
}
