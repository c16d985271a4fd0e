namespace MelriVik.Omni.Domain.DataModel.Base.Log
{
    /// <summary>
    /// Ordered from most to least detailed: an entry is kept when its level is at or above the
    /// configured one, so Off keeps nothing.
    /// </summary>
    public enum LogLevel
    {
        Debug,
        Information,
        Warning,
        Error,
        Off
    }
}
