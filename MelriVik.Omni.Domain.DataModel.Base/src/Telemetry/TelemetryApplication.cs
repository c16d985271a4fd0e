/*
 * Enum declared without members, so its only values come from casts or default.
 */
namespace MelriVik.Omni.Domain.DataModel.Base.Telemetry
{
    public enum TelemetryApplication
    {
    }
}
