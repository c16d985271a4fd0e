/*
 * Maps one data reader row to a CountingArea, copying every column as text and reformatting the
 * quantity for display. The area id goes to the constructor and the other fields are set
 * afterwards.
 */
using System;
using System.Data;
using MelriVik.Omni.Domain.DataModel.Base;
using MelriVik.Omni.Domain.DataModel.Inventory.Masks;
using MelriVik.Omni.Infrastructure.Data.SQLite.Inventory;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Masks
{
    class CountingAreaFactory
    {
        #region FieldName Constants

        internal static class FieldNames
        {
            public const string MaskId = "MASKID";
            public const string AreaId = "AREAID";
            public const string AreaName = "AREANAME";
            public const string CountedBy = "COUNTEDBY";
            public const string NumItems = "NUMITEMS";
            public const string QtyItems = "QTYITEMS";
        }

        #endregion

        public CountingArea BuildEntity(IDataReader reader)
		{
            var result = new CountingArea(reader[FieldNames.AreaId].ToString());
            result.MaskId = Convert.ToString(reader[FieldNames.MaskId].ToString());
            result.AreaName = Convert.ToString(reader[FieldNames.AreaName].ToString());
            result.CountedBy = Convert.ToString(reader[FieldNames.CountedBy].ToString());
            result.ItemCount = Convert.ToString(reader[FieldNames.NumItems].ToString());

            result.ItemQty = Convert.ToString(reader[FieldNames.QtyItems].ToString());
            // A DBNull quantity becomes an empty string and is left as is. Any other value is
            // parsed as a decimal in the current culture and formatted as "N0", with grouping and
            // no decimals, so "1234.0" becomes "1,234" under en-US. Text that is not numeric
            // throws a FormatException.
            if (!string.IsNullOrEmpty(result.ItemQty))
                result.ItemQty = Convert.ToDecimal(result.ItemQty).ToString("N0");

            return result;
		}
	}
}
