/*
 * Customer order line for picking, keyed by the Entity id. Only the order number and item number
 * are serialized; the item, unit, quantities, stock flag and comment stay in memory.
 */
using MelriVik.Omni.Domain.DataModel.Base.Base;
using MelriVik.Omni.Domain.DataModel.Inventory.Items;
using System.Runtime.Serialization;
using MelriVik.Omni.Domain.DataModel.Base.Retail;

namespace MelriVik.Omni.Domain.DataModel.Inventory.CustomerOrders
{
    /// <summary>
    /// CustomerOrderLine defined for functionality provided while Customer Order Pick page
    /// It's inherited by id property.
    /// </summary>  
    [DataContract(Namespace = "http://melrivik.com/LSOmniService/Inv/2020")]
    public class CustomerOrderLine : Entity
    {
        /// <summary>
        ///OrderNo
        /// </summary>
        [DataMember]
        public string CustomerOrderNo { get; set; }

        /// <summary>
        ///ItemNo
        /// </summary>
        [DataMember]
        public string ItemNo { get; set; }

        /// <summary>
        /// These members are not serialized. After a round trip they come back null or 0, because
        /// the DataContract serializer does not run constructors.
        /// </summary>
        [IgnoreDataMember]
        public InventoryItem Item { get; set; }

        [IgnoreDataMember]
        public UnitOfMeasure UnitOfMeasure { get; set; }

        [IgnoreDataMember]
        public decimal Qty { get; set; }

        [IgnoreDataMember]
        public decimal EnteredQty { get; set; }

        [IgnoreDataMember]
        public bool OutOfStock { get; set; }

        [IgnoreDataMember]
        public string Comment { get; set; }

        public CustomerOrderLine() : this(null)
        {
        }

        /// <summary>
        /// On a new line the strings are empty and Item and UnitOfMeasure are fresh objects, so
        /// they can be read without null checks. Qty and EnteredQty stay 0.
        /// </summary>
        public CustomerOrderLine(string id) : base(id)
        {
            CustomerOrderNo = string.Empty;
            ItemNo = string.Empty;
            Item = new InventoryItem();
            UnitOfMeasure = new UnitOfMeasure();
            OutOfStock = false;
            Comment = string.Empty;
        }
    }
}
