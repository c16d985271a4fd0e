/*
 * Stores and queries the app's log entries in LOGTABLE, opening a new Connection for every call.
 * Writes go through Execute, and reads go through Read, which maps each row to a Log. Timestamps
 * are kept as fixed-width invariant text, so as strings they compare in time order. DeleteOldLogs
 * relies on that ordering.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using MelriVik.Omni.Domain.DataModel.Base.Log;
using MelriVik.Omni.Domain.Services.Base.Logs;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;
using Microsoft.Data.Sqlite;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Logs
{
    /// <summary>
    /// The app's log entries in LOGTABLE, newest first. DeleteOldLogs keeps the last week.
    /// </summary>
    public class LogRepository : ILogRepository
    {
        /// <summary>
        /// DeleteOldLogs removes entries older than this many days, counted back from the current
        /// local time.
        /// </summary>
        private const int DaysKept = 7;

        public void Save(Log log)
        {
            // The format puts the four-digit year first and zero-pads every part, so SQL string
            // comparison follows time order. Seconds are kept and fractions of a second are
            // dropped.
            Execute("insert into LOGTABLE (LOGLEVEL, LOGTYPE, MESSAGE, STACKTRACE, CREATEDATE) values (@LOGLEVEL, @LOGTYPE, @MESSAGE, @STACKTRACE, @CREATEDATE)",
                new SqliteParameter("@LOGLEVEL", SqliteType.Integer) { Value = (int)log.LogLevel },
                new SqliteParameter("@LOGTYPE", SqliteType.Integer) { Value = (int)log.LogType },
                new SqliteParameter("@MESSAGE", SqliteType.Text) { Value = (object)log.Message ?? DBNull.Value },
                new SqliteParameter("@STACKTRACE", SqliteType.Text) { Value = (object)log.Stacktrace ?? DBNull.Value },
                new SqliteParameter("@CREATEDATE", SqliteType.Text) { Value = log.TimeStamp.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) });
        }

        public void Delete(int id)
        {
            Execute("delete from LOGTABLE where ID = @ID", new SqliteParameter("@ID", SqliteType.Integer) { Value = id });
        }

        public void DeleteOldLogs()
        {
            // The cut-off is now minus seven days at second precision. A row whose CREATEDATE
            // equals the cut-off is kept, because the test is strictly less than.
            Execute("delete from LOGTABLE where CREATEDATE < @CREATEDATE",
                new SqliteParameter("@CREATEDATE", SqliteType.Text) { Value = DateTime.Now.AddDays(-DaysKept).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) });
        }

        public void DeleteAll()
        {
            Execute("delete from LOGTABLE");
        }

        public Log Get(int id)
        {
            List<Log> logs = Read("select * from LOGTABLE where ID = @ID", new SqliteParameter("@ID", SqliteType.Integer) { Value = id });
            // Returns null when no row has the id.
            return logs.Count > 0 ? logs[0] : null;
        }

        public List<Log> Get(LogLevel level, LogType type)
        {
            return Read("select * from LOGTABLE where LOGLEVEL = @LOGLEVEL and LOGTYPE = @LOGTYPE order by ID desc",
                new SqliteParameter("@LOGLEVEL", SqliteType.Integer) { Value = (int)level },
                new SqliteParameter("@LOGTYPE", SqliteType.Integer) { Value = (int)type });
        }

        public List<Log> GetAll(LogLevel level)
        {
            return Read("select * from LOGTABLE where LOGLEVEL = @LOGLEVEL order by ID desc",
                new SqliteParameter("@LOGLEVEL", SqliteType.Integer) { Value = (int)level });
        }

        public List<Log> GetAll()
        {
            return Read("select * from LOGTABLE order by ID desc");
        }

        private void Execute(string sql, params SqliteParameter[] parameters)
        {
            // Each call has its own Connection and no transaction, so every write takes effect on
            // its own.
            using (var connection = new Connection())
            using (SqliteCommand command = connection.CreateCommand(sql))
            {
                // An empty params array, as in DeleteAll and GetAll, adds nothing.
                command.Parameters.AddRange(parameters);
                command.ExecuteNonQuery();
            }
        }

        private List<Log> Read(string sql, params SqliteParameter[] parameters)
        {
            var logs = new List<Log>();
            using (var connection = new Connection())
            using (SqliteCommand command = connection.CreateCommand(sql))
            {
                command.Parameters.AddRange(parameters);
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // MESSAGE and STACKTRACE stored as NULL come back as empty strings,
                        // because DBNull's ToString returns an empty string. CREATEDATE is parsed
                        // back with the invariant culture to match the text Save wrote, so any
                        // fraction of a second in the original timestamp is lost.
                        logs.Add(new Log
                        {
                            Id = Convert.ToInt32(reader["ID"]),
                            LogLevel = (LogLevel)Convert.ToInt32(reader["LOGLEVEL"]),
                            LogType = (LogType)Convert.ToInt32(reader["LOGTYPE"]),
                            Message = reader["MESSAGE"].ToString(),
                            Stacktrace = reader["STACKTRACE"].ToString(),
                            TimeStamp = Convert.ToDateTime(reader["CREATEDATE"], CultureInfo.InvariantCulture)
                        });
                    }
                }
            }
            return logs;
        }
    }
}
