/*
 * Reads counting areas for one mask from SQLite and attaches each area's journal-line count and
 * quantity total. Both public methods build a parameterized query and pass it, with the shared
 * populator, to the base GetList, getting back rows sorted by area name. CountingAreaRepository
 * opens the connection and calls them.
 */
using MelriVik.Omni.Domain.DataModel.Inventory.Masks;
using System.Collections.Generic;
using System.Data;
using Microsoft.Data.Sqlite;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;
using MelriVik.Omni.Domain.DataModel.Base.Utils;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Masks
{
    class CountingAreaProvider : DataProvider
    {
        const string TableName = "COUNTINGAREATABLE";

        /// <summary>
        /// Maps one reader row to a CountingArea. NULL columns, such as the totals of an area with
        /// no journal lines, come back as empty strings because DBNull.ToString() returns an empty
        /// string.
        /// </summary>
        private static CountingArea CountingAreaPopulator(IDataReader dr)
        {
            CountingArea countingArea = new CountingArea(dr["AREAID"].ToString());
            countingArea.AreaName = dr["AREANAME"].ToString();
            countingArea.CountedBy = dr["COUNTEDBY"].ToString();
            countingArea.ItemCount = dr["NUMITEMS"].ToString();
            countingArea.ItemQty = dr["QTYITEMS"].ToString();
            // Only a non-empty total is reformatted with N0, which drops decimals and adds group
            // separators. For example, a sum of 1234.4 becomes 1,234 under a culture that groups
            // with commas.
            if (!string.IsNullOrEmpty(countingArea.ItemQty))
                countingArea.ItemQty = DecimalUtils.ParseDecimal(countingArea.ItemQty).ToString("N0");
            return countingArea;
        }

        /// <summary>
        /// The journal line join repeats each area once per line, and distinct collapses those
        /// repeats back to one row per area. The S totals are grouped by mask and area, so only
        /// lines of the area's own mask are counted.
        /// </summary>
        public List<CountingArea> CountingAreasGetByMaskId(Connection connection, string maskId)
        {
            // Both joins are left joins, so an area with no journal lines still appears, with null
            // NUMITEMS and QTYITEMS.
            string query = @"Select distinct c.*, S.NUMITEMS , S.QTYITEMS
        From COUNTINGAREATABLE c left outer join JOURNALLINESTABLE jl on jl.MASKID = c.MASKID and jl.AREAID = c.AREAID  
        LEFT JOIN ( select MASKID,AREAID,count(*) as NUMITEMS,sum(QTY) as QTYITEMS  from JOURNALLINESTABLE group by MASKID,AREAID ) as S 
on jl.MASKID=S.MASKID and jl.AREAID=S.AREAID where c.MASKID=@MASKID ORDER BY c.AREANAME";

            using (Microsoft.Data.Sqlite.SqliteCommand cmd = connection.CreateCommand(query))
            {
                cmd.Parameters.Add(new Microsoft.Data.Sqlite.SqliteParameter("@MASKID", SqliteType.Text) { Value = maskId });

                return GetList<CountingArea>(connection, cmd, CountingAreaPopulator);

            }
        }

        /// <summary>
        /// The same text is tried as an exact area id and, wrapped in %, as a name substring.
        /// </summary>
        public List<CountingArea> CountingAreasSearch(Connection connection, string maskId, string searchFor)
        {
            // AREAID and AREANAME are declared COLLATE NOCASE, so both the exact-id test and the
            // name match ignore ASCII letter case.
            string query = @"Select distinct c.*, S.NUMITEMS , S.QTYITEMS
        From COUNTINGAREATABLE c left outer join JOURNALLINESTABLE jl on jl.MASKID = c.MASKID and jl.AREAID = c.AREAID   
        LEFT JOIN ( select MASKID,AREAID,count(*) as NUMITEMS,sum(QTY) as QTYITEMS  from JOURNALLINESTABLE group by MASKID,AREAID ) as S 
on jl.MASKID=S.MASKID and jl.AREAID=S.AREAID where c.MASKID=@MASKID and (c.AREAID = @SEARCHID OR c.AREANAME like @AREAID ) ORDER BY c.AREANAME";
            using (Microsoft.Data.Sqlite.SqliteCommand cmd = connection.CreateCommand(query))
            {
                cmd.Parameters.Add(new Microsoft.Data.Sqlite.SqliteParameter("@MASKID", SqliteType.Text) { Value = maskId });
                // The @AREAID parameter carries the wrapped LIKE pattern and @SEARCHID carries the
                // bare text. Both are trimmed, so searchFor must not be null.
                cmd.Parameters.Add(new Microsoft.Data.Sqlite.SqliteParameter("@AREAID", SqliteType.Text) { Value = "%" + searchFor.Trim() + "%" });
                cmd.Parameters.Add(new Microsoft.Data.Sqlite.SqliteParameter("@SEARCHID", SqliteType.Text) { Value = searchFor.Trim() });
                return GetList<CountingArea>(connection, cmd, CountingAreaPopulator);

            }
        }
    }

}
