namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory
{
    /// <summary>
    /// Flag values read from the database as bool, by the rules of SqlMobileHelper.ToBool.
    /// </summary>
    internal static class BoolExtensions
    {
        public static bool ToBool(this string value)
        {
            return SqlMobileHelper.ToBool(value);
        }

        public static bool ToBool(this object value)
        {
            return SqlMobileHelper.ToBool(value);
        }
    }
}
