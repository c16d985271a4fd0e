using MelriVik.Omni.Domain.DataModel.Base.Base;

namespace MelriVik.Omni.Domain.DataModel.Inventory
{
    /// <summary>
    /// These codes are explicit numbers, so adding or reordering members does not shift existing
    /// values. Codes 82 to 300 are unused. The Mask Common codes start at 301 and the Document
    /// codes at 311.
    /// </summary>
    public enum InventoryErrorCode
    {
        GenericError = 0,

        #region Replication

        Replication_BatchSizeToSmallError = 1,
        Replication_ReplicateBarcodeError = 2,
        Replication_ReplicateBarcodeMaskError = 3,
        Replication_ReplicateGs2BarcodeSetupError = 4,
        Replication_ReplicateBarcodeMaskSegmentError = 5,
        Replication_ReplicateCountingAreaError = 6,
        Replication_ReplicateCustomerError = 7,
        Replication_ReplicateExtendedVariantValuesError = 8,
        Replication_ReplicateInventoryMaskError = 9,
        Replication_ReplicateItemError = 10,
        Replication_ReplicateItemUnitOfMeasureError = 11,
        Replication_ReplicateItemVariantError = 12,
        Replication_ReplicateLocationError = 13,
        Replication_ReplicateMenuHeaderError = 14,
        Replication_ReplicateMenuLinesError = 15,
        Replication_ReplicatePricesError = 16,
        Replication_ReplicateStaffError = 17,
        Replication_ReplicateStoreError = 18,
        Replication_ReplicateTerminalError = 19,
        Replication_ReplicateVendorError = 20,

        #endregion

        #region SQLite

        SqLite_CustomersGetAllError = 21,
        SqLite_CustomersGetByCriteriaError = 22,
        SqLite_DataSyncGetByIdError = 23,
        SqLite_DataSyncGetLastError = 24,
        SqLite_DataSyncGetAllError = 25,
        SqLite_DataSyncSaveError = 26,
        SqLite_SavedDocumentsGetAllError = 27,
        SqLite_DocumentGetByIdError = 28,
        SqLite_DocumentGetNumberOfError = 29,
        SqLite_DocumentAddLinesError = 30,
        SqLite_DocumentSaveError = 31,
        SqLite_DocumentDeleteError = 32,
        SqLite_DocumentDeleteHeaderError = 33,
        SqLite_DocumentDeleteLinesError = 34,
        SqLite_DocumentInsertHeaderError = 35,
        SqLite_DocumentInsertLineError = 36,
        SqLite_ItemGetByIdError = 37,
        SqLite_ItemGetByBarcodeError = 38,
        SqLite_ItemGetByBarcodeStartWithError = 39,
        SqLite_ItemsGetAllError = 40,
        SqLite_ItemsGetByCriteriaError = 41,
        SqLite_VendorGetByIdError = 42,
        SqLite_VendorsGetAllError = 43,
        SqLite_VendorsGetByCriteriaError = 44,
        SqLite_VariantGetByIdError = 45,
        SqLite_VariantsGetByItemIdError = 46,
        SqLite_VariantGetValuesError = 47,
        SqLite_UOMGetByItemIdError = 48,
        SqLite_UOMGetListByItemIdError = 49,
        SqLite_ItemsGetNumberOfError = 50,
        SqLite_ItemBlocked = 51,
        SqLite_BarcodeMaskGetAllError = 52,
        SqLite_LocationsGetAllError = 53,
        SqLite_LocationsGetByCriteriaError = 54,
        SqLite_LogClearOlderThanError = 55,
        SqLite_LogSaveError = 56,
        SqLite_LogGetLastRowsError = 57,
        SqLite_MenuHeaderGetByIdError = 58,
        SqLite_MenuLinesByMenuIdError = 59,
        SqLite_ValueSaveError = 60,
        SqLite_ValueGetByKeyError = 61,
        SqLite_StaffGetByIdError = 62,
        SqLite_StaffGetByAllError = 63,
        SqLite_StoreGetByIdError = 64,
        SqLite_TerminalGetByIdError = 65,
        SqLite_StoresGetAllError = 66,
        SqLite_JournalSaveError = 67,
        SqLite_TransactionHeaderSaveError = 68,
        SqLite_TransactionLinesSaveError = 69,
        SqLite_JournalLinesGetAll = 70,
        SqLite_JournalLinesGetCount = 71,
        SqLite_JournalLineSave = 72,
        SqLite_JournalLineUpdate = 73,
        SqLite_JournalLineDelete = 74,
        SqLite_JournalLinesDeleteAll = 75,
        SqLite_CountingAreasGetByMaskId = 76,
        SqLite_CountingAreasSearch = 77,
        SqLite_MasksGetAll = 78,
        SqLite_MaskGetById = 79,
        SqLite_GetItemPrice = 80,

        #endregion

        #region Mask
        /// <summary>
        /// Code 81 follows directly after the SQLite range.
        /// </summary>
        Mask_SendDocumentImage = 81,
        #endregion

        #region Mask Common

        Mask_CannotAddLine = 301,
        Mask_MustCountAllItems = 302,

        #endregion

        #region Document

        Document_CannotAddLine = 311,

        #endregion
    }
}
