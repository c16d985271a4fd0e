/*
 * Maps one row of a data sync status table to a DataSync. The code and update type are parsed from
 * text by enum name. Counts, flags and the date are converted straight from the column objects.
 */
using System;
using System.Data;
using MelriVik.Omni.Domain.DataModel.Inventory.DataSyncs;
using MelriVik.Omni.Domain.DataModel.Inventory.Menus.ActionItems;
using Microsoft.Data.Sqlite;
 
namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.DataSyncing
{
    class DataSyncFactory 
    {
        internal static class FieldNames
        {
            public const string Code = "CODE";
            public const string Count = "COUNT";
            public const string TotalCount = "TOTALCOUNT";
            public const string LastRowUpdated = "LASTROWUPDATED";
            public const string DataUpdateType = "DATAUPDATETYPE";
            public const string LastRecordKey = "LASTRECORDKEY";
            public const string MaxRecordKey = "MAXRECORDKEY";
            public const string InitialReplicationDone = "INITIALREPLICATIONDONE";
            public const string CreateDate = "CREATEDATE";
            public const string CreatedBy = "CREATEDBY";
        }


        public DataSync BuildEntity(IDataReader reader)
        {
             // Enum.Parse ignores case and also accepts a numeric string. A name that matches no
             // member throws ArgumentException.
             var code = (DataSyncCode)Enum.Parse(typeof(DataSyncCode), reader[FieldNames.Code].ToString(), true);
            var dataSync = new DataSync(code);

            // Convert works on the raw column object, so a SQLite integer such as 42L becomes 42.
            // A NULL column throws InvalidCastException instead of defaulting.
            dataSync.Count = Convert.ToInt32(reader[FieldNames.Count]);
            dataSync.DataUpdateType = (DataUpdateType)Enum.Parse(typeof(DataUpdateType), reader[FieldNames.DataUpdateType].ToString(), true);
            dataSync.LastRecordKey = reader[FieldNames.LastRecordKey].ToString();
            dataSync.MaxRecordKey = reader[FieldNames.MaxRecordKey].ToString();
            dataSync.CreateDate = Convert.ToDateTime(reader[FieldNames.CreateDate]);
            dataSync.CreatedBy = reader[FieldNames.CreatedBy].ToString();
            dataSync.TotalCount = Convert.ToInt32(reader[FieldNames.TotalCount]);
            // Convert.ToBoolean turns any nonzero integer into true and 0 into false, and also
            // accepts the strings "True" and "False".
            dataSync.LastRowUpdated = Convert.ToBoolean(reader[FieldNames.LastRowUpdated]);
            dataSync.InitialReplicationDone = Convert.ToBoolean(reader[FieldNames.InitialReplicationDone]);

            return dataSync;
        }
    }
}
