/*
 * Log entry record whose constructor stamps the local time of creation; a caller may overwrite
 * that time through the setter.
 */
using System;

namespace MelriVik.Omni.Domain.DataModel.Base.Log
{
    public class Log
    {
        public int Id { get; set; }
        public DateTime TimeStamp { get; set; }
        public LogLevel LogLevel { get; set; }
        public LogType LogType { get; set; }
        public string Message { get; set; }
        public string Stacktrace { get; set; }

        public Log()
        {
            TimeStamp = DateTime.Now;
        }
    }
}
