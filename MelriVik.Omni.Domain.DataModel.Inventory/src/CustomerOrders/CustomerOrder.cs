using MelriVik.Omni.Domain.DataModel.Base.Base;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MelriVik.Omni.Domain.DataModel.Inventory.CustomerOrders
{
    /// <summary>
    /// CustomerOrder defined for functionality provided while Customer Order Pick page
    /// It's inherited by id property.
    /// </summary>
    [DataContract(Namespace = "http://melrivik.com/LSOmniService/Inv/2020")]
    public class CustomerOrder : Entity
    {
        /// <summary>
        ///CustomerOrder's storage.
        /// </summary>
        [DataMember]
        public Storage Storage { get; set; }

        /// <summary>
        /// CustomerOrder's Pickup Date from. 
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public DateTime PickUpDateFrom { get; set; }

        /// <summary>
        /// CustomerOrder's Pickup Date to. 
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public DateTime PickUpDateTo { get; set; }

        /// <summary>
        /// List of Customer Order Pick Lines 
        /// </summary>
        [DataMember]
        public List<CustomerOrderPickLine> Lines { get; set; }

        /// <summary>
        /// Property to store weight of CustomerOrder
        /// </summary>
        [DataMember]
        public decimal Weight { get; set; }

        /// <summary>
        /// Property to store NumberOfBoxesNeeded value 
        /// </summary>
        [DataMember]
        public int NumberOfBoxesNeeded { get; set; }

        /// <summary>
        /// boolean value whether CustomerOrder is selected 
        /// </summary>
        [DataMember]
        public bool Selected { get; set; }

        /// <summary>
        /// number of labels to print while Customer order. 
        /// </summary>
        [IgnoreDataMember]
        public int LabelsToPrint { get; set; }

        /// <summary>
        /// Property to store Volume value 
        /// </summary>
        [DataMember]
        public decimal Volume { get; set; }

        /// <summary>
        /// number of CustomerOrder's lines  
        /// </summary>
        [DataMember]
        public int NumberOfLines { get; set; }

        /// <summary>
        /// Constructor to initialize CustomerOrder object
        /// </summary>
        /// <param name="id">CustomerOrder's id</param>
        public CustomerOrder(string id) : base(id)
        {
            // Both pickup dates start at the local time of construction, so with EmitDefaultValue
            // false they are still serialized because they are never default.
            PickUpDateFrom = DateTime.Now;
            PickUpDateTo = DateTime.Now;
            // Lines starts non-null, but the setter can replace it with null; NumberOfItems allows
            // for that.
            Lines = new List<CustomerOrderPickLine>();
            Selected = false;
            Weight = 0;
            NumberOfBoxesNeeded = 0;
            // LabelsToPrint is ignored for serialization, so a deserialized order carries no label
            // count.
            LabelsToPrint = 0;
            Volume = 0;
            NumberOfLines = 0;
        }

        /// <summary>
        /// Number of items 
        /// </summary>
        [IgnoreDataMember]
        public decimal NumberOfItems
        {
            // Counts lines, not quantities: an order with two lines of five units each gives 2.
            get
            {
                decimal numberOfLines = 0;
                // A null Lines list counts as zero items instead of throwing.
                if (Lines != null)
                {
                    foreach (var line in Lines)
                    {
                        numberOfLines += 1;
                    }
                }
                return numberOfLines;
            }
        }
    }
}
