/*
 * Barcode entity that links its Id to an item, a variant, a unit of measure and a description.
 */
using MelriVik.Omni.Domain.DataModel.Base.Base;

namespace MelriVik.Omni.Domain.DataModel.Base.Retail
{
    public class Barcode : Entity
    {
        public string ItemId { get; set; }
        public string VariantId { get; set; }
        public string UnitOfMeasureId { get; set; }
        public string Description { get; set; }

        public Barcode()
        {
        }

        /// <summary>
        /// Unlike the parameterless constructor, which leaves the four text fields null, this one
        /// sets them to empty strings.
        /// </summary>
        public Barcode(string id) : base(id)
        {
            ItemId = string.Empty;
            VariantId = string.Empty;
            UnitOfMeasureId = string.Empty;
            Description = string.Empty;
        }
    }
}
