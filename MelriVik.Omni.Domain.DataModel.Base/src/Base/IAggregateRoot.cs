/*
 * Marker interface with no members, so implementing it adds nothing to a type.
 */
namespace MelriVik.Omni.Domain.DataModel.Base.Base
{
    public interface IAggregateRoot
    {
    }
}
