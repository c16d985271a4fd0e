/*
 * Data contract for a customer order picking label print request, carrying document, entry, store,
 * box and NoOfLablesToPrint. It has no constructor, so strings start null and numbers zero.
 */
namespace MelriVik.Omni.Domain.DataModel.Inventory.CustomerOrders
{
    using System.Runtime.Serialization;

    [DataContract (Namespace = "http://melrivik.com/LSOmniService/Inv/2020")]
    public class COPickingLabel
    {
        [DataMember]
        public string DocumentId { get; set; }

        [DataMember]
        public int EntryNo { get; set; }

        [DataMember]
        public string StoreNo { get; set; }

        [DataMember]
        public string BoxNumber { get; set; }

        [DataMember]
        public int NoOfLablesToPrint { get; set; }
    }
}
