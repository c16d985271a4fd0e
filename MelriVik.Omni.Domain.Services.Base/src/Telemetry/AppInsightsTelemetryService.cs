/*
 * Sends usage events, metrics and exceptions to up to two Application Insights clients, an
 * internal one and a customer one, each built from a connection string. Initialize must run first:
 * it builds the shared global dimensions and both clients. Reconfigure later resets the three send
 * flags and may rebuild the customer client, leaving the internal client as it is. Each Track
 * method checks its flag, merges global and caller dimensions into a fresh dictionary, and sends
 * the same data to each non-null client.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using MelriVik.Omni.Domain.DataModel.Base.Telemetry;
using Microsoft.ApplicationInsights;
using Microsoft.ApplicationInsights.DataContracts;
using Microsoft.ApplicationInsights.Extensibility;

namespace MelriVik.Omni.Domain.Services.Base.Telemetry
{
    public sealed class AppInsightsTelemetryService : ITelemetryService
    {
        private TelemetryClient? internalClient;
        private TelemetryClient? customerClient;
        private string? activeCustomerConnectionString;
        private bool sendUsage;
        private bool sendExceptions;
        private bool sendPerformanceMetrics;
        /// <summary>
        /// Starts empty so that MergedDimensions still works if a Track method runs before
        /// Initialize.
        /// </summary>
        private Dictionary<string, string> globalDimensions = new Dictionary<string, string>();

        public void Initialize(TelemetrySettings settings, TelemetryApplication application)
        {
            globalDimensions = BuildGlobalDimensions(application);

            internalClient = CreateClient(settings.InternalConnectionString);
            // The master Enabled switch overrides each category: Enabled false with SendUsage true
            // gives sendUsage false.
            sendUsage = settings.Enabled && settings.SendUsage;
            sendExceptions = settings.Enabled && settings.SendExceptions;
            sendPerformanceMetrics = settings.Enabled && settings.SendPerformanceMetrics;

            // Disabling nulls the customer string, so CreateClient returns no customer client. The
            // internal client is built even when disabled, but the send flags still block it.
            activeCustomerConnectionString = settings.Enabled ? settings.ConnectionString : null;
            customerClient = CreateClient(activeCustomerConnectionString);
        }

        public void Reconfigure(TelemetrySettings settings)
        {
            sendUsage = settings.Enabled && settings.SendUsage;
            sendExceptions = settings.Enabled && settings.SendExceptions;
            sendPerformanceMetrics = settings.Enabled && settings.SendPerformanceMetrics;

            // Only recreate the customer client if its connection string actually changed
            string? newConnStr = settings.Enabled ? settings.ConnectionString : null;
            // A switch to disabled turns the string to null and drops the customer client.
            // Re-enabling with the earlier string counts as a change and builds a new client.
            if (newConnStr != activeCustomerConnectionString)
            {
                activeCustomerConnectionString = newConnStr;
                customerClient = CreateClient(activeCustomerConnectionString);
            }
        }

        private static TelemetryClient? CreateClient(string? connectionString)
        {
            // A null or blank string yields no client, and the null-conditional calls then skip
            // that destination.
            if (string.IsNullOrWhiteSpace(connectionString))
                return null;

            try
            {
                var config = TelemetryConfiguration.CreateDefault();
                config.ConnectionString = connectionString;
                return new TelemetryClient(config);
            }
            catch
            {
                // Never let telemetry initialization break the host application
                return null;
            }
        }

        public void TrackEvent(string name, Dictionary<string, string>? extraDimensions = null)
        {
            if (!sendUsage) return;

            var dims = MergedDimensions(extraDimensions);
            internalClient?.TrackEvent(name, dims);
            customerClient?.TrackEvent(name, dims);
        }

        public void TrackMetric(string name, double value, Dictionary<string, string>? extraDimensions = null)
        {
            if (!sendPerformanceMetrics) return;

            var dims = MergedDimensions(extraDimensions);
            internalClient?.TrackMetric(name, value, dims);
            customerClient?.TrackMetric(name, value, dims);
        }

        public void TrackException(Exception ex, Dictionary<string, string>? extraDimensions = null)
        {
            // A null exception is ignored rather than passed to the clients.
            if (!sendExceptions || ex == null) return;

            var dims = MergedDimensions(extraDimensions);
            internalClient?.TrackException(ex, dims);
            customerClient?.TrackException(ex, dims);
        }

        private Dictionary<string, string> MergedDimensions(Dictionary<string, string>? extraDimensions)
        {
            // The copy keeps caller extras out of the shared globals. On a key clash the extra
            // value wins: an extra "LSC OS" entry replaces the global one.
            var merged = new Dictionary<string, string>(globalDimensions);
            if (extraDimensions != null)
            {
                foreach (var kvp in extraDimensions)
                    merged[kvp.Key] = kvp.Value;
            }
            return merged;
        }

        public void Flush()
        {
            internalClient?.Flush();
            customerClient?.Flush();
        }

        private static Dictionary<string, string> BuildGlobalDimensions(TelemetryApplication application)
        {
            var dims = new Dictionary<string, string>
            {
                ["LSC LS Application"] = Enum.GetName(typeof(TelemetryApplication), application) ?? application.ToString()
            };

            // GetEntryAssembly can return null, which leaves the name and version as "Unknown".
            var asm = Assembly.GetEntryAssembly();
            dims["LSC App Name"] = asm?.GetName().Name ?? "Unknown";
            dims["LSC App Version"] = asm?.GetName().Version?.ToString() ?? "Unknown";
            dims["LSC OS"] = Environment.OSVersion.Platform.ToString();
            dims["LSC OS Version"] = Environment.OSVersion.VersionString;
            dims["LSC Machine Name"] = Environment.MachineName;

            return dims;
        }
    }
}
