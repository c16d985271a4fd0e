/*
 * Message reporting how one document line was picked. It carries the item and variant, the
 * quantity in the line unit and in the base unit, the picked and not-in-stock flags, a comment,
 * and the box and box location used.
 */
using System.Runtime.Serialization;

namespace MelriVik.Omni.Domain.DataModel.Inventory.CustomerOrders
{
    [DataContract(Namespace = "http://melrivik.com/LSOmniService/Inv/2020")]
    public class COPickingLineUpdateRequest
    {
        [DataMember]
        public string TerminalNo { get; set; }
        [DataMember]
        public string StoreNo { get; set; }
        [DataMember]
        public string DocumentID { get; set; }
        [DataMember]
        public int LineNo { get; set; }
        [DataMember]
        public string ItemNo { get; set; }
        [DataMember]
        public string VariantCode { get; set; }
        [DataMember]
        public decimal Quantity { get; set; }
        [DataMember]
        public decimal QuantityBase { get; set; }
        /// <summary>
        /// Picked and NotInStock are independent flags, and nothing here stops both from being
        /// true.
        /// </summary>
        [DataMember]
        public bool Picked { get; set; }
        [DataMember]
        public bool NotInStock { get; set; }
        [DataMember]
        public string LineComment { get; set; }
        [DataMember]
        public string BoxNo { get; set; }
        [DataMember]
        public string BoxLocation { get; set; }
    }
}
