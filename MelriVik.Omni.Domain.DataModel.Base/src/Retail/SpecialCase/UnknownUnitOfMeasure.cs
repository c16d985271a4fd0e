/*
 * UnitOfMeasure subclass with no members of its own; both constructors forward to the matching
 * base constructors.
 */
using MelriVik.Omni.Domain.DataModel.Base.Retail;

namespace MelriVik.Omni.Domain.DataModel.Base.Retail.SpecialCase
{
    public class UnknownUnitOfMeasure : UnitOfMeasure
    {
        public UnknownUnitOfMeasure()
        {
        }

        public UnknownUnitOfMeasure(string id, string itemId) : base(id, itemId)
        {
        }
    }
}
