/*
 * Reads data-sync records through a DataSyncService backed by a local DataSyncRepository. The
 * single-record lookups turn any exception into a DataSync with code Oops and show nothing. The
 * list lookup shows the error and returns an empty list, so callers can iterate without a null
 * check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using MelriVik.Omni.Domain.DataModel.Inventory.DataSyncs;
using MelriVik.Omni.Domain.Services.Inventory.DataSyncs;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.DataSyncing;

namespace Presentation.Models
{
    public class DataSyncModel : BaseModel
    {
        private DataSyncService dataSyncService;
        
        public DataSyncModel(Context context) : base(context)
        {
            dataSyncService = new DataSyncService(new DataSyncRepository());
        }
        
        /// <summary>
        /// Besides the Oops sentinel on failure, this can return null when no sync record exists at
        /// all.
        /// </summary>
        public async Task<DataSync> DataSyncGetLast()
        {
            try
            {
                var result = await dataSyncService.DataSyncGetLastAsync();
                // With no record from the last-sync lookup, falls back to the sync with the
                // latest CreateDate; it stays null if none exist.
                if(result == null)
                {
                    var syncs = await dataSyncService.DataSyncGetAllAsync();
                    result = syncs.OrderByDescending(ds => ds.CreateDate).FirstOrDefault();
                }

                return result;
            }
            catch (Exception)
            {
                return new DataSync(DataSyncCode.Oops);
            }
        }

        /// <summary>
        /// A failed lookup by code yields the Oops sentinel instead of the requested record.
        /// </summary>
        public async Task<DataSync> DataSyncGetById(DataSyncCode code)
        {
            try
            {
                return await dataSyncService.DataSyncGetByIdAsync(code);
            }
            catch (Exception)
            {
                return new DataSync(DataSyncCode.Oops);
            }
        }
        
        public async Task<List<DataSync>> DataSyncGetAll()
        {
            try
            {
                return await dataSyncService.DataSyncGetAllAsync();
            }
            catch (Exception ex)
            {
                // The error is shown first, then an empty list is returned.
                await HandleUIExceptionAsync(ex);
                return new List<DataSync>();
            }
        }
    }
}
