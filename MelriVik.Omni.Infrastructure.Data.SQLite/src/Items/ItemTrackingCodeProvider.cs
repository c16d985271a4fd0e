/*
 * Reads item tracking codes from ItemTrackingCodeTable, mapping each row through one populator
 * that both queries share. GetByCode finds a single code. ItemProvider uses it to replace an
 * item's placeholder tracking code with the full record. ItemTrackingCodesGetAll returns the whole
 * table.
 */
using MelriVik.Omni.Domain.DataModel.Base.Retail;
using MelriVik.Omni.Domain.DataModel.Base.Retail.SpecialCase;
using MelriVik.Omni.Domain.DataModel.Inventory.Items;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;
using Microsoft.Data.Sqlite;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Items
{
    class ItemTrackingCodeProvider : DataProvider
    {
        #region Property Populator
        /// <summary>
        /// Column names here are mixed case, unlike the upper-case names in the other tables.
        /// </summary>
        public static ItemTrackingCode ItemTrackingCodePopulator(IDataReader reader)
        {
            // The Code column becomes the constructor argument, which is the value that GetByCode
            // matches on.
            ItemTrackingCode itemTrackingCode = new ItemTrackingCode(reader["Code"].ToString());
            itemTrackingCode.Description = reader["Description"].ToString();
            // The column name is plural, but the property it fills is singular.
            itemTrackingCode.UseExpirationDate = SqlMobileHelper.ToBool(reader["UseExpirationDates"].ToString());
            itemTrackingCode.ExpirationDateRequired = SqlMobileHelper.ToBool(reader["ExpirationDateRequired"].ToString());
            // The four flags are read as text and converted by SqlMobileHelper.ToBool, the same
            // way as the item flags.
            itemTrackingCode.SerialNumberSpecificTracking = SqlMobileHelper.ToBool(reader["SerialNumberSpecificTracking"].ToString());
            itemTrackingCode.LotSpecificTracking = SqlMobileHelper.ToBool(reader["LotSpecificTracking"].ToString());

            return itemTrackingCode;
        }
        #endregion

        #region Commands

        /// <summary>
        /// Returns null when the code has no row, and the first row when more than one shares the
        /// code.
        /// </summary>
        public ItemTrackingCode GetByCode(Connection connection, string code)
        {
            string sql = "Select * From ItemTrackingCodeTable where Code=@Code";
            using (SqliteCommand cmd = connection.CreateCommand(sql))
            {
                // The code is bound as a text parameter, so the match is on the exact stored text.
                cmd.Parameters.Add(new SqliteParameter("@Code", SqliteType.Text) { Value = code });
                return GetList<ItemTrackingCode>(connection, cmd, ItemTrackingCodePopulator).FirstOrDefault();
            }
        }

        /// <summary>
        /// Returns every code with no limit.
        /// </summary>
        public List<ItemTrackingCode> ItemTrackingCodesGetAll(Connection connection)
        {
            // There is no ORDER BY, so the rows come back in whatever order SQLite returns them.
            string sql = "Select * From ItemTrackingCodeTable";

            using (SqliteCommand cmd = connection.CreateCommand(sql))
            {
                return GetList<ItemTrackingCode>(connection, cmd, ItemTrackingCodePopulator);
            }
        }
        #endregion
    }
}
