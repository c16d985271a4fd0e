/*
 * Request for the pick lines of one order, given by its order number with terminal, store and
 * picking area. It also has three free extra fields sent as plain strings.
 */
using System.Runtime.Serialization;

namespace MelriVik.Omni.Domain.DataModel.Inventory.CustomerOrders
{
    [DataContract(Namespace = "http://melrivik.com/LSOmniService/Inv/2020")]
    public class COPickingLineRequest
    {
        [DataMember]
        public string OrderNo { get; set; }

        [DataMember]
        public string TerminalNo { get; set; }

        [DataMember]
        public string StoreNo { get; set; }

        [DataMember]
        public string PickingArea { get; set; }

        [DataMember]
        public string ExtraField1 { get; set; }

        [DataMember]
        public string ExtraField2 { get; set; }

        [DataMember]
        public string ExtraField3 { get; set; }
    }
}
