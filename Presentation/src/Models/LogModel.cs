using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;
using MelriVik.Omni.Domain.DataModel.Base.Log;
using MelriVik.Omni.Domain.Services.Base.Logs;
using MelriVik.Omni.Infrastructure.Data.SQLite.Logs;

namespace Presentation.Models
{
    /// <summary>
    /// Reads log entries from the local SQLite store.
    /// </summary>
    public class LogModel : BaseModel
    {
        private readonly LogService logService;

        public LogModel(Context context) : base(context)
        {
            logService = new LogService(new LogRepository());
        }
        
        /// <summary>
        /// Entries of every type at the given level are returned; null means the read failed and
        /// the error was already shown.
        /// </summary>
        public async Task<List<Log>> GetLogs(LogLevel logLevel)
        {
            List<Log> logs = null;
            try
            {
                logs = await logService.GetAllAsync(logLevel);
            }
            catch (Exception ex)
            {
                await HandleUIExceptionAsync(ex);
            }

            return logs;
        }

    }
}
