/*
 * Creates each HeatmapId for the collection by filling a new instance from one CSV row's fields.
 */
using FendaTo.Common;
using System.Collections.Generic;

namespace FendaTo.TextQuest {
    public class HeatmapIdCollection : Collection<HeatmapId> {
        public override HeatmapId Create(Dictionary<string, string> csv) {
            HeatmapId e = new HeatmapId();
            e.FromCsv(csv);
            return e;
        }
    }
}
