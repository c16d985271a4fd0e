/*
 * Builds one ExtendedVariant, meaning a single dimension value for an item, from a reader row. Two
 * of its columns are parsed as integers.
 */
using MelriVik.Omni.Domain.DataModel.Base.Retail;
using System;
using System.Data;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Items
{
    internal class VariantValueFactory
    {
        public ExtendedVariant BuildEntity(IDataReader reader)
        {
            // It is built with no constructor id; ItemId, Dimension and Code come from the row
            // instead.
            ExtendedVariant item = new ExtendedVariant();

            item.ItemId = reader[FieldNames.ItemId].ToString();
            // The value is parsed from its text form, so "2" gives 2. A database null becomes ""
            // and throws a FormatException, as LOGICALORDER does below.
            item.Dimension = Convert.ToInt32(reader[FieldNames.Dimension].ToString());
            item.Code = reader[FieldNames.Code].ToString();
            item.Value = reader[FieldNames.Value].ToString();
            item.LogicalOrder = Convert.ToInt32(reader[FieldNames.LogicalOrder].ToString());

            return item;
        }

        #region Table and Field Constant resources
        internal static class FieldNames
        {
            public const string ItemId = "ITEMID";
            public const string Dimension = "DIMENSION";
            public const string Code = "CODE";
            public const string Value = "VALUE";
            public const string LogicalOrder = "LOGICALORDER";
        }
        #endregion
    }
}
