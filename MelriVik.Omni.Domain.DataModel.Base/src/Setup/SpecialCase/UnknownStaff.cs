/*
 * Staff subclass built from an id alone, which it passes to the base constructor.
 */
using MelriVik.Omni.Domain.DataModel.Base.Setup;

namespace MelriVik.Omni.Domain.DataModel.Base.Setup.SpecialCase
{
    public class UnknownStaff : Staff
    {
        public UnknownStaff(string id) : base(id)
        {
        }
    }
}
