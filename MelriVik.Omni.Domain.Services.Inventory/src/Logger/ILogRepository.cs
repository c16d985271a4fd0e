/*
 * Declares a contract for a log store: saving one Log, clearing entries older than a number of
 * days, and reading the last rows.
 */
using MelriVik.Omni.Domain.DataModel.Inventory.Logger;
using System.Collections.Generic;

namespace MelriVik.Omni.Domain.Services.Inventory.Logger
{
    public interface ILogRepository
    {
        void LogSave(Log log);
        void LogClearOlderThan(int days);
        List<Log> LogGetLastRows(int numberOfRows);
    }
}
