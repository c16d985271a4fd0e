/*
 * Exposes counting-area reads to the domain through ICountingAreaRepository and holds the SQL that
 * creates and drops their table. Each method opens its own Connection and delegates to
 * CountingAreaProvider. The connection is disposed on return, and any failure is wrapped in an
 * InventoryException with ProblemGettingCountingArea.
 */
using System.Collections.Generic;
using MelriVik.Omni.Domain.DataModel.Inventory.Masks;
using MelriVik.Omni.Domain.Services.Inventory.Masks;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;
using MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Masks;
using MelriVik.Omni.Domain.DataModel.Inventory;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Masks
{
    public class CountingAreaRepository : ICountingAreaRepository
    {
        /// <summary>
        /// The key is the pair of mask and area, so the same area id may exist under several masks.
        /// Item totals are not stored here; they are computed from journal lines at read time.
        /// </summary>
        public const string CreateTable = @"CREATE TABLE  IF NOT EXISTS COUNTINGAREATABLE (
			                                            MASKID		nvarchar(20) NOT NULL COLLATE NOCASE,
			                                            AREAID		nvarchar(20) NOT NULL COLLATE NOCASE,
			                                            AREANAME	nvarchar(60) NULL COLLATE NOCASE,
			                                            COUNTEDBY	nvarchar(60) NULL COLLATE NOCASE,
                                            CONSTRAINT PK_COUNTINGAREATABLE  PRIMARY KEY (MASKID, AREAID) );";

        public const string DeleteTable = "DROP TABLE IF EXISTS COUNTINGAREATABLE;";

        public List<CountingArea> CountingAreasGetByMaskId(string maskId)
        {
            try
            {
                // The connection lives only for this call. The returned List is already built when
                // the using block disposes the connection.
                using (Connection dbConnection = new Connection())
                {
                    CountingAreaProvider provider = new CountingAreaProvider();
                    return provider.CountingAreasGetByMaskId(dbConnection, maskId);

                }
            }
            catch (System.Exception ex)
            { throw new InventoryException(InventoryErrorCode.ProblemGettingCountingArea, ex); }
        }

        public List<CountingArea> CountingAreasSearch(string maskId, string searchFor)
        {
            try
            {
                // Same per-call connection pattern as the lookup by mask; the search text is
                // passed through untouched and trimmed by the provider.
                using (Connection dbConnection = new Connection())
                {
                    CountingAreaProvider provider = new CountingAreaProvider();
                    return provider.CountingAreasSearch(dbConnection, maskId, searchFor);

                }
            }
            catch (System.Exception ex)
            { throw new InventoryException(InventoryErrorCode.ProblemGettingCountingArea, ex); }
        }
    }
}
