/*
 * Unit of measure entity for an item, holding descriptions, a quantity per unit and a display
 * text.
 */
using MelriVik.Omni.Domain.DataModel.Base.Base;

namespace MelriVik.Omni.Domain.DataModel.Base.Retail
{
    public class UnitOfMeasure : Entity
    {
        public string ItemId { get; set; }
        public string Description { get; set; }
        public string ShortDescription { get; set; }
        public decimal QtyPerUom { get; set; }

        /// <summary>
        /// The description when there is one, otherwise the unit's code.
        /// </summary>
        public string DisplayString
        {
            // For example, Description "" with Id "PCS" displays "PCS", while Description "Pieces"
            // displays "Pieces".
            get { return string.IsNullOrEmpty(Description) ? Id : Description; }
        }

        public UnitOfMeasure()
        {
        }

        /// <summary>
        /// Sets QtyPerUom to 1 by default, whereas the parameterless constructor leaves it at 0,
        /// and turns null descriptions into empty strings.
        /// </summary>
        public UnitOfMeasure(string id, string itemId) : base(id)
        {
            ItemId = itemId;
            Description = string.Empty;
            ShortDescription = string.Empty;
            QtyPerUom = 1;
        }

        /// <summary>
        /// Chains to the constructor above with an empty item id, then overwrites its default
        /// quantity of 1.
        /// </summary>
        public UnitOfMeasure(string id, decimal qtyPerUom) : this(id, string.Empty)
        {
            QtyPerUom = qtyPerUom;
        }
    }
}
