using System;
namespace MelriVik.Omni.Domain.DataModel.Inventory.Utils
{
    public class InventoryAppSettings
    {
        public enum UomMode
        {
            FromBarcode = 0, //Take the Unit of Measure from the barcode String
            FromMask = 1     //Take the Unit of Measure from the current selected item mask, if not found get to the barcode
        }

        public enum DocumentUomMode
        {
            /// <summary>
            /// Values 0-2 try the barcode first, 3-5 ignore it; keep numbering stable if stored.
            /// </summary>
            FromBarcodeThenBaseUnitOfMeasure = 0,
            FromBarcodeThenPurchaseUnitOfMeasure = 1,
            FromBarcodeThenSalesUnitOfMeasure = 2,
            FromBaseUnitOfMeasure = 3,
            FromPurchaseUnitOfMeasure = 4,
            FromSalesOfMeasure = 5

        }

        public enum ListDisplayMode
        {
            MRU = 0,
            ReverseDirection = 1
        }

        public enum DocumentFilter
        {
            All = 0,
            Remaining = 1,
            InProgress = 2
        }

        /// <summary>
        /// Declared const, so the value is copied into callers at compile time; changing it needs
        /// every dependent assembly rebuilt.
        /// </summary>
        public const bool ItemCanBeAddedToReceivePO = true; //Apps can, if true, add more quantity for a item if this item is already added to a PO. 
        //If false, will disallow and ask user to edit the Quantity on the list instead.
        public const int MaxQty = 1000000;
        public const int MaxDecimal = 10;
        public const int QtyDecimalPointsToShow = 2;
        /// <summary>
        /// Upper bound on loop iterations, guarding against unbounded loops.
        /// </summary>
        public const int MaxLoopCounter = 500;

        /// <summary>
        /// Mutable static, not const: it is shared app-wide and can be changed at run time, so
        /// every reader sees the latest value. FromMask falls back to the barcode when the mask has
        /// no unit.
        /// </summary>
        public static UomMode UnitOfMeasureMaskMode = UomMode.FromMask;
        public static ListDisplayMode JournalListDisplayMode = ListDisplayMode.MRU; //Control the display mode for the item lists for a transfer or requisition. 
        //MRU  sorts newest 1st, ReverseDirection are sorted with oldest first
        public static DocumentUomMode UnitOfMeasureDocumentMode = DocumentUomMode.FromBarcodeThenPurchaseUnitOfMeasure;

        public static bool HasStockRoomFeatures = false;
    }
}
