/*
 * Empty class that declares no fields, properties or methods.
 */
namespace MelriVik.Omni.Domain.DataModel.Base.Setup
{
    public class OmniEnvironment
    {
    }
}
