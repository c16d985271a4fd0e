/*
 * Stores sync progress in DATASYNCTABLE, one row per DataSyncCode, using the caller's Connection
 * and the GetList and Save helpers inherited from DataProvider. DataSyncPopulator turns each row
 * back into a DataSync. The enum columns are parsed case-insensitively, so CODE can hold an enum
 * name and DATAUPDATETYPE can hold the enum's integer written as text. Save first looks up the row
 * by code, then builds a Statement that inserts or updates it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelriVik.Omni.Domain.DataModel.Inventory.DataSyncs;
using MelriVik.Omni.Domain.DataModel.Inventory.Menus.ActionItems;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;
using static MelriVik.Omni.Infrastructure.Data.SQLite.DB.Statement;
using Microsoft.Data.Sqlite;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.DataSyncing
{
    public class DataSyncProvider : DataProvider
    {
        private const string TableName = "DATASYNCTABLE";

        /// <summary>
        /// Enum.Parse throws on a CODE or DATAUPDATETYPE value that the enums do not define, so one
        /// bad row makes the whole read fail; Convert.ToBoolean turns any nonzero integer into
        /// true.
        /// </summary>
        private static DataSync DataSyncPopulator(IDataReader dr)
        {
            DataSyncCode code = (DataSyncCode)Enum.Parse(typeof(DataSyncCode), dr["CODE"].ToString(), true);

            var ds = new DataSync(code);
            ds.Count = Convert.ToInt32(dr["COUNT"]);
            ds.DataUpdateType = (DataUpdateType)Enum.Parse(typeof(DataUpdateType), dr["DATAUPDATETYPE"].ToString(), true);
            ds.LastRecordKey = dr["LASTRECORDKEY"].ToString();
            ds.MaxRecordKey = dr["MAXRECORDKEY"].ToString();
            ds.CreateDate = Convert.ToDateTime(dr["CREATEDATE"]);
            ds.CreatedBy = dr["CREATEDBY"].ToString();
            ds.TotalCount = Convert.ToInt32(dr["TOTALCOUNT"]);
            ds.LastRowUpdated = Convert.ToBoolean(dr["LASTROWUPDATED"]);
            ds.InitialReplicationDone = Convert.ToBoolean(dr["INITIALREPLICATIONDONE"]);
            return ds;
        }

        public DataSync GetById(Connection connection, DataSyncCode code, DataUpdateType dataUpdateType)
        {
            const string sql = "Select * From " + TableName + " where CODE=@CODE and DATAUPDATETYPE=@DATAUPDATETYPE limit 1";
            using (var cmd = connection.CreateCommand(sql))
            {
                cmd.Parameters.Add("@CODE", SqliteType.Text).Value = code.ToString();
                // The update type is matched as the text of its integer value, the same form Save
                // writes, so a value of 1 is compared as "1".
                cmd.Parameters.Add("@DATAUPDATETYPE", SqliteType.Text).Value = Convert.ToInt32(dataUpdateType).ToString();
                return  GetList(connection, cmd, DataSyncPopulator).FirstOrDefault();
            }
        }

        /// <summary>
        /// Matches on code alone; if several rows share a code, limit 1 returns whichever SQLite
        /// yields first, and the result is null when none match.
        /// </summary>
        public DataSync GetById(Connection connection, DataSyncCode code)
        {
            const string sql = "Select * From " + TableName + " where CODE=@CODE limit 1";
            using (var cmd = connection.CreateCommand(sql))
            {
                cmd.Parameters.Add("@CODE", SqliteType.Text).Value = code.ToString();
                return GetList(connection, cmd, DataSyncPopulator).FirstOrDefault();
            }
        }

        /// <summary>
        /// Returns the first row flagged LASTROWUPDATED, or null when no row carries the flag.
        /// </summary>
        public DataSync GetLast(Connection connection)
        {
            const string sql = "Select * From " + TableName + " where LASTROWUPDATED=1";
            using (var cmd = connection.CreateCommand(sql))
            {
                return GetList(connection, cmd, DataSyncPopulator).FirstOrDefault();
            }
        }

        public List<DataSync> GetAll(Connection connection)
        {
            // Newest rows come first.
            const string sql = "Select * From " + TableName + " order by CREATEDATE desc";

            using (var cmd = connection.CreateCommand(sql))
            {
                return GetList(connection, cmd, DataSyncPopulator);
            }
        }

        public void Save(Connection connection, DataSync dataSync)
        {
            // dataSync.Id must parse as a DataSyncCode name (case-insensitive), otherwise this
            // throws before anything is written.
            DataSyncCode code = (DataSyncCode)Enum.Parse(typeof(DataSyncCode), dataSync.Id, true);
            DataSync existingDataSync = GetById(connection, code);

            // Existence is checked by code only, ignoring DataUpdateType, and on the update path
            // the CODE condition below rewrites every row with that code.
            Statement.StatementType statementType = existingDataSync == null ? Statement.StatementType.Insert : Statement.StatementType.Update;

            var statement = new Statement(TableName, statementType);
            statement.AddField("CODE", dataSync.Id, SqliteType.Text);
            statement.AddField("COUNT", dataSync.Count, SqliteType.Integer);
            statement.AddField("TOTALCOUNT", dataSync.TotalCount, SqliteType.Integer);
            statement.AddField("LASTROWUPDATED", dataSync.LastRowUpdated, SqliteType.Integer);
            statement.AddField("INITIALREPLICATIONDONE", dataSync.InitialReplicationDone, SqliteType.Integer);
            statement.AddField("DATAUPDATETYPE", Convert.ToInt32(dataSync.DataUpdateType).ToString(), SqliteType.Text);
            statement.AddField("LASTRECORDKEY", dataSync.LastRecordKey, SqliteType.Text);
            statement.AddField("MAXRECORDKEY", dataSync.MaxRecordKey, SqliteType.Text);
            // CREATEDBY is cleared and CREATEDATE is set to the current local time on every save,
            // whether it inserts or updates.
            statement.AddField("CREATEDBY", string.Empty, SqliteType.Text);
            statement.AddField("CREATEDATE", DateTime.Now, SqliteType.Integer);

            statement.AddCondition("CODE", dataSync.Id, SqliteType.Text, ConditionType.Equal);

            Save(connection, statement);
        }
    }
}
