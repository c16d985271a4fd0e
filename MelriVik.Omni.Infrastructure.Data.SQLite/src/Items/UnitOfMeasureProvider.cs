/*
 * Loads an item's units of measure from ITEMUNITOFMEASURETABLE in the SQLite store. It can fetch
 * one unit by item and unit code, or all units for an item. Both queries run through the inherited
 * GetList with UnitOfMeasurePopulator, which builds each UnitOfMeasure from its code and its
 * quantity per unit.
 */
using MelriVik.Omni.Domain.DataModel.Base.Retail;
using MelriVik.Omni.Domain.DataModel.Base.Utils;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;
using Microsoft.Data.Sqlite;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Items
{
    class UnitOfMeasureProvider : DataProvider
    {
        #region Property Populator
        /// <summary>
        /// The quantity arrives as text and is parsed by DecimalUtils.ParseDecimal. Unlike the
        /// ToString reads, the two description casts require text values, so a NULL column throws
        /// InvalidCastException.
        /// </summary>
        public static UnitOfMeasure UnitOfMeasurePopulator(IDataReader reader)
        {
            UnitOfMeasure uom = new UnitOfMeasure(
                reader["UNITOFMEASURECODE"].ToString(),
                DecimalUtils.ParseDecimal(reader["QTYPERUNITOFMEASURE"].ToString())
                );
            uom.Description = (string)reader["DESCRIPTION"];
            uom.ShortDescription = (string)reader["SHORTDESCRIPTION"];
            return uom;
        }

        #endregion
        #region Commands
        /// <summary>
        /// Function to retrieve the item UOM based on a code.
        /// </summary>
        /// <param name="itemId">Item Identification, code.</param>
        /// <returns>The UOM for the supplied Item and UOM Code.</returns>
        internal UnitOfMeasure UOMGetByItemId(Connection connection, string itemId, string code)
        {
            string sql = "Select * From ITEMUNITOFMEASURETABLE where ITEMID=@ITEMID and UNITOFMEASURECODE=@UNITOFMEASURECODE";

            using (SqliteCommand cmd = connection.CreateCommand(sql))
            {
                cmd.Parameters.Add(new SqliteParameter("@ITEMID", SqliteType.Text) { Value = itemId });
                cmd.Parameters.Add(new SqliteParameter("@UNITOFMEASURECODE", SqliteType.Text) { Value = code });
                // SingleOrDefault gives null when no row matches and throws when the item has the
                // same unit code more than once.
                UnitOfMeasure uom = GetList<UnitOfMeasure>(connection, cmd, UnitOfMeasurePopulator).SingleOrDefault();
                return uom;
            }
        }

        /// <summary>
        /// Returns every unit row for the item, in whatever order SQLite yields them, since the
        /// query has no ORDER BY.
        /// </summary>
        public List<UnitOfMeasure> UOMGetListByItemId(Connection connection, string itemId)
        {
            string sql = "Select * From ITEMUNITOFMEASURETABLE where ITEMID=@ITEMID ";

            using (SqliteCommand cmd = connection.CreateCommand(sql))
            {
                cmd.Parameters.Add(new SqliteParameter("@ITEMID", SqliteType.Text) { Value = itemId });
                List<UnitOfMeasure> uomlist = GetList<UnitOfMeasure>(connection, cmd, UnitOfMeasurePopulator);
                return uomlist;
            }
        }
        #endregion
    }
}
