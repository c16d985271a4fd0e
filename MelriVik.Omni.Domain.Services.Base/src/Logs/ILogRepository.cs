using System.Collections.Generic;
using MelriVik.Omni.Domain.DataModel.Base.Log;

namespace MelriVik.Omni.Domain.Services.Base.Logs
{
    /// <summary>
    /// Storage for Log entries keyed by int id. DeleteOldLogs takes no arguments, so the
    /// implementation alone decides which entries it removes.
    /// </summary>
    public interface ILogRepository
    {
        //  IN:  A log
        void Save(Log log);

        //  IN:  A log Id
        void Delete(int id);

        //  IN:  nothing
        void DeleteOldLogs();

        //  IN:  nothing
        void DeleteAll();

        // IN:  Id of a log
        Log Get(int id);

        // IN:    LogLevel and LogType
        List<Log> Get(LogLevel level, LogType type);

        //  IN:  Log level
        //  OUT: List of all logs with that log level
        List<Log> GetAll(LogLevel level);

        //  IN:  nothing
        //  OUT: List of all logs
        List<Log> GetAll();
    }
}
