/*
 * Holds the progress of one data sync run, keyed by a DataSyncCode, with row counts, record keys,
 * an update type and who created it. It is an aggregate root entity but carries no data contract
 * attributes.
 */
namespace MelriVik.Omni.Domain.DataModel.Inventory.DataSyncs
{
    using System;
    using Base.Base;
    using Menus.ActionItems;

    public class DataSync : Entity, IAggregateRoot
    {
        public int Count { get; set; }
        public int TotalCount { get; set; }
        public bool LastRowUpdated { get; set; }
        public DataUpdateType DataUpdateType { get; set; }
        public string LastRecordKey { get; set; }
        public string MaxRecordKey { get; set; }
        public DateTime? CreateDate { get; set; }
        public string CreatedBy { get; set; }
        public bool InitialReplicationDone { get; set; }

        /// <summary>
        /// The code's ToString text becomes the entity id. InitialReplicationDone is not set here
        /// and starts false.
        /// </summary>
        public DataSync(DataSyncCode code) : base(code.ToString())
        {
            DataUpdateType = DataUpdateType.Full;
            LastRecordKey = string.Empty;
            MaxRecordKey = string.Empty;
            CreateDate = null;
            CreatedBy = string.Empty;
            TotalCount = 0;
            Count = 0;
            LastRowUpdated = false;
        }
    }
}
