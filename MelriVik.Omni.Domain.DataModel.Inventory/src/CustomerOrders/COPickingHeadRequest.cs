/*
 * Request holding the header of a customer order pick. It carries the terminal, store and picking
 * area it comes from, plus the customer's number, card, name, address and contact details. It is
 * serialized by the DataContract serializer.
 */
using System;
using System.Runtime.Serialization;

namespace MelriVik.Omni.Domain.DataModel.Inventory.CustomerOrders
{
    [DataContract(Namespace = "http://melrivik.com/LSOmniService/Inv/2020")]
    public class COPickingHeadRequest
    {
        [DataMember]
        public string TerminalNo { get; set; }
        [DataMember]
        public string StoreNo { get; set; }
        [DataMember]
        public string PickingArea { get; set; }
        /// <summary>
        /// A date left at its default, DateTime.MinValue, is dropped from the serialized message.
        /// RequestedDeliveryDate below works the same way.
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public DateTime Created { get; set; }
        [DataMember]
        public string CustomerNo { get; set; }
        [DataMember]
        public string MemberCardNo { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string Address { get; set; }
        [DataMember]
        public string City { get; set; }
        [DataMember]
        public string PostCode { get; set; }
        [DataMember]
        public string PhoneNo { get; set; }
        [DataMember]
        public string Email { get; set; }
        [DataMember]
        public string ExternalId { get; set; }
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public DateTime RequestedDeliveryDate { get; set; }

    }
}
