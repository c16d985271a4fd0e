/*
 * Holds process-wide presentation state in static members, so every screen reads and writes the
 * same values. This covers replication status, the current terminal, the menu tree, the barcode
 * scanner, the picking order and headers, and worksheet and document counters with their refresh
 * flags. A debug preference is read once and cached until it is cleared. Scans reported through
 * ReportBarcodeScanned are fanned out to whatever handlers are subscribed at that moment.
 */
using System.Collections.Generic;
using Android.Content;
using Infrastructure.BS;
using MelriVik.Omni.Domain.DataModel.Base.Log;
using MelriVik.Omni.Domain.DataModel.Base.Setup;
using MelriVik.Omni.Domain.DataModel.Inventory.Menus;
using MelriVik.Omni.Domain.DataModel.Inventory.CustomerOrders;

namespace Presentation.Utils
{
    public class AppData
    {
        private static bool worksheetNumberNeedsUpdate = true;  //New worksheet need API read
        private static bool documentNumberNeedsUpdate = true;   //New issue need API read
        /// <summary>
        /// The counters start at zero and change only through their setters. Nothing here keeps
        /// them in step with the needs-update flags, so callers must reset both together.
        /// </summary>
        private static int worksheetCount = 0;
        private static int documentCount = 0;

        public static bool IsReplicating { get; set; }
        public static string LastReplicationMessage { get; set; }

        private static bool initialReplicationDone;

        /// <summary>
        /// Reports done only when the flag is set and Terminal is also non-null. Setting true while
        /// Terminal is null reads back false. Assigning a Terminal later turns it true without
        /// touching the flag.
        /// </summary>
        public static bool InitialReplicationDone
        {
            get { return initialReplicationDone && Terminal != null; }
            set { initialReplicationDone = value; }
        }
        public static Terminal Terminal { get; set; }

        public static MenuTree MenuTree { get; set; }

        public static IBarcodeScanner BarcodeScanner { get; set; }

        public static CustomerPickingOrder CustomerPickingOrder { get; set; }
        public static List<CustomerOrderPickHeader> CustomerPickingHeaders { get; set; }

        public static bool WorksheetNumberNeedsUpdate
        {
            get { return worksheetNumberNeedsUpdate; }
            set { worksheetNumberNeedsUpdate = value; }
        }
        public static bool DocumentNumberNeedsUpdate    {
            get { return documentNumberNeedsUpdate; }
            set { documentNumberNeedsUpdate = value; }
        }
        public static int WorksheetCount
        {
            get { return worksheetCount; }
            set { worksheetCount = value; }
        }
        public static int DocumentCount
        {
            get { return documentCount; }
            set { documentCount = value; }
        }


        public const string PosPackageName = "melrivik.omni.pos.android";
        public const int PageSize = 50;
        #region  Debug

        /// <summary>
        /// A null value means the preference has not been read since start or since the last
        /// ClearDebugSettings.
        /// </summary>
        private static bool? debugSettings;
        public static void ClearDebugSettings()
        {
            debugSettings = null;
        }
        /// <summary>
        /// Reads the "DebugSettings" preference (default false) only on the first call and serves
        /// the cached value afterwards. Later preference changes are not seen until
        /// ClearDebugSettings runs, and the context is used only on that first read.
        /// </summary>
        public static bool UseDebugSettings(Context context)
        {
            if (!debugSettings.HasValue)
            {
                debugSettings = Utils.PreferenceUtils.GetBool(context, "DebugSettings", false);
            }
            return debugSettings.Value;
        }

        #endregion

        /// <summary>
        /// Resets only MenuTree. Terminal, replication flags, counters, picking data and scanner
        /// subscriptions all keep their values.
        /// </summary>
        public static void Clear()
        {
            MenuTree = null;
        }

        #region Barcode

        /// <summary>
        /// The event is static, so a handler stays referenced and keeps being called until it is
        /// passed to UnsubscribeToScanner. Each subscribe must therefore be paired with an
        /// unsubscribe.
        /// </summary>
        private static event BarcodeScannedEventHandler barcodeScanned;

        public static void SubscribeToScanner(BarcodeScannedEventHandler barcodeScannerOnBarcodeScanned)
        {
            barcodeScanned += barcodeScannerOnBarcodeScanned;
        }

        public static void UnsubscribeToScanner(BarcodeScannedEventHandler barcodeScannerOnBarcodeScanned)
        {
            barcodeScanned -= barcodeScannerOnBarcodeScanned;
        }

        /// <summary>
        /// Logs every scan at debug level, even when no handler is subscribed. It then calls all
        /// subscribers synchronously on the caller's thread, in subscription order. The null check
        /// skips the call when nobody is listening.
        /// </summary>
        public static void ReportBarcodeScanned(string code, BarcodeType type)
        {
            Logger.Log(LogLevel.Debug, "Barcode scanned: " + code);

            if (barcodeScanned != null)
            {
                barcodeScanned(code, type);
            }
        }

        #endregion
    }
}
