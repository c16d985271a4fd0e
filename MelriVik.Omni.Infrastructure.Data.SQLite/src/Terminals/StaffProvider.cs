/*
 * Reads one staff row from STAFFTABLE by its id and maps it onto a Staff, resolving the row's
 * store through TerminalRepository along the way.
 */
using System.Data;
using System.Linq;
using MelriVik.Omni.Domain.DataModel.Base.Setup;
using MelriVik.Omni.Domain.DataModel.Base.Setup.SpecialCase;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;
using Microsoft.Data.Sqlite;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Terminals
{
	internal class StaffProvider : DataProvider
	{
        private const string TableName = "STAFFTABLE";

        private static Staff StaffPopulator(IDataReader dr)
        {
			Staff staff = new Staff(dr["STAFFID"].ToString());
            staff.FirstName = dr["FIRSTNAME"].ToString();
            staff.Password = dr["PASSWORD"].ToString();
			staff.LastName = dr["LASTNAME"].ToString();
            staff.InventoryActive = SqlMobileHelper.ToBool(dr["INVENTORYACTIVE"]);
            staff.InventoryMainMenuId = dr["INVENTORYMAINMENUID"].ToString();
            // For each staff row this opens a further connection through
            // TerminalRepository.StoreGetById while this query's reader is still open. A failed
            // store lookup arrives here as an InventoryException.
            staff.Store = new TerminalRepository().StoreGetById(dr["STOREID"].ToString());
			
			return staff;
		}

		public Staff GetById(Connection connection, string staffId)
		{            
            using (var cmd = connection.CreateCommand("Select * From " + TableName + " Where STAFFID=@STAFFID"))
            {
                cmd.Parameters.Add(new SqliteParameter("@STAFFID", SqliteType.Text){ Value = staffId });
                
                // STAFFID is the primary key with NOCASE collation, so at most one row matches and
                // ASCII case is ignored. FirstOrDefault gives null when no row matches.
                return GetList<Staff>(connection, cmd, StaffPopulator).FirstOrDefault();
            }
		}


    }
}
