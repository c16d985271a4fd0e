/*
 * Reads and writes string settings by key through a repository injected at construction, with one
 * URL setting stored under the key the repository exposes as UrlKey. Public async methods run the
 * matching private synchronous call on a thread-pool task.
 */
using System.Threading.Tasks;

namespace MelriVik.Omni.Domain.Services.Inventory.SystemSettings
{
    public class SystemSettingsService
    {
        private ISystemSettingsRepository iRepository;

        public SystemSettingsService(ISystemSettingsRepository iRepository)
        {
            this.iRepository = iRepository;
        }

        private void ValueSave(string key, string value)
        {
            iRepository.ValueSave(key, value);
        }

        private string UrlGet()
        {
            // UrlKey is taken from the repository, so the URL methods share storage with
            // ValueGetByKey and ValueSave under that key.
            return iRepository.ValueGetByKey(iRepository.UrlKey);
        }

        private void UrlSave(string url)
        {
            iRepository.ValueSave(iRepository.UrlKey, url);
        }

        private string ValueGetByKey(string key)
        {
            return iRepository.ValueGetByKey(key);
        }

        public async Task ValueSaveAsync(string key, string value)
        {
            await Task.Run(() => ValueSave(key, value));
        }

        public async Task<string> ValueGetByKeyAsync(string key)
        {
            return await Task.Run(() => ValueGetByKey(key));
        }

        public async Task<string> UrlGetAsync()
        {
            return await Task.Run(() => UrlGet());
        }

        public async Task UrlSaveAsync(string url)
        {
            await Task.Run(() => UrlSave(url));
        }
    }
}
