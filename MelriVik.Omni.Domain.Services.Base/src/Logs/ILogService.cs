using System.Collections.Generic;
using System.Threading.Tasks;
using MelriVik.Omni.Domain.DataModel.Base.Log;

namespace MelriVik.Omni.Domain.Services.Base.Logs
{
    /// <summary>
    /// Most save overloads take both the entry's level and an allowed level. One SaveAsync overload
    /// takes no allowed level, so any filtering by level there is left to the implementation.
    /// </summary>
    public interface ILogService
    {
        //  IN:  A log
        void Save(Log log);

        //  IN:  LogLevel, String message
        void Save(LogType logType, LogLevel logLevel, LogLevel allowedLogLevel, string message);

        // IN:    Log
        Task SaveAsync(Log log);

        // IN:    LogLevel, String message
        Task SaveAsync(LogType logType, LogLevel logLevel, string message);

        // IN:    LogLevel, String message
        Task SaveAsync(LogType logType, LogLevel logLevel, LogLevel allowedLogLevel, string message);

        // IN:  Id of a log
        Task DeleteAsync(int id);

        // IN:  nothing
        Task DeleteOldLogsAsync();

        // IN:  nothing
        Task DeleteAllAsync();

        // IN:    Id
        Task<Log> GetAsync(int id);

        // IN:    LogLevel, LogType
        Task<List<Log>> GetAsync(LogLevel level, LogType type);

        //  IN:  Log level
        //  OUT: List of all logs with that log level
        Task<List<Log>> GetAllAsync(LogLevel level);

        //  IN:  nothing
        //  OUT: List of all logs
        Task<List<Log>> GetAllAsync();
    }
}
