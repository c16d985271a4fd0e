/*
 * Static logger that saves log entries through a lazily created log service. It filters entries
 * against a minimum level that Init reads from preferences. Both convenience overloads build an
 * entry and pass it to the entry overload, which is fire-and-forget. The remaining methods convert
 * in both directions between log levels and their localized display strings.
 */
using System;
using MelriVik.Omni.Domain.DataModel.Base.Log;
using MelriVik.Omni.Domain.Services.Base.Logs;
using MelriVik.Omni.Infrastructure.Data.SQLite.Logs;
using Java.Util;

namespace Presentation.Utils
{
    public class Logger
	{
        private static LogLevel logLevel;

        public static void Init(Android.Content.Context context)
        {
            // The stored int is cast straight to the enum, with 1 as the default. Until Init runs,
            // the field holds the enum's zero value, and filtering uses that.
            logLevel = (LogLevel)Utils.PreferenceUtils.GetInt(context, Utils.PreferenceUtils.LogLevelLog, 1);
        }

        public static void Log(LogLevel level, Exception ex)
        {
            // Both overloads tag the entry as LogType.Error, whatever level is passed.
            Log(new Log()
            {
                Stacktrace = ex.StackTrace,
                Message = ex.Message,
                LogLevel = level,
                LogType = LogType.Error
            });
        }

        public static void Log(LogLevel level, string message)
        {
            Log(new Log()
            {
                Message = message,
                LogLevel = level,
                LogType = LogType.Error
            });
        }

        private static LogService logService;

        /// <summary>
        /// Because the method is async void, callers cannot await or observe the save. Exceptions
        /// from the level check, service creation or SaveAsync are all caught, so none escapes this
        /// overload.
        /// </summary>
        public static async void Log(Log log)
        {
            try
            {
                // An entry is saved only when its level is at or above the configured minimum,
                // compared by the enum's underlying values.
                if(logLevel <= log.LogLevel)
                {
                    // The service is created for the first entry that passes the filter and is
                    // reused for later ones.
                    if(logService == null)
                        logService = new LogService(new LogRepository());
                    try
                    {
                        await logService.SaveAsync(log);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public static System.Collections.Generic.List<string> GetLogLevelStrings(Android.Content.Context context)
        {
            var list = new System.Collections.Generic.List<string>();
            list.Add(context.GetString(Resource.String.LogLevelResourceOff));
            list.Add(context.GetString(Resource.String.LogLevelResourceError));
            list.Add(context.GetString(Resource.String.LogLevelResourceDebug));
            return list;
        }

        public static string GetLogLevelString(Android.Content.Context context, LogLevel logLevel)
        {
            switch (logLevel)
            {
                case LogLevel.Off:
                    return context.GetString(Resource.String.LogLevelResourceOff);
                case LogLevel.Error:
                    return context.GetString(Resource.String.LogLevelResourceError);
                case LogLevel.Debug:
                    return context.GetString(Resource.String.LogLevelResourceDebug);
                default:
                    return context.GetString(Resource.String.LogLevelResourceDebug);
            }
        }

        public static LogLevel GetLogLevelType(Android.Content.Context context, string logLevel)
        {
            if (logLevel == context.GetString(Resource.String.LogLevelResourceOff))
                return LogLevel.Off;
            if (logLevel == context.GetString(Resource.String.LogLevelResourceError))
                return LogLevel.Error;
            // Any string matching neither the Off nor the Error resource maps to Debug. This
            // mirrors the default branch of GetLogLevelString.
            return LogLevel.Debug;
        }
    }
}
