namespace Presentation.Activities.Settings
{
    /// <summary>
    /// A settings file (XML, root element SettingsConfig). Empty strings and zero numbers mean
    /// the file does not set that value.
    /// </summary>
    public class SettingsConfig
    {
        public string Url { get; set; }
        public int Timeout { get; set; }
        public string LsKey { get; set; }
        public string StoreId { get; set; }
        public string TerminalId { get; set; }
        public int BatchSize { get; set; }
        public int UpdateFrequency { get; set; }
    }
}
