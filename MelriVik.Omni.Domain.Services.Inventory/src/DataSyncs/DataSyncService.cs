/*
 * Gives read access to data-sync records held by an injected repository: lookup by code, the last
 * record, and the full list. Each public async method hands the matching private synchronous
 * repository call to Task.Run.
 */
using MelriVik.Omni.Domain.DataModel.Inventory.DataSyncs;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MelriVik.Omni.Domain.Services.Inventory.DataSyncs
{
    public class DataSyncService
    {
        private IDataSyncRepository iRepository;

        public DataSyncService(IDataSyncRepository iRepository)
        {
            this.iRepository = iRepository;
        }

        private DataSync DataSyncGetById(DataSyncCode code)
        {
            return iRepository.DataSyncGetById(code);
        }

        private DataSync DataSyncGetLast()
        {
            return iRepository.DataSyncGetLast();
        }

        private List<DataSync> DataSyncGetAll()
        {
            return iRepository.DataSyncGetAll();
        }

        /// <summary>
        /// Runs the repository lookup on a thread-pool thread; any exception it throws surfaces
        /// when the returned task is awaited.
        /// </summary>
        public async Task<DataSync> DataSyncGetByIdAsync(DataSyncCode code)
        {
            return await Task.Run(() => DataSyncGetById(code));
        }

        public async Task<DataSync> DataSyncGetLastAsync()
        {
            return await Task.Run(() => DataSyncGetLast());
        }

        public async Task<List<DataSync>> DataSyncGetAllAsync()
        {
            return await Task.Run(() => DataSyncGetAll());
        }
    }
}
