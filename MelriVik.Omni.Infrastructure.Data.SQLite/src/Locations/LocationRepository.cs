/*
 * Gives the domain access to inventory locations through ILocationRepository. Each method opens
 * its own Connection and asks a new LocationProvider for the rows. It returns them from inside the
 * using block, and any exception is converted into an InventoryException with an error code
 * specific to that method. The table's create and drop scripts are kept here as public constants.
 */
using System;
using System.Collections.Generic;
using MelriVik.Omni.Domain.DataModel.Inventory;
using MelriVik.Omni.Domain.DataModel.Inventory.Locations;
using MelriVik.Omni.Domain.DataModel.Inventory.QueryModel;
using MelriVik.Omni.Domain.Services.Inventory.Locations;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Locations
{
    public class LocationRepository : ILocationRepository
    {
        /// <summary>
        /// The primary key is STORENO plus LOCATIONCODE, so the same location code can appear once
        /// per store. LOCATIONNAME and TYPE may be NULL.
        /// </summary>
        public const string CreateTable = @"CREATE TABLE  IF NOT EXISTS INVENTORYLOCATIONSTABLE (
			                                        STORENO	nvarchar(10) NOT NULL COLLATE NOCASE,
			                                        LOCATIONCODE	nvarchar(40) NOT NULL COLLATE NOCASE,
			                                        TYPE	nvarchar(10) NULL COLLATE NOCASE,
			                                        LOCATIONNAME	nvarchar(30) NULL COLLATE NOCASE,
                                            CONSTRAINT PK_INVENTORYLOCATIONSTABLE  PRIMARY KEY (STORENO, LOCATIONCODE)
                                        );";

        public const string DeleteTable = @"DROP TABLE IF EXISTS INVENTORYLOCATIONSTABLE;";

        public List<Location> LocationsGetAll()
        {
            try
            {
                using (Connection connection = new Connection())
                {
                    LocationProvider provider = new LocationProvider();
                    // Returning from inside the using block still disposes the connection, after
                    // the full list has been built.
                    return provider.GetAll(connection);
                }
            }     
            catch (Exception ex)
            {
                throw new InventoryException(InventoryErrorCode.locationsGetAllError, ex);
            }       
        }

        /// <summary>
        /// The query is passed through untrimmed, because the provider trims it and adds the
        /// wildcards itself.
        /// </summary>
        public List<Location> LocationsGetByCriteria(string query)
        {
            try
            {
                using (Connection connection = new Connection())
                {
                    LocationProvider provider = new LocationProvider();
                    return provider.GetBySearch(connection, query);
                }
            }     
            catch (Exception ex)
            {
                // A null query makes the provider throw. That failure reaches the caller as an
                // InventoryException with locationsGetGyCriteriaError.
                throw new InventoryException(InventoryErrorCode.locationsGetGyCriteriaError, ex);
            }
        }
    }
}
