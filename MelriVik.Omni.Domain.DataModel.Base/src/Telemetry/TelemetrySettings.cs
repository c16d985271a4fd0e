/*
 * Telemetry settings: an Enabled flag, three flags for what to send, and two connection strings;
 * all start as false or null.
 */
namespace MelriVik.Omni.Domain.DataModel.Base.Telemetry
{
    public class TelemetrySettings
    {
        public bool Enabled { get; set; }
        public bool SendUsage { get; set; }
        public bool SendExceptions { get; set; }
        public bool SendPerformanceMetrics { get; set; }
        public string InternalConnectionString { get; set; }
        public string ConnectionString { get; set; }
    }
}
