/*
 * Holds one log record as an entity keyed by the id passed in, with an integer level, source,
 * message, exception text and stack trace.
 */
using System;
using MelriVik.Omni.Domain.DataModel.Base.Base;


namespace MelriVik.Omni.Domain.DataModel.Inventory.Logger
{
    public class Log : Entity
    {
        public int LogLevel { get; set; }
        public string Source { get; set; }        
        public string Message { get; set; }
        public string StackTrace { get; set; }
        public string Exception { get; set; }
        /// <summary>
        /// SentToWs is an integer flag, not a bool; it starts at 0.
        /// </summary>
        public int SentToWs { get; set; }
        public DateTime CreateDate { get; set; }
        public string CreatedBy { get; set; }

        /// <summary>
        /// Every text field starts empty rather than null, and CreateDate takes the local clock
        /// time at construction, not UTC.
        /// </summary>
        public Log(string Id) : base(Id)
        {
            LogLevel = 0;
            Source = string.Empty;            
            Message = string.Empty;
            Exception = string.Empty;
            StackTrace = string.Empty;
            SentToWs = 0;
            CreateDate = DateTime.Now;
            CreatedBy = string.Empty;
        }
    }
}
