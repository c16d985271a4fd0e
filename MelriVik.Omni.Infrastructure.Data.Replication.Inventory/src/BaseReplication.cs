/*
 * Provides the state and helpers that each replication class builds on: the service repository,
 * the retry limits, and the DataSync and log repositories. The constructor sets 3 service attempts
 * and 2 local save attempts, which subclasses read in their retry loops. Subclasses call
 * LastDataSync before a run and SaveToDataSync after each batch, so the stored key and the
 * InitialReplicationDone flag carry state from one run to the next. The XML helpers read the first
 * matching element, and HandleXmlFromNav turns a non-success response code into an exception.
 */
using System;
using System.Xml;
using MelriVik.Omni.Domain.DataModel.Base;
using MelriVik.Omni.Domain.DataModel.Base.Log;
using MelriVik.Omni.Domain.DataModel.Inventory;
using MelriVik.Omni.Domain.DataModel.Inventory.DataSyncs;
using MelriVik.Omni.Domain.DataModel.Inventory.Menus.ActionItems;
using MelriVik.Omni.Domain.Services.Base.Logs;
using MelriVik.Omni.Domain.Services.Inventory.DataSyncs;
using MelriVik.Omni.Infrastructure.Data.Omniservice.Inventory.Replication;
using MelriVik.Omni.Infrastructure.Data.SQLite.Logs;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.DataSyncing;

namespace MelriVik.Omni.Infrastructure.Data.Replication.Inventory
{
    public abstract class BaseReplication
    {
        /// <summary>
        /// Maximum number of batches in one Replicate call; hitting it with records left makes the
        /// subclasses throw.
        /// </summary>
        protected const int FAILSAFE_LOOP_ITERATIONS = 500;
        protected ReplicationRepository replicationRepository;
        /// <summary>
        /// Number of service attempts per batch, set to 3 in the constructor.
        /// </summary>
        protected int retryCounter;
        /// <summary>
        /// Number of local save attempts per batch, set to 2 in the constructor.
        /// </summary>
        protected int sqlRetryCounter;
        public string ThreadId { get; set; }
        /// <summary>
        /// Reset and set by subclasses to the expected total for the current run.
        /// </summary>
        public int TotalCount { get; set; }
        private IDataSyncRepository iDataSyncRepository;
        private ILogRepository iLogRepository;

        public BaseReplication()
        {
            replicationRepository = new ReplicationRepository();
            // Each instance gets its own new GUID string.
            ThreadId = Guid.NewGuid().ToString();
            TotalCount = 0;
            retryCounter = 3;
            sqlRetryCounter = 2;
            iDataSyncRepository = new DataSyncRepository();
            iLogRepository = new LogRepository();
        }

        /// <summary>
        /// Completion is derived here: incremental mode, or a count equal to the total (for example
        /// 350 of 350), sets InitialReplicationDone, while 349 of 350 in Full mode leaves it false.
        /// </summary>
        protected void SaveToDataSync(DataSyncCode code, int count, int totalCount, string lastRecordKey, string maxRecordKey, DataUpdateType dataUpdateType)
        {
            DataSync dataSync = new DataSync(code);
            dataSync.Count = count;
            dataSync.TotalCount = totalCount;
            dataSync.LastRowUpdated = true;
            dataSync.LastRecordKey = lastRecordKey;
            dataSync.MaxRecordKey = maxRecordKey;
            dataSync.DataUpdateType = dataUpdateType;
            if (dataUpdateType == DataUpdateType.Incremental || count == totalCount)
            {
                dataSync.InitialReplicationDone = true;
            }
            iDataSyncRepository.DataSyncSave(dataSync);
        }

        /// <summary>
        /// Same record as the other overload, but the caller decides completion; incremental mode
        /// always sets the flag regardless of the argument.
        /// </summary>
        protected void SaveToDataSync(DataSyncCode code, int count, int totalCount, string lastRecordKey, string maxRecordKey, DataUpdateType dataUpdateType, bool initialReplicationDone)
        {
            DataSync dataSync = new DataSync(code);
            dataSync.Count = count;
            dataSync.TotalCount = totalCount;
            dataSync.LastRowUpdated = true;
            dataSync.LastRecordKey = lastRecordKey;
            dataSync.MaxRecordKey = maxRecordKey;
            dataSync.DataUpdateType = dataUpdateType;
            dataSync.InitialReplicationDone = (dataUpdateType == DataUpdateType.Incremental) || initialReplicationDone;
            
            iDataSyncRepository.DataSyncSave(dataSync);
        }

        /// <summary>
        /// Looks up the row by code and mode and returns its LastRecordKey, or "" when no row
        /// exists.
        /// </summary>
        protected string LastDataSyncKey(DataSyncCode code, DataUpdateType dataUpdateType)
        {
            DataSync dataSync = iDataSyncRepository.DataSyncGetById(code, dataUpdateType);
            return dataSync == null ? "" : dataSync.LastRecordKey;
        }

        /// <summary>
        /// Lookup by code alone; subclasses treat a null result as a first-ever run that clears
        /// local data.
        /// </summary>
        protected DataSync LastDataSync(DataSyncCode code)
        {
            return iDataSyncRepository.DataSyncGetById(code);
        }

        /// <summary>
        /// Always logs at Error level. With an exception, it appends that exception's message, the
        /// inner message (blank if there is none) and the stack trace.
        /// </summary>
        protected void SaveToLog(string source, string message, Exception ex = null)
        {
            Log log = new Log();
            log.LogLevel = LogLevel.Error;
            log.Message = message;
            if (ex != null)
            {
                string innerEx = "";
                if (ex.InnerException != null)
                {
                    innerEx = ex.InnerException.Message;
                }
                log.Message += " " + ex.Message + " - InnerEx: " + innerEx;
                log.Stacktrace = ex.StackTrace;
            }

            iLogRepository.Save(log);
        }

        protected string ParseResponseCode(XmlNodeList responseCode)
        {
            // XmlNodeList.Item(0) returns null for an empty list, so a missing element fails with
            // a NullReferenceException on InnerText.
            XmlNode item = responseCode.Item(0);
            return item.InnerText;
        }

        protected string ParseResponseText(XmlNodeList responseText)
        {
            XmlNode item = responseText.Item(0);
            return item.InnerText;
        }

        protected string ParseElement(XmlNodeList element)
        {
            XmlNode item = element.Item(0);
            return item.InnerText;
        }

        /// <summary>
        /// Any Response_Code other than "0000" throws a plain Exception that carries the code and
        /// the Response_Text; a missing Response_Code element fails inside ParseResponseCode
        /// instead.
        /// </summary>
        protected void HandleXmlFromNav(XmlDocument doc)
        {
            string responseCode = ParseResponseCode(doc.GetElementsByTagName("Response_Code"));
            string responseText = string.Empty;
            if (responseCode != "0000")
            {
                responseText = ParseResponseText(doc.GetElementsByTagName("Response_Text"));
                throw new Exception("Error response code from NAV: " + responseCode + " - " + responseText);
            }
        }

        /// <summary>
        /// A bool is returned unchanged. Any other value is true only when its string form is
        /// exactly "1" or "true", so "True" gives false. Any exception, including the one from
        /// calling GetType on null, yields false.
        /// </summary>
        protected bool ToBool(object value)
        {
            try
            {
                if (value.GetType() == typeof(bool))
                {
                    return Convert.ToBoolean(value);
                }
                else if (value == null || value == DBNull.Value)
                    return false;
                else
                {
                    if (value.ToString() == "1" || value.ToString() == "true")
                        return true;
                    else
                        return false;
                }
            }
            catch
            {
                return false;
            }            
        }
    }
}
