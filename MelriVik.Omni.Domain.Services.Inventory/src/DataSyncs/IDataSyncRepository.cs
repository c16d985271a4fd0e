/*
 * Declares a contract for storing and reading DataSync records. A record is looked up by
 * DataSyncCode, with or without a DataUpdateType, or as the last one. The contract also covers
 * listing all records, saving one and clearing the last-updated flag.
 */
using MelriVik.Omni.Domain.DataModel.Inventory.DataSyncs;
using MelriVik.Omni.Domain.DataModel.Inventory.Menus.ActionItems;
using System.Collections.Generic;

namespace MelriVik.Omni.Domain.Services.Inventory.DataSyncs
{
    public interface IDataSyncRepository
    {
        DataSync DataSyncGetById(DataSyncCode code, DataUpdateType dataUpdateType);
        DataSync DataSyncGetById(DataSyncCode code);
        DataSync DataSyncGetLast();
        List<DataSync> DataSyncGetAll();
        void DataSyncSave(DataSync dataSync);
        void ClearLastUpdatedFlag();
    }
}
