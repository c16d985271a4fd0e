/*
 * A list of criteria joined by one QueryOperator; the constructor starts the list empty rather
 * than null.
 */
using System.Collections.Generic;

namespace MelriVik.Omni.Domain.DataModel.Inventory.QueryModel
{
    public class Query
    {
        public List<Criterion> Criteria { get; set; }
        public QueryOperator Operator { get; set; }

        public Query()
        {
            Criteria = new List<Criterion>();
        }
    }
}
