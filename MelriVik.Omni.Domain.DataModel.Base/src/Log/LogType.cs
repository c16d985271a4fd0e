/*
 * Three categories a log entry can be filed under; Error is 0 and so the default.
 */
namespace MelriVik.Omni.Domain.DataModel.Base.Log
{
    public enum LogType
    {
        Error,
        FileEvent,
        Mobile
    }
}
