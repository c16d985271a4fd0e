/*
 * A batch of item units of measure plus LastKey and RecordsRemaining; the constructor creates
 * ItemUnitOfMeasures as an empty list rather than leaving it null.
 */
using System.Collections.Generic;

namespace MelriVik.Omni.Domain.DataModel.Base.Replication
{
    public class ReplItemUnitOfMeasureResponse
    {
        public string LastKey { get; set; }
        public int RecordsRemaining { get; set; }
        public List<ReplItemUnitOfMeasure> ItemUnitOfMeasures { get; set; }

        public ReplItemUnitOfMeasureResponse()
        {
            ItemUnitOfMeasures = new List<ReplItemUnitOfMeasure>();
        }
    }
}
