/*
 * A batch of prices plus LastKey and RecordsRemaining; unlike the other responses it also carries
 * a MaxKey, and Prices starts empty.
 */
using System.Collections.Generic;

namespace MelriVik.Omni.Domain.DataModel.Base.Replication
{
    public class ReplPriceResponse
    {
        public string LastKey { get; set; }
        public string MaxKey { get; set; }
        public int RecordsRemaining { get; set; }
        public List<ReplPrice> Prices { get; set; }

        public ReplPriceResponse()
        {
            Prices = new List<ReplPrice>();
        }
    }
}
