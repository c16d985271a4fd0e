/*
 * Builds a UnitOfMeasure from a reader row, combining the unit code and its quantity-per-unit
 * factor with two description columns.
 */
using MelriVik.Omni.Domain.DataModel.Base.Retail;
using System;
using System.Data;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Items
{
    internal class UnitOfMeasureFactory
    {
        public UnitOfMeasure BuildEntity(IDataReader reader)
        {
            string id = reader[FieldNames.UnitOfMeasureCode].ToString();

            // The factor goes through a string and Convert.ToDecimal, which parses with the
            // current culture. For example, "12" gives 12. A database null becomes "", which
            // throws a FormatException.
            UnitOfMeasure uom = new UnitOfMeasure(id, Convert.ToDecimal(reader[FieldNames.QtyPerUnitOfMeasure].ToString()));

            // These direct casts throw if either description column holds a database null.
            uom.Description = (string)reader[FieldNames.Description];
            uom.ShortDescription = (string)reader[FieldNames.ShortDescription];
            return uom;
        }

        #region Table and Field Constant resources
        internal static class FieldNames
        {
            public const string ItemId = "ITEMID";
            public const string UnitOfMeasureCode = "UNITOFMEASURECODE";
            public const string QtyPerUnitOfMeasure = "QTYPERUNITOFMEASURE";
            public const string Description = "DESCRIPTION";
            public const string ShortDescription = "SHORTDESCRIPTION";
        }
        #endregion
    }
}
