/*
 * Names of the flags a FeatureFlags dictionary can hold; ShowNumpad is 0.
 */
namespace MelriVik.Omni.Domain.DataModel.Base.Setup
{
    public enum FeatureFlagName
    {
        ShowNumpad,
        AutoLogOffAfterMin,
        AllowCentralLogin
    }
}
