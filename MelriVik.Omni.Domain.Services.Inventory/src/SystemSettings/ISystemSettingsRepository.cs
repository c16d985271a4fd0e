/*
 * Declares a contract for string settings stored by key. Five string properties hold the keys for
 * terminal, store, URL, timeout and barcode mask prefix.
 */
namespace MelriVik.Omni.Domain.Services.Inventory.SystemSettings
{
    public interface ISystemSettingsRepository
    {
        string TerminalKey { get; set; }
        string StoreKey { get; set; }
        string UrlKey { get; set; }
        string TimeoutInSecKey { get; set; }
        string BarcodeMaskPrefix { get; set; }
        void ValueSave(string key, string value);
        string ValueGetByKey(string key);
    }
}
