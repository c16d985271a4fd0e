/*
 * Entity subclass with nothing beyond the inherited Id.
 */
using MelriVik.Omni.Domain.DataModel.Base.Base;

namespace MelriVik.Omni.Domain.DataModel.Base.Setup
{
    public class Currency : Entity
    {
    }
}
