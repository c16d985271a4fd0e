using System.Collections.Generic;

namespace MelriVik.Omni.Domain.DataModel.Base.Setup
{
    public class FeatureFlags
    {
        public Dictionary<FeatureFlagName, string> Flags { get; set; }

        public FeatureFlags()
        {
            Flags = new Dictionary<FeatureFlagName, string>();
        }

        /// <summary>
        /// Keeps the raw text; a later value for the same name replaces the earlier one.
        /// </summary>
        public void AddFlag(FeatureFlagName name, string value)
        {
            Flags[name] = value;
        }

        /// <summary>
        /// Returns defaultValue when the flag is missing or its text is not a whole number.
        /// </summary>
        public int GetFlagInt(FeatureFlagName name, int defaultValue)
        {
            string value;
            int result;
            if (Flags.TryGetValue(name, out value) && int.TryParse(value, out result))
                return result;
            return defaultValue;
        }
    }
}
