/*
 * Passes log writes, reads and deletes to the injected ILogRepository. The synchronous Save
 * overloads do the work. Each async method wraps the matching repository or Save call in Task.Run
 * and awaits it, so the repository call itself stays synchronous and runs on a thread-pool thread.
 * The overload that takes an allowed level filters before saving, so an entry below that level
 * never reaches the repository.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MelriVik.Omni.Domain.DataModel.Base.Log;

namespace MelriVik.Omni.Domain.Services.Base.Logs
{
    public class LogService : ILogService
    {
        private readonly ILogRepository repository;

        public LogService(ILogRepository repository)
        {
            this.repository = repository;
        }

        public void Save(Log log)
        {
            repository.Save(log);
        }

        /// <summary>
        /// Keeps the entry only when its level is at or above the allowed level.
        /// </summary>
        public void Save(LogType logType, LogLevel logLevel, LogLevel allowedLogLevel, string message)
        {
            // Compares the two levels by their ordering. When the allowed level ranks above the
            // entry's level, the entry is dropped silently and the caller gets no sign of it.
            if (logLevel >= allowedLogLevel)
            {
                Save(new Log { LogType = logType, LogLevel = logLevel, Message = message });
            }
        }

        public async Task SaveAsync(Log log)
        {
            await Task.Run(() => Save(log));
        }

        public async Task SaveAsync(LogType logType, LogLevel logLevel, string message)
        {
            // Builds and saves the entry with no level filter, unlike the overload that takes an
            // allowed level.
            await Task.Run(() => Save(new Log { LogType = logType, LogLevel = logLevel, Message = message }));
        }

        public async Task SaveAsync(LogType logType, LogLevel logLevel, LogLevel allowedLogLevel, string message)
        {
            await Task.Run(() => Save(logType, logLevel, allowedLogLevel, message));
        }

        public async Task DeleteAsync(int id)
        {
            await Task.Run(() => repository.Delete(id));
        }

        public async Task DeleteOldLogsAsync()
        {
            await Task.Run(() => repository.DeleteOldLogs());
        }

        public async Task DeleteAllAsync()
        {
            await Task.Run(() => repository.DeleteAll());
        }

        public async Task<Log> GetAsync(int id)
        {
            return await Task.Run(() => repository.Get(id));
        }

        public async Task<List<Log>> GetAsync(LogLevel level, LogType type)
        {
            return await Task.Run(() => repository.Get(level, type));
        }

        public async Task<List<Log>> GetAllAsync(LogLevel level)
        {
            return await Task.Run(() => repository.GetAll(level));
        }

        public async Task<List<Log>> GetAllAsync()
        {
            return await Task.Run(() => repository.GetAll());
        }
    }
}
