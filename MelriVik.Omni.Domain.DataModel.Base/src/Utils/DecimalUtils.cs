using System.Globalization;

namespace MelriVik.Omni.Domain.DataModel.Base.Utils
{
    public static class DecimalUtils
    {
        /// <summary>
        /// Reads '.' as the decimal point; text that is not a number gives zero.
        /// </summary>
        public static decimal ParseDecimal(string value)
        {
            decimal result;
            decimal.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result);
            return result;
        }

        public static bool IsNumeric(string value)
        {
            decimal result;
            return decimal.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result);
        }
    }
}
