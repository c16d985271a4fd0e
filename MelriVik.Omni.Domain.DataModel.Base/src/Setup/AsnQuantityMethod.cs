/*
 * Two-value setting stored on Terminal; Normal is 0 and so the default.
 */
namespace MelriVik.Omni.Domain.DataModel.Base.Setup
{
    public enum AsnQuantityMethod
    {
        Normal,
        EachScan
    }
}
