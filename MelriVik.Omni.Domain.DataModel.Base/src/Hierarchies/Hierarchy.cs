/*
 * Entity subclass with no members beyond the inherited Id.
 */
using MelriVik.Omni.Domain.DataModel.Base.Base;

namespace MelriVik.Omni.Domain.DataModel.Base.Hierarchies
{
    public class Hierarchy : Entity
    {
    }
}
