/*
 * Enum with no named members, so any value comes from a cast or default.
 */
namespace MelriVik.Omni.Domain.DataModel.Base.Setup
{
    public enum ConfigKey
    {
    }
}
