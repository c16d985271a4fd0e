namespace MelriVik.Omni.Licence
{
    /// <summary>
    /// A trial would have to be granted by the licence service; Registration brings back only a
    /// licence key, so no trial is granted and none has days left.
    /// </summary>
    public static class TrialLicence
    {
        public static bool IsValidTrialLicense()
        {
            return TrialPeriodDaysLeft() > 0;
        }

        public static int TrialPeriodDaysLeft()
        {
            return 0;
        }
    }
}
