/*
 * Writes, reads and prunes log entries through an ILogRepository. Each public async method runs a
 * private synchronous counterpart via Task.Run, and an exception can be saved by first being
 * turned into a Log.
 */
using MelriVik.Omni.Domain.DataModel.Inventory.Logger;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MelriVik.Omni.Domain.Services.Inventory.Logger
{
    public class LogService
    {
        private ILogRepository repository;

        public LogService(ILogRepository repository)
        {
            this.repository = repository;
        }

        private void LogSave(Log log)
        {
            repository.LogSave(log);
        }

        /// <summary>
        /// Only the exception's Message and StackTrace are copied into the new Log; the exception
        /// type and any inner exceptions are not recorded.
        /// </summary>
        private void LogSave(Exception exception)
        {
            var log = new Log("")
            {
                StackTrace = exception.StackTrace,
                Message = exception.Message
            };

            LogSave(log);
        }

        /// <summary>
        /// The cut-off for how old an entry must be is decided by the repository, which receives
        /// the day count unchanged.
        /// </summary>
        private void LogClearOlderThan(int days)
        {
            repository.LogClearOlderThan(days);
        }

        private List<Log> LogGetLastRows(int numberOfRows)
        {
            return repository.LogGetLastRows(numberOfRows);
        }

        #region Async methods

        public async Task LogSaveAsync(Log log)
        {
            await Task.Run(() => LogSave(log));
        }

        public async Task LogSaveAsync(Exception exception)
        {
            await Task.Run(() => LogSave(exception));
        }

        public async Task LogClearOlderThanAsync(int days)
        {
            await Task.Run(() => LogClearOlderThan(days));
        }

        public async Task<List<Log>> LogGetLastRowsAsync(int numberOfRows)
        {
            return await Task.Run(() => LogGetLastRows(numberOfRows));
        }
        #endregion
    }
}
