using MelriVik.Omni.Domain.DataModel.Base.Base;
using MelriVik.Omni.Domain.DataModel.Base.Retail;
using MelriVik.Omni.Domain.DataModel.Inventory.Items;
using System.Runtime.Serialization;

namespace MelriVik.Omni.Domain.DataModel.Inventory.CustomerOrders
{
    /// <summary>
    /// CustomerOrderPickLine defined for functionality provided while CustomerOrder Pick page
    /// It's inherited by id property.
    /// </summary> 
    [DataContract(Namespace = "http://melrivik.com/LSOmniService/Inv/2020")]
    public class CustomerOrderPickLine : Entity
    {
        /// <summary>
        /// Terminal No.
        /// </summary>
        [DataMember]
        public string TerminalNo { get; set; }

        /// <summary>
        /// Store No.
        /// </summary>
        [DataMember]
        public string StoreNo { get; set; }

        /// <summary>
        /// Pick Location
        /// </summary>
        [DataMember]
        public string PickingArea { get; set; }

        /// <summary>
        /// Transaction entry No. in order of storing
        /// </summary>
        [DataMember]
        public int EntryNo { get; set; }

        /// <summary>
        /// Line No.
        /// </summary>
        [DataMember]
        public int LineNo { get; set; }

        /// <summary>
        /// Item No.
        /// </summary>
        [DataMember]
        public string ItemNo { get; set; }

        /// <summary>
        /// Item Description
        /// </summary>
        [DataMember]
        public string ItemDesctiption { get; set; }

        /// <summary>
        /// Variant Code
        /// </summary>
        [DataMember]
        public string VariantCode { get; set; }

        /// <summary>
        /// Variant Description
        /// </summary>
        [DataMember]
        public string VariantDesctiption { get; set; }

        /// <summary>
        /// Unit of Measure Code
        /// </summary>
        [DataMember]
        public string UnitOfMeasureCode { get; set; }

        /// <summary>
        /// Unit of Measure Description
        /// </summary>
        [DataMember]
        public string UOMDescription { get; set; }

        /// <summary>
        /// Quantity
        /// </summary>
        [DataMember]
        public decimal Quantity { get; set; }

        /// <summary>
        /// Quantity in base UOM
        /// </summary>
        [DataMember]
        public decimal QuantityBase { get; set; }

        /// <summary>
        /// Image Id
        /// </summary>
        [DataMember]
        public string ImageID { get; set; }

        /// <summary>
        /// Shelf
        /// </summary>
        [DataMember]
        public string Shelf { get; set; }

        /// <summary>
        /// Weight
        /// </summary>
        [DataMember]
        public decimal Weight { get; set; }

        /// <summary>
        /// Volume
        /// </summary>
        [DataMember]
        public decimal Volume { get; set; }

        /// <summary>
        /// Store Section
        /// </summary>
        [DataMember]
        public string StoreSection { get; set; }

        /// <summary>
        /// Product Code
        /// </summary>
        [DataMember]
        public string ProductCode { get; set; }

        /// <summary>
        /// Division
        /// </summary>
        [DataMember]
        public string Division { get; set; }

        /// <summary>
        /// Line amount
        /// </summary>
        [DataMember]
        public decimal Amount { get; set; }

        /// <summary>
        /// Customer comment
        /// </summary>
        [DataMember]
        public string CustomerComment { get; set; }

        /// <summary>
        /// Extra field1 for use in extension
        /// </summary>
        [DataMember]
        public string ExtraField1 { get; set; }

        /// <summary>
        /// Extra field2 for use in extension
        /// </summary>
        [DataMember]
        public string ExtraField2 { get; set; }

        /// <summary>
        /// Etxtra field3 for use in extension
        /// </summary>
        [DataMember]
        public string ExtraField3 { get; set; }

        /// <summary>
        /// Item for the PickLine
        /// </summary>
        [IgnoreDataMember]
        public InventoryItem Item { get; set; }

        /// <summary>
        /// Uom is ignored for serialization, so on a received line it holds whatever the client
        /// sets; BoxScanned reads its QtyPerUom.
        /// </summary>
        [IgnoreDataMember]
        public UnitOfMeasure Uom { get; set; }

        /// <summary>
        /// These five members have no DataMember attribute, and the class is a DataContract, so
        /// they are not serialized and only hold picking state on this side.
        /// </summary>
        public bool OutOfStock { get; set; }
        public string Comment { get; set; }
        public string BoxNo { get; set; }
        /// <summary>
        /// EnteredQty is compared against Quantity, not QuantityBase, by the picking order methods.
        /// </summary>
        public decimal EnteredQty { get; set; }
        /// <summary>
        /// Picked is set true whenever a quantity is put in a box and cleared when EditQuantity
        /// redistributes.
        /// </summary>
        public bool Picked { get; set; }
    }
}
