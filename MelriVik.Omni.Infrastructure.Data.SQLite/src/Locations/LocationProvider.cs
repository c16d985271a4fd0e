/*
 * Reads and clears inventory locations in a single table over a connection supplied by the caller.
 * Both read methods map rows through LocationPopulator and pass their command to the inherited
 * GetList. GetAll sorts by name, while GetBySearch filters by a name pattern. DeleteAll builds a
 * delete Statement with no conditions and runs it through ExecuteNonQuery.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelriVik.Omni.Domain.DataModel.Inventory.Locations;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;
using Microsoft.Data.Sqlite;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Locations
{
    class LocationProvider : DataProvider
    {
        private const string TableName = "INVENTORYLOCATIONSTABLE";
        /// <summary>
        /// Only LOCATIONCODE and LOCATIONNAME are mapped. The STORENO and TYPE columns are not
        /// read.
        /// </summary>
        private static Location LocationPopulator(IDataReader dr)
        {
            var address = new Location(dr["LOCATIONCODE"].ToString());
            address.Name = dr["LOCATIONNAME"].ToString();
            return address;
        }

        public List<Location> GetAll(Connection connection)
        {
            string cmdText = "select * from " + TableName + " Order by LOCATIONNAME asc";
            using (SqliteCommand cmd = connection.CreateCommand(cmdText))
            {
                return GetList<Location>(connection, cmd, LocationPopulator);
            }
        }

        public List<Location> GetBySearch(Connection connection, string query)
        {
            // The search uses a parameter rather than text concatenation, so the user's term never
            // becomes part of the SQL text.
            string cmdText = "select * from " + TableName + " where LOCATIONNAME like @SearchText";
            using (SqliteCommand cmd = connection.CreateCommand(cmdText))
            {
                cmd.Parameters.Add(
                    new SqliteParameter("@SearchText", SqliteType.Text) { Value = "%" + query.Trim() + "%" });

                return GetList<Location>(connection, cmd, LocationPopulator);
            }
        }

        public void DeleteAll(Connection connection)
        {
            Statement statement = new Statement(TableName, Statement.StatementType.Delete);
            ExecuteNonQuery(connection, statement);
        }
    }
}
