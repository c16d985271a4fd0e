/*
 * Terminal subclass made from an id alone; Terminal's id constructor fills in the empty defaults.
 */
using MelriVik.Omni.Domain.DataModel.Base.Setup;

namespace MelriVik.Omni.Domain.DataModel.Base.Setup.SpecialCase
{
    public class UnknownTerminal : Terminal
    {
        public UnknownTerminal(string id) : base(id)
        {
        }
    }
}
