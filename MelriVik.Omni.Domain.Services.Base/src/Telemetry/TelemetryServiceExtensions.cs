using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;

namespace MelriVik.Omni.Domain.Services.Base.Telemetry
{
    /// <summary>
    /// Convenience helpers on top of <see cref="ITelemetryService"/>.
    /// </summary>
    public static class TelemetryServiceExtensions
    {
        /// <summary>
        /// Times an async operation and emits its duration (in milliseconds) as a metric.
        /// </summary>
        public static Task<T> TrackDurationAsync<T>(this ITelemetryService telemetryService,
            string metricName, string connector, Func<Task<T>> operation)
        {
            // Without a service the operation runs untimed and its task is returned directly, with
            // no extra async state machine.
            if (telemetryService == null)
                return operation();

            return TrackDurationInternalAsync(telemetryService, metricName, connector, operation);
        }

        private static async Task<T> TrackDurationInternalAsync<T>(ITelemetryService telemetryService,
            string metricName, string connector, Func<Task<T>> operation)
        {
            var stopwatch = Stopwatch.StartNew();
            try
            {
                // An exception from the operation still propagates, and its duration is recorded
                // in the finally block.
                return await operation().ConfigureAwait(false);
            }
            finally
            {
                stopwatch.Stop();
                // Reporting failures are swallowed so they neither replace the operation's
                // exception nor fail a successful result.
                try
                {
                    // Each metric carries the connector as a dimension, for example 250 ms tagged
                    // "LSC Connector" with the given name.
                    telemetryService.TrackMetric(metricName, stopwatch.Elapsed.TotalMilliseconds,
                        new Dictionary<string, string> { ["LSC Connector"] = connector });
                }
                catch { /* never let telemetry break the call path */ }
            }
        }
    }
}
