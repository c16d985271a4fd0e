/*
 * Store subclass constructed only from an id, which it forwards to Store's constructor.
 */
using MelriVik.Omni.Domain.DataModel.Base.Setup;

namespace MelriVik.Omni.Domain.DataModel.Base.Setup.SpecialCase
{
    public class UnknownStore : Store
    {
        public UnknownStore(string id) : base(id)
        {
        }
    }
}
