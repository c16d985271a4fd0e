/*
 * Fetches the extended variant values of an item from EXTENDEDVARIANTVALUESTABLE. Each row becomes
 * an ExtendedVariant through the inherited GetList and ExtendedVariantPopulator.
 */
using MelriVik.Omni.Domain.DataModel.Base.Retail;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;
using Microsoft.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Data;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Items
{
    class VariantValueProvider : DataProvider
    {
        #region Property Populator
        /// <summary>
        /// DIMENSION and LOGICALORDER are turned into text and parsed with Convert.ToInt32. A NULL
        /// in either column becomes "", and parsing that throws FormatException.
        /// </summary>
        public static ExtendedVariant ExtendedVariantPopulator(IDataReader reader)
        {
            ExtendedVariant variant = new ExtendedVariant();
            variant.ItemId = reader["ITEMID"].ToString();
            variant.Dimension = Convert.ToInt32(reader["DIMENSION"].ToString());
            variant.Code = reader["CODE"].ToString();
            variant.Value = reader["VALUE"].ToString();
            variant.LogicalOrder = Convert.ToInt32(reader["LOGICALORDER"].ToString());

            return variant;
        }

        #endregion
        #region Commands
        /// <summary>
        /// Returns rows in storage order. LogicalOrder is filled in but not used for sorting here.
        /// </summary>
        public List<ExtendedVariant> VariantGetValues(Connection connection, string itemId)
        {
            string sql = "Select * From EXTENDEDVARIANTVALUESTABLE where ITEMID=@ITEMID";

            using (SqliteCommand cmd = connection.CreateCommand(sql))
            {
                cmd.Parameters.Add(new SqliteParameter("@ITEMID", SqliteType.Text) { Value = itemId });
                return GetList<ExtendedVariant>(connection, cmd, ExtendedVariantPopulator);
            }
        }

        #endregion
    }
}
