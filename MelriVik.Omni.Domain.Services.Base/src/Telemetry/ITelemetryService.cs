/*
 * Defines a telemetry contract: Initialize with settings and an application, Reconfigure with
 * settings alone, then track named events, numeric metrics and exceptions, and Flush.
 */
#nullable enable

using System;
using System.Collections.Generic;
using MelriVik.Omni.Domain.DataModel.Base.Telemetry;

namespace MelriVik.Omni.Domain.Services.Base.Telemetry
{
    public interface ITelemetryService
    {
        void Initialize(TelemetrySettings settings, TelemetryApplication application);
        void Reconfigure(TelemetrySettings settings);
        /// <summary>
        /// Each tracking call may omit extraDimensions or pass null, as the nullable annotation
        /// allows.
        /// </summary>
        void TrackEvent(string name, Dictionary<string, string>? extraDimensions = null);
        void TrackMetric(string name, double value, Dictionary<string, string>? extraDimensions = null);
        void TrackException(Exception ex, Dictionary<string, string>? extraDimensions = null);
        void Flush();
    }
}
