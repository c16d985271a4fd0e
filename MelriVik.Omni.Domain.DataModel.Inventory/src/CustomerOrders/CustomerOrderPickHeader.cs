using MelriVik.Omni.Domain.DataModel.Base.Base;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MelriVik.Omni.Domain.DataModel.Inventory.CustomerOrders
{
    /// <summary>
    /// CustomerOrderPickHeader defined for functionality provided while Customer Order Pick page
    /// It's inherited by id property.
    /// </summary> 
    [DataContract(Namespace = "http://melrivik.com/LSOmniService/Inv/2020")]
    public class CustomerOrderPickHeader : Entity
    {
        /// <summary>
        ///Terminal No.
        /// </summary>
        [DataMember]
        public string TerminalNo { get; set; }

        /// <summary>
        ///Store No.
        /// </summary>
        [DataMember]
        public string StoreNo { get; set; }

        /// <summary>
        ///List of Customer Order Pick Lines
        /// </summary>
        [DataMember]
        public List<CustomerOrderPickLine> Lines { get; set; }

        /// <summary>
        /// Number of labels to print while Customer Order Pick page 
        /// </summary>
        [IgnoreDataMember]
        public int LabelsToPrint { get; set; }

        /// <summary>
        /// Storage property required for CustomerOrderPickHeader
        /// </summary>
        [DataMember]
        public Storage Storage { get; set; }

        /// <summary>
        /// Picking Area for which order has to be created
        /// </summary>
        [DataMember]
        public string PickingArea { get; set; }

        /// <summary>
        ///Order Creation Date
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public DateTime Created { get; set; }

        /// <summary>
        /// Customer Number
        /// </summary>

        [DataMember]
        public string CustomerNo { get; set; }

        /// <summary>
        /// Member Card Number
        /// </summary>
        [DataMember]
        public string MemberCardNo { get; set; }

        /// <summary>
        ///Customer Name 
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        ///Customer Address 
        /// </summary>
        [DataMember]
        public string Address { get; set; }

        /// <summary>
        ///Customer City 
        /// </summary>
        [DataMember]
        public string City { get; set; }

        /// <summary>
        ///Customer Post Code
        /// </summary>
        [DataMember]
        public string PostCode { get; set; }

        /// <summary>
        ///Customer Phone Number
        /// </summary>
        [DataMember]
        public string PhoneNo { get; set; }

        /// <summary>
        ///Customer E-mail Address 
        /// </summary>
        [DataMember]
        public string Email { get; set; }

        /// <summary>
        ///External Id
        /// </summary>
        [DataMember]
        public string ExternalId { get; set; }

        /// <summary>
        ///Requested Delivery Date 
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public DateTime RequestedDeliveryDate { get; set; }

        /// <summary>
        /// Ship Order - Denotes if customer order is to be shipped
        /// </summary>
        [DataMember]
        public bool ShipOrder { get; set; }

        /// <summary>
        /// Pick By Method
        /// </summary>
        [DataMember]
        public string PickByMethod { get; set; }

        /// <summary>
        /// Pick Multiple Order - Denotes if order are to be picked together in case of pick by item
        /// </summary>
        [DataMember]
        public bool PickMultipleOrder { get; set; }

        /// <summary>
        /// Show Lines As
        /// </summary>
        [DataMember]
        public string ShowLinesAs { get; set; }

        /// <summary>
        /// Total quantity
        /// </summary>
        [DataMember]
        public decimal Quantity { get; set; }

        /// <summary>
        /// Quantity Method
        /// </summary>
        [DataMember]
        public string QuantityMethod { get; set; }

        /// <summary>
        /// Total quantity in base UOM
        /// </summary>
        [DataMember]
        public decimal QuantityBase { get; set; }

        /// <summary>
        /// Sales Entry No.
        /// </summary>
        [DataMember]
        public int EntryNo { get; set; }

        /// <summary>
        /// Total order value
        /// </summary>
        [DataMember]
        public decimal OrderValue { get; set; }

        /// <summary>
        /// Number of lines
        /// </summary>
        [DataMember]
        public int NoOfLines { get; set; }

        /// <summary>
        /// Number of Item considering quantity 
        /// </summary>
        [DataMember]
        public int NoOfItems { get; set; }

        /// <summary>
        ///  Weight
        /// </summary>
        [DataMember]
        public decimal Weight { get; set; }

        /// <summary>
        ///  Volume
        /// </summary>
        [DataMember]
        public decimal Volume { get; set; }

        /// <summary>
        /// Is Selected Shows whether or not the individual customer order is selected or not
        /// </summary>
        [DataMember]
        public bool Selected { get; set; }
    }
}
