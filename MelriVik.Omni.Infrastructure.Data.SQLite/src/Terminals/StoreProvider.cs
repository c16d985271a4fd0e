/*
 * Reads STORETABLE rows into Store objects, either a single store by its STOREID or the whole
 * table, through the shared DataProvider list helper.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelriVik.Omni.Domain.DataModel.Base.Setup;
using MelriVik.Omni.Domain.DataModel.Base.Setup.SpecialCase;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;
using Microsoft.Data.Sqlite;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Terminals
{
	internal class StoreProvider : DataProvider
	{
        private const string TableName = "STORETABLE";

        private static Store StorePopulator(IDataReader dr)
		{
		    var store = new Store(dr["STOREID"].ToString());
            // The NAME column becomes the store's Description.
            store.Description = dr["NAME"].ToString();
            
            return store;
        }

		public Store GetById(Connection connection, string storeId)
		{
            using (var cmd = connection.CreateCommand("Select * From " + TableName + " Where STOREID=@STOREID"))
            {
                cmd.Parameters.Add(new SqliteParameter("@STOREID", SqliteType.Text) { Value = storeId });
    
                // The primary key on STOREID with NOCASE collation allows at most one match. The
                // result is null when no row matches.
                return GetList<Store>(connection, cmd, StorePopulator).FirstOrDefault();
            }        
		}

        public List<Store> GetList(Connection connection)
        {
            // The query has no ORDER BY, so it fixes no order for the returned stores.
            using (var cmd = connection.CreateCommand("Select * From " + TableName))
            {
                return GetList<Store>(connection, cmd, StorePopulator);

            }
        }
    }
}
