using System.Collections.Generic;
using System.Linq;

namespace Ralvevel.Frameworks.Relay.Models.Graphs
{
    /// <summary>
    /// One table of graph records. The group is valid when every checked record has a valid result.
    /// </summary>
    public class GraphTableRecordGroup : List<GraphTableRecord>
    {
        public GraphTableRecordGroup(IEnumerable<GraphTableRecord> records, bool? @unchecked = null)
            : base(records)
        {
            Unchecked = @unchecked;
        }

        public bool? Unchecked { get; set; }

        public bool IsValid
        {
            get { return this.Where(x => x.Unchecked != true).All(x => x.Result.IsValid == true); }
        }
    }
}
