using Plugin.Settings;

namespace MelriVik.Omni.Licence
{
    /// <summary>
    /// The licence is what the licence service grants at registration: the key that
    /// TerminalRepository.Registration keeps under "LicenceKey". The app holds no means to verify a
    /// granted key itself, so a stored key stays Unverified and nothing here makes it Valid.
    /// </summary>
    public static class ServerLicence
    {
        public enum LicenceStatus
        {
            Valid,
            Deactivated,
            NotExisting,
            Unverified
        }

        public static LicenceStatus IsValidLicense(string uniqueId)
        {
            string key = CrossSettings.Current.GetValueOrDefault("LicenceKey", string.Empty);
            if (string.IsNullOrWhiteSpace(key))
            {
                return LicenceStatus.NotExisting;
            }
            return LicenceStatus.Unverified;
        }
    }
}
