/*
 * Drives the login screen. It creates the local SQLite schema, sets up the web service client from
 * saved preferences, runs the first replication and licence check until
 * AppData.InitialReplicationDone is set, and signs a staff member in before opening the menu
 * screen. OnResume is the main path: on the very first run it only opens the settings screen, and
 * on later resumes it replicates, checks the licence, loads the terminal into AppData and starts
 * the replication timer. The licence outcome lives in the static canLogin and licenceText fields,
 * which OnCreateView copies onto each new view and which Login checks before calling UserModel. A
 * login can be started by the button, the keyboard Done action, a trailing newline in the
 * password, or arguments carrying DoLogin; when the menu screen returns Ok, control passes to the
 * package named by PosPackageName and this activity finishes.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.Core.Graphics.Drawable;
using MelriVik.Omni.Domain.DataModel.Inventory.DataSyncs;
using MelriVik.Omni.Domain.DataModel.Inventory.Replication;
using MelriVik.Omni.GUIExtensions.Android.Dialog;
using MelriVik.Omni.GUIExtensions.Android.Widget.Button;
using MelriVik.Omni.Licence;
using MelriVik.Omni.Infrastructure.Data.Omniservice.Terminals;
using MelriVik.Omni.Infrastructure.Data.Omniservice.Utils;
using static MelriVik.Omni.Infrastructure.Data.Replication.Inventory.Main;
using MelriVik.Omni.Infrastructure.Data.SQLite;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;
using Presentation.Activities.Base;
using Presentation.Activities.ErrorLog;
using Presentation.Activities.Menu;
using Presentation.Activities.Settings;
using Presentation.Dialogs;
using Presentation.Models;
using Presentation.Utils;
using Presentation.Utils.Utils;
using System;
using System.Threading;
using System.Threading.Tasks;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;

namespace Presentation.Activities.Login
{
    /// <summary>
    /// The fragment is its own click listener, editor action listener, text watcher and broadcast
    /// observer, so every event handler for this screen is a method of this class rather than a
    /// separate listener object.
    /// </summary>
    public class LoginFragment : InventoryFragment, View.IOnClickListener, TextView.IOnEditorActionListener, IBroadcastObserver, ITextWatcher
    {
        /// <summary>
        /// Shared by StartActivityForResult in Login and the check in OnActivityResult; both sides
        /// must use the same value, 1001, for the menu result to be recognised.
        /// </summary>
        private const int MenuActivityRequestcode = 1001;
        /// <summary>
        /// Used by OnCreateOptionsMenu to decide whether the menu_login_with_pos entries appear.
        /// Both the menu_loginWithPos item and OnActivityResult launch it.
        /// </summary>
        private const string PosPackageName = "melrivik.omni.pos.android";
        /// <summary>
        /// One SQL string made of a CREATE TABLE IF NOT EXISTS statement for each local table, plus
        /// one index on JOURNALLINESTABLE.ITEMID, run as a batch by DB.CreateTables. Because of IF
        /// NOT EXISTS, a rerun leaves existing tables untouched, so a column added here only
        /// reaches a device after ClearDB deletes the database and recreates the tables. COLLATE
        /// NOCASE makes comparisons and keys on those text columns case-insensitive in SQLite, so
        /// abc and ABC collide as primary keys.
        /// </summary>
        private const string CreateTablesScript =
            "CREATE TABLE  IF NOT EXISTS CUSTOMERTABLE (\r\n\t\t\t                                    CUSTOMERID\t\tnvarchar(20) NOT NULL COLLATE NOCASE,\r\n\t\t\t                                    NAME\t\t\t\t\tnvarchar(60) NULL COLLATE NOCASE,\r\n\t\t\t                                    SEARCHTEXT\t\t\t\t\tnvarchar(60) NULL COLLATE NOCASE,\r\n                                            CONSTRAINT PK_CUSTOMERTABLE  PRIMARY KEY (CUSTOMERID));" +
            "CREATE TABLE  IF NOT EXISTS DATASYNCTABLE (\r\n\t\t\t                                CODE\t\t\t\t\t\tnvarchar(30) NOT NULL COLLATE NOCASE,\r\n\t\t\t                                DATAUPDATETYPE\tnvarchar(10) NOT NULL COLLATE NOCASE,\r\n\t\t\t                                COUNT\t\t\t\t\t\tint NOT NULL,\r\n                                            TOTALCOUNT                  int NOT NULL,\r\n                                            LASTROWUPDATED               int NOT NULL,\r\n\t\t\t                                LASTRECORDKEY\t\tnvarchar(40) NULL COLLATE NOCASE,\r\n\t\t\t                                MAXRECORDKEY\t\tnvarchar(40) NULL COLLATE NOCASE,\r\n                                            INITIALREPLICATIONDONE       int NOT NULL,\r\n\t\t\t                                CREATEDATE\t\t\tdatetime NOT NULL DEFAULT (datetime('now', 'localtime')), \r\n\t\t\t                                CREATEDBY\t\t\t\tnvarchar(200) NULL COLLATE NOCASE,\r\n                                         CONSTRAINT PK_DATASYNCTABLE  PRIMARY KEY (CODE, DATAUPDATETYPE));" +
            "CREATE TABLE  IF NOT EXISTS DOCUMENTHEADERTABLE (\r\n\t\t\t                                        DOCUMENTID\tnvarchar(20) NOT NULL COLLATE NOCASE,\r\n\t\t\t                                        TRANSACTIONID\tnvarchar(20) NULL COLLATE NOCASE,\r\n\t\t\t                                        TRANSACTIONTYPE\tnvarchar(20) NULL COLLATE NOCASE,\r\n\t\t\t                                        DOCUMENTNUMBER\tnvarchar(20) NULL COLLATE NOCASE,\r\n\t\t\t                                        TERMINAL\tnvarchar(20) NULL COLLATE NOCASE,\r\n\t\t\t                                        INVENTORYLOCATION\tnvarchar(20) NULL COLLATE NOCASE,\r\n\t\t\t                                        TOTALQTY\tnumeric (28, 12) NULL,\r\n\t\t\t                                        QTYLEFT\tnumeric (28, 12) NULL,\r\n\t\t\t                                        DOCUMENTMEMBER\tnvarchar(20) NULL COLLATE NOCASE,\r\n\t\t\t                                        DOCUMENTMEMBERNAME\tnvarchar(40) NULL COLLATE NOCASE,\r\n\t\t\t                                        DOCUMENTTYPE\tnvarchar(20) NULL COLLATE NOCASE,\r\n\t\t\t                                        EXPECTEDDATE\tnvarchar(20) NULL COLLATE NOCASE,\r\n\t\t\t                                        BLINDTOTALNUMBEROFRECOUNTS int NULL,\r\n\t\t\t                                        BLINDRECOUNTCOUNTER int NULL ,\r\n\t\t\t                                        INPUTTYPE\tint NULL,\r\n\t\t\t                                        ISRECEIVEPO\tint NULL,\r\n\t\t\t                                        QUANTITYMETHOD nvarchar(10) NULL,\r\n\t\t\t                                        QUICKSCANQUANTITY  numeric(28, 12) NULL,\r\n\t\t\t                                        NUMBEROFLINES numeric(28, 12) NULL,\t\t\r\n\t\t\t                                        ENTRYTYPE\tint NULL,\t\r\n\t\t\t                                        DOCUMENTLINEFIELDS\tint NULL,\r\n                                          CONSTRAINT PK_DOCMUENTHEADERTABLE  PRIMARY KEY (DOCUMENTID) );\r\n\r\n                                        " +
            "CREATE TABLE  IF NOT EXISTS DOCUMENTLINESTABLE (\r\n\t\t\t                                        DOCUMENTID\tnvarchar(20) NOT NULL COLLATE NOCASE,\r\n\t\t\t                                        DOCUMENTLINEID\tnvarchar(100) NOT NULL,\r\n\t\t\t                                        ITEM\tnvarchar(30) NULL COLLATE NOCASE,\r\n\t\t\t                                        QTY\tnumeric (28, 12) NULL,\r\n\t\t\t                                        OUTSTANDINGQTY\tnumeric (28, 12) NULL ,\r\n\t\t\t                                        ENTEREDQTY\tnumeric (28, 12) NULL,\r\n\t\t\t                                        VOIDED\tint NULL,\r\n\t\t\t                                        UNITOFMEASURE\tnvarchar(20) NULL COLLATE NOCASE,\r\n\t\t\t                                        UNITOFMEASUREQTY\tnumeric (28, 12) NULL,\r\n\t\t\t                                        QUANTITYBASE\tnumeric (28, 12) NULL,\r\n\t\t\t                                        OUTSTANDINGQUANTITYBASE\tnumeric (28, 12) NULL,\r\n\t\t\t                                        VENDOR\tnvarchar(20) NULL COLLATE NOCASE,\r\n\t\t\t                                        DISPLAYORDER\tint NULL,\r\n\t\t\t                                        LINEINPUTMETHOD\tint NULL,\r\n\t\t\t                                        SCANITEMONRECOUNT\tint NULL,\r\n\t\t\t                                        BARCODE\tnvarchar(80) NULL COLLATE NOCASE,\r\n\t\t\t                                        VARIANTID\tnvarchar(20) NULL COLLATE NOCASE,\r\n                                                    LINENUMBER  nvarchar(20) NULL COLLATE NOCASE,\r\n                                                    PURCHASENUMBERLINENUMBER  nvarchar(20) NULL COLLATE NOCASE,\r\n\t\t\t                                        LOTNUMBER\tText NULL COLLATE NOCASE,\r\n\t\t\t                                        SERIALNUMBER\tText NULL COLLATE NOCASE,\r\n\t\t\t                                        EXPIRATIONDATE\tText NULL COLLATE NOCASE,\r\n                                         CONSTRAINT PK_DOCUMENTLINESTABLE  PRIMARY KEY (DOCUMENTID, DOCUMENTLINEID) );" +
            "CREATE TABLE  IF NOT EXISTS BARCODEMASKTABLE (\r\n                                                        ID int NOT NULL,\r\n                                                        MASK nvarchar(22) NOT NULL COLLATE NOCASE,\r\n                                                        DESCRIPTION nvarchar(50) NOT NULL COLLATE NOCASE,\r\n                                                        TYPE int NOT NULL,\r\n                                                        PREFIX nvarchar(22) NOT NULL COLLATE NOCASE,\r\n                                                        SYMBOLOGY int NOT NULL,\r\n                                                        NUMBER_SERIES nvarchar(20) NOT NULL COLLATE NOCASE,\r\n                                            CONSTRAINT PK_BARCODEMASKTABLE PRIMARY KEY (ID) );\r\n\r\n                                            " +
            "CREATE TABLE  IF NOT EXISTS BARCODEMASKSEGMENTTABLE (\r\n                                                        ID int NOT NULL,\r\n                                                        MASK_ID int NOT NULL,\r\n                                                        NUMBER int NOT NULL,\r\n                                                        LENGTH int NOT NULL,\r\n                                                        TYPE int NOT NULL,\r\n                                                        DECIMALS int NOT NULL,\r\n                                                        CHAR nvarchar(1) NOT NULL COLLATE NOCASE,\r\n                                            CONSTRAINT PK_BARCODEMASKTABLE PRIMARY KEY (ID) );" +
            "CREATE TABLE  IF NOT EXISTS ITEMTABLE (\r\n\t\t\t                                        ITEMID\tnvarchar(30) NOT NULL COLLATE NOCASE,\r\n\t\t\t                                        DESCRIPTION\tnvarchar(120) NULL COLLATE NOCASE,\r\n\t\t\t                                        SEARCHTEXT\t\t\t\t\tnvarchar(120) NULL COLLATE NOCASE,\r\n\t\t\t                                        PRODUCTGROUPCODE\tnvarchar(20) NULL COLLATE NOCASE,\r\n\t\t\t                                        BASEUNITOFMEASURE\tnvarchar(20) NULL COLLATE NOCASE,\r\n\t\t\t                                        PURCHASEUNITOFMEASURE\tnvarchar(20) NULL COLLATE NOCASE,\r\n\t\t\t                                        SALESUNITOFMEASURE\tnvarchar(20) NULL COLLATE NOCASE,\r\n\t\t\t                                        VENDORID\tnvarchar(20) NULL COLLATE NOCASE,\r\n\t\t\t                                        VENDORITEMID\tnvarchar(20) NULL COLLATE NOCASE,\r\n\t\t\t                                        SCALEITEM\tsmallint NULL,\r\n                                                    BLOCKED     smallint NULL,\r\n                                                    BLOCKEDPOSADJ     smallint NULL,\r\n                                                    BLOCKEDNEGADJ     smallint NULL,\r\n                                                    BLOCKEDPURCHASERETURN     smallint NULL,\r\n                                           CONSTRAINT PK_ITEMTABLE  PRIMARY KEY (ITEMID) );\r\n\r\n                                            " +
            "CREATE TABLE  IF NOT EXISTS BARCODETABLE (\r\n\t\t\t                                            ITEMBARCODE\t\tnvarchar(80) NOT NULL COLLATE NOCASE,\r\n\t\t\t                                            ITEMID\t\t\t\tnvarchar(30) NULL COLLATE NOCASE,\r\n\t\t\t                                            DESCRIPTION\t\tnvarchar(60) NULL COLLATE NOCASE,\r\n\t\t\t                                            VARIANTCODE\t\tnvarchar(30) NULL COLLATE NOCASE,\r\n\t\t\t                                            UNITOFMEASURECODE\tnvarchar(20) NULL COLLATE NOCASE,\r\n                                            CONSTRAINT PK_BARCODETABLE PRIMARY KEY (ITEMBARCODE) );\r\n\r\n                                            " +
            "CREATE TABLE  IF NOT EXISTS VENDORTABLE (\r\n\t\t\t                                            VENDORID\tnvarchar(20) NOT NULL COLLATE NOCASE,\r\n\t\t\t                                            NAME\tnvarchar(60) NULL COLLATE NOCASE,\r\n\t\t\t                                            SEARCHTEXT\t\t\t\t\tnvarchar(60) NULL COLLATE NOCASE,\r\n                                              CONSTRAINT PK_VENDORTABLE  PRIMARY KEY (VENDORID)\r\n                                            );\r\n\r\n                                            " +
            "CREATE TABLE  IF NOT EXISTS ITEMVARIANTREGISTRATIONTABLE (\r\n\t\t\t                                            ITEMID\tnvarchar(30) NOT NULL COLLATE NOCASE,\r\n\t\t\t                                            CODE\tnvarchar(30) NOT NULL COLLATE NOCASE,\r\n\t\t\t                                            VARIANT\tnvarchar(30) NOT NULL COLLATE NOCASE,\r\n\t\t\t                                            VARIANTDIMENSION1\tnvarchar(20) NULL COLLATE NOCASE,\r\n\t\t\t                                            VARIANTDIMENSION2\tnvarchar(20) NULL COLLATE NOCASE,\r\n\t\t\t                                            VARIANTDIMENSION3\tnvarchar(20) NULL COLLATE NOCASE,\r\n\t\t\t                                            VARIANTDIMENSION4\tnvarchar(20) NULL COLLATE NOCASE,\r\n\t\t\t                                            VARIANTDIMENSION5\tnvarchar(20) NULL COLLATE NOCASE,\r\n\t\t\t                                            VARIANTDIMENSION6\tnvarchar(20) NULL COLLATE NOCASE,\r\n                                              CONSTRAINT PK_ITEMVARIANTREGISTRATIONTABLE  PRIMARY KEY (ITEMID, VARIANTDIMENSION1,VARIANTDIMENSION2,VARIANTDIMENSION3,VARIANTDIMENSION4,VARIANTDIMENSION5,VARIANTDIMENSION6)\r\n                                            );\r\n\r\n                                            " +
            "CREATE TABLE  IF NOT EXISTS EXTENDEDVARIANTVALUESTABLE (\r\n                                                        FRAMEWORKCODE\tnvarchar(20) NOT NULL COLLATE NOCASE,\r\n\t\t\t                                            ITEMID\tnvarchar(30) NOT NULL COLLATE NOCASE,\r\n\t\t\t                                            DIMENSION\tnvarchar(30) NOT NULL COLLATE NOCASE,\r\n\t\t\t                                            CODE\tnvarchar(30) NOT NULL COLLATE NOCASE,\r\n\t\t\t                                            VALUE\tnvarchar(30) NOT NULL COLLATE NOCASE,\r\n\t\t\t                                            LOGICALORDER\tint NULL,\r\n                                             CONSTRAINT PK_EXTENDEDVARIANTVALUESTABLE  PRIMARY KEY (FRAMEWORKCODE,ITEMID,CODE, VALUE)\r\n                                            );\r\n\r\n                                            " +
            "CREATE TABLE  IF NOT EXISTS ITEMUNITOFMEASURETABLE (\r\n\t\t\t                                            ITEMID nvarchar(30) NOT NULL COLLATE NOCASE,\r\n\t\t\t                                            UNITOFMEASURECODE nvarchar(20) NOT NULL COLLATE NOCASE,\r\n\t\t\t                                            QTYPERUNITOFMEASURE\tnvarchar(20) NULL COLLATE NOCASE,\r\n                                                       \tDESCRIPTION TEXT NOT NULL COLLATE NOCASE,\r\n                                                        SHORTDESCRIPTION TEXT NOT NULL COLLATE NOCASE,\r\n                                              CONSTRAINT PK_ITEMUNITOFMEASURETABLE  PRIMARY KEY (ITEMID, UNITOFMEASURECODE)\r\n                                            );" +
            "CREATE TABLE  IF NOT EXISTS INVENTORYLOCATIONSTABLE (\r\n\t\t\t                                        STORENO\tnvarchar(10) NOT NULL COLLATE NOCASE,\r\n\t\t\t                                        LOCATIONCODE\tnvarchar(40) NOT NULL COLLATE NOCASE,\r\n\t\t\t                                        TYPE\tnvarchar(10) NULL COLLATE NOCASE,\r\n\t\t\t                                        LOCATIONNAME\tnvarchar(30) NULL COLLATE NOCASE,\r\n                                            CONSTRAINT PK_INVENTORYLOCATIONSTABLE  PRIMARY KEY (STORENO, LOCATIONCODE)\r\n                                        );" +
            "CREATE TABLE  IF NOT EXISTS COUNTINGAREATABLE (\r\n\t\t\t                                            MASKID\t\tnvarchar(20) NOT NULL COLLATE NOCASE,\r\n\t\t\t                                            AREAID\t\tnvarchar(20) NOT NULL COLLATE NOCASE,\r\n\t\t\t                                            AREANAME\tnvarchar(60) NULL COLLATE NOCASE,\r\n\t\t\t                                            COUNTEDBY\tnvarchar(60) NULL COLLATE NOCASE,\r\n                                            CONSTRAINT PK_COUNTINGAREATABLE  PRIMARY KEY (MASKID, AREAID) );" +
            "CREATE TABLE  IF NOT EXISTS JOURNALTABLE (\r\n\t\t\t                                        MASKID\tTEXT NOT NULL COLLATE NOCASE,\r\n\t\t\t                                        TRANSACTIONID   TEXT NULL COLLATE NOCASE,\t\t\t                                        \r\n                                            CONSTRAINT PK_MASKTABLE  PRIMARY KEY (MASKID) );" +
            "CREATE TABLE  IF NOT EXISTS JOURNALLINESTABLE (\r\n\t\t\t                                            MASKID\tnvarchar(20) NOT NULL COLLATE NOCASE,\r\n\t\t\t                                            LINENUM\tint NOT NULL,\r\n\t\t\t                                            ITEMID\tnvarchar(30) NULL COLLATE NOCASE,\r\n\t\t\t                                            QTY\tnumeric (28, 12) NULL ,\r\n\t\t\t                                            VARIANTID\tnvarchar(30) NULL COLLATE NOCASE,\r\n\t\t\t                                            AREAID\tnvarchar(20) NULL COLLATE NOCASE,\r\n\t\t\t                                            LOTNUMBER\tText NULL COLLATE NOCASE,\r\n\t\t\t                                            SERIALNUMBER\tText NULL COLLATE NOCASE,\r\n\t\t\t                                            EXPIRATIONDATE\tText NULL COLLATE NOCASE,\r\n\t\t\t                                            VOIDED\tint NULL,\r\n\t\t\t                                            UNITOFMEASURECODE\tnvarchar(20) NULL COLLATE NOCASE,\r\n\t\t\t                                            QTYPERUNITOFMEASURE\tnumeric (28, 12) NULL,\r\n\t\t\t                                            BARCODE\tnvarchar(80) NULL COLLATE NOCASE,\r\n\t\t\t                                            COUNTED\tint default 0 NOT NULL,\r\n\t\t\t                                            EXPECTEDQTY\tnumeric (28, 12) default 0 NOT NULL,\r\n                                             CONSTRAINT PK_JOURNALLINESTABLE  PRIMARY KEY (MASKID, LINENUM) );\r\n\r\n                                            " +
            "CREATE INDEX if not exists JOURNALLINESTABLE_IX_ITEMID\r\n                                            ON JOURNALLINESTABLE\r\n                                            (ITEMID DESC);" +
            "CREATE TABLE  IF NOT EXISTS MASKTABLE (\r\n\t\t\t                                        MASKID\tnvarchar(20) NOT NULL COLLATE NOCASE,\r\n\t\t\t                                        DESCRIPTION\tnvarchar(60) NULL COLLATE NOCASE,\r\n\t\t\t                                        STOREID\tnvarchar(10) NULL COLLATE NOCASE,\r\n\t\t\t                                        TYPE\tnvarchar(10) NULL COLLATE NOCASE,\r\n\t\t\t                                        UNIT\tnvarchar(10) NULL COLLATE NOCASE,\r\n\t\t\t                                        VENDORID\tnvarchar(20) NULL COLLATE NOCASE,\r\n\t\t\t                                        GROUPID\tnvarchar(20) NULL COLLATE NOCASE,\r\n\t\t\t                                        USEAREA\tint NULL ,\r\n\t\t\t                                        ENTRYTYPE\tnvarchar(10) NULL COLLATE NOCASE,\r\n\t\t\t                                        QUANTITYMETHOD\tnvarchar(10) NULL COLLATE NOCASE,\r\n\t\t\t                                        QUICKSCANQUANTITY\tnumeric (28, 12) NULL ,\r\n\t\t\t                                        SEARCHFORITEMBY\tint NULL,\r\n                                                    PRODUCTGROUPFILTER\tnvarchar(50) NULL COLLATE NOCASE,\r\n\t\t\t                                        USEBARCODEUOM\tint NOT NULL,\r\n\t\t\t                                        SHOWSALESINFO\tint NOT NULL,\r\n                                                    ALLOWIMAGEUPLOAD int NOT NULL,\r\n                                                    SHOULDGETTEMPLATE int NOT NULL,\r\n                                                    ALLOWADDINGLINES int NOT NULL,\r\n                                                    MASKLINEFIELDS int NOT NULL,\r\n                                                    MAXLINESTOSEND int NOT NULL,\r\n\t\t\t                                        CYCLECOUNTING\tint NOT NULL,\r\n                                            CONSTRAINT PK_MASKTABLE  PRIMARY KEY (MASKID) );" +
            "CREATE TABLE  IF NOT EXISTS MENUHEADERTABLE (\r\n\t\t\t                                            MENUID\tnvarchar(20) NOT NULL COLLATE NOCASE,\r\n\t\t\t                                            TITLE\tnvarchar(60) NULL COLLATE NOCASE,\r\n\t\t\t                                            BITMAP\tnvarchar(250) NULL COLLATE NOCASE,\r\n                                            CONSTRAINT PK_MENUHEADERTABLE  PRIMARY KEY (MENUID) );\r\n\r\n\r\n                                            " +
            "CREATE TABLE  IF NOT EXISTS MENULINETABLE (\r\n\t\t\t                                            MENUID\tnvarchar(20) NOT NULL COLLATE NOCASE,\r\n\t\t\t                                            LINEID\tnvarchar(20) NOT NULL COLLATE NOCASE,\r\n\t\t\t                                            TEXT\tnvarchar(60) NULL COLLATE NOCASE,\r\n\t\t\t                                            CODETYPE\tnvarchar(20) NULL COLLATE NOCASE,\r\n\t\t\t                                            CODE\tnvarchar(20) NULL COLLATE NOCASE,\r\n\t\t\t                                            BITMAP\tnvarchar(250) NULL COLLATE NOCASE,\r\n\t\t\t                                            STATUS\tnvarchar(10) NULL COLLATE NOCASE,\r\n\t\t\t                                            ORIGINALCODETYPE\tnvarchar(10) NULL COLLATE NOCASE,\r\n\t\t\t                                            MASKTYPE\tnvarchar(10) NULL COLLATE NOCASE,\r\n\t\t\t                                            MASKGROUPID\tnvarchar(20) NULL COLLATE NOCASE,\r\n\t\t\t                                            MASKID\tnvarchar(20) NULL COLLATE NOCASE,\r\n\t\t\t                                            VENDORID\tnvarchar(20) NULL COLLATE NOCASE,\r\n\t\t\t                                            CUSTOMERID\tnvarchar(20) NULL COLLATE NOCASE,\r\n\t\t\t                                            LOCATIONCODE\tnvarchar(20) NULL COLLATE NOCASE,\r\n\t\t\t                                            CARDVIEW\tnvarchar(20) NULL COLLATE NOCASE,\r\n\t\t\t                                            ITEMID\tnvarchar(30) NULL COLLATE NOCASE,\r\n                                              CONSTRAINT PK_MENULINETABLE  PRIMARY KEY (MENUID, LINEID) ); " +
            "CREATE TABLE IF NOT EXISTS  PRICE (\r\n                                                    STOREID nvarchar(10) NOT NULL,\r\n                                                    ITEMID nvarchar(30) NOT NULL,\r\n                                                    UOMID nvarchar(10) NOT NULL,\r\n                                                    VARIANTID nvarchar(30) NOT NULL,\r\n                                                    CUSTOMERDISCOUNTGROUP NVARCHAR(10) NOT NULL,\r\n                                                    LOYALTYSCHEMECODE NVARCHAR(10) NOT NULL,\r\n                                                    CURRENCYCODE nvarchar(10) NOT NULL,\r\n                                                    UNITPRICE numeric(28, 12) NOT NULL,\r\n                                                    ISDELETED  tinyint NOT NULL default(0), \r\n                                            CONSTRAINT PK_PRICE PRIMARY KEY( STOREID, ITEMID, VARIANTID, UOMID, CUSTOMERDISCOUNTGROUP,LOYALTYSCHEMECODE ));" +
            "CREATE TABLE IF NOT EXISTS SYSTEMSETTINGS(\r\n\t                                                ID nvarchar(50) NOT NULL COLLATE NOCASE,\r\n\t                                                VALUE nvarchar(50) NOT NULL COLLATE NOCASE,\r\n                                            CONSTRAINT PK_SYSTEMSETTINGS PRIMARY KEY(ID));" +
            "CREATE TABLE  IF NOT EXISTS STAFFTABLE (\r\n\t\t\t                                        STAFFID\tnvarchar(20) NOT NULL COLLATE NOCASE,\r\n\t\t\t                                        STOREID\tnvarchar(10) NULL COLLATE NOCASE,\r\n\t\t\t                                        PASSWORD\tnvarchar(500) NULL COLLATE NOCASE,\r\n\t\t\t                                        FIRSTNAME\tnvarchar(30) NULL COLLATE NOCASE,\r\n\t\t\t                                        LASTNAME\tnvarchar(30) NULL COLLATE NOCASE,\r\n\t\t\t                                        INVENTORYACTIVE\tsmallint NULL,\r\n\t\t\t                                        INVENTORYMAINMENUID\tnvarchar(20) NULL COLLATE NOCASE,\r\n                                            CONSTRAINT PK_STAFFTABLE  PRIMARY KEY (STAFFID) );\r\n\r\n                                            " +
            "CREATE TABLE  IF NOT EXISTS STORETABLE (\r\n\t\t\t                                            STOREID\tnvarchar(10) NOT NULL COLLATE NOCASE,\r\n\t\t\t                                            NAME\tnvarchar(60) NULL COLLATE NOCASE,\r\n                                              CONSTRAINT PK_STORETABLE  PRIMARY KEY (STOREID)\r\n                                            );\r\n\r\n                                            " +
            "CREATE TABLE  IF NOT EXISTS TERMINALTABLE (\r\n\t\t\t                                            TERMINALID\tnvarchar(10) NOT NULL COLLATE NOCASE,\r\n\t\t\t                                            DESCRIPTION\tnvarchar(60) NULL COLLATE NOCASE,\r\n\t\t\t                                            INVENTORYMAINMENUID\tnvarchar(20) NULL COLLATE NOCASE,\r\n\t\t\t                                            SHOWNUMPAD\tsmallint NULL,\r\n\t\t\t                                            STOREINVENTORY\tsmallint NULL,\r\n\t\t\t                                            LICENSEKEY\tnvarchar(80) NULL COLLATE NOCASE,\r\n                                                        AUTOLOGOFFAFTERMIN int NOT NULL,\r\n                                                        ASNQUANTITYMETHOD int NOT NULL,\r\n                                              CONSTRAINT PK_TERMINALTABLE  PRIMARY KEY (TERMINALID)\r\n                                            );" +
            "CREATE TABLE  IF NOT EXISTS INVENTORYTRANSHEADERTABLE (\r\n\t\t\t                                        TRANSACTIONID\tnvarchar(20) NOT NULL COLLATE NOCASE,\r\n\t\t\t                                        TYPE\tint NULL,\r\n\t\t\t                                        RECEIPTID\tnvarchar(20) NULL COLLATE NOCASE,\r\n\t\t\t                                        STORE\tnvarchar(20) NOT NULL COLLATE NOCASE,\r\n\t\t\t                                        TERMINAL\tnvarchar(20) NOT NULL COLLATE NOCASE,\r\n\t\t\t                                        STAFF\tnvarchar(20) NULL COLLATE NOCASE,\r\n\t\t\t                                        TRANSDATE\tdatetime NULL,\r\n\t\t\t                                        TRANSTIME\tint NULL,\r\n\t\t\t                                        SHIFT\tnvarchar(20) NULL COLLATE NOCASE,\r\n\t\t\t                                        SHIFTDATE\tdatetime NULL,\r\n\t\t\t                                        ENTRYSTATUS\tint NULL,\r\n\t\t\t                                        MASKID\tnvarchar(20) NOT NULL COLLATE NOCASE,\r\n\t\t\t                                        MASKDESCRIPTION\tnvarchar(60) NULL COLLATE NOCASE,\r\n\t\t\t                                        MASKTYPE\tnvarchar(10) NULL COLLATE NOCASE,\r\n                                            CONSTRAINT PK_INVENTORYTRANSHEADERTABLE  PRIMARY KEY (TRANSACTIONID, STORE, TERMINAL) );\r\n\r\n\r\n                                        " +
            "CREATE TABLE  IF NOT EXISTS INVENTORYTRANSLINESTABLE (\r\n\t\t\t                                        TRANSACTIONID\tnvarchar(20) NOT NULL COLLATE NOCASE,\r\n\t\t\t                                        LINENUM\tint NOT NULL,\r\n\t\t\t                                        STORE\tnvarchar(20) NOT NULL COLLATE NOCASE,\r\n\t\t\t                                        TERMINAL\tnvarchar(20) NOT NULL COLLATE NOCASE,\r\n\t\t\t                                        STAFF\tnvarchar(20) COLLATE NOCASE,\r\n\t\t\t                                        RECEIPTID\tnvarchar(20) NULL COLLATE NOCASE,\r\n\t\t\t                                        TRANSDATE\tdatetime NULL,\r\n\t\t\t                                        TRANSTIME\tint NULL,\r\n\t\t\t                                        ITEMID\tnvarchar(30) NULL COLLATE NOCASE,\r\n\t\t\t                                        VARIANTID\tnvarchar(30) NULL COLLATE NOCASE,\r\n\t\t\t                                        BARCODE\tnvarchar(80) NULL COLLATE NOCASE,\r\n\t\t\t                                        DESCRIPTION\tnvarchar(120) NULL COLLATE NOCASE,\r\n\t\t\t                                        QTY\tnumeric (28, 12) NULL,\r\n\t\t\t                                        UNITOFMEASURE\tnvarchar(20) NULL COLLATE NOCASE,\r\n\t\t\t                                        UNITOFMEASUREQTY\tnumeric (28, 12) NULL,\r\n\t\t\t                                        VENDORID\tnvarchar(20) NULL COLLATE NOCASE,\r\n\t\t\t                                        VENDORITEMID\tnvarchar(20) NULL COLLATE NOCASE,\r\n\t\t\t                                        SERIALID\tnvarchar(20) NULL COLLATE NOCASE,\r\n\t\t\t                                        LOTID\tnvarchar(20) NULL COLLATE NOCASE,\r\n\t\t\t                                        EXPIRATIONDATE\tdatetime NULL,\r\n\t\t\t                                        ITEMENTRYTYPE\tnvarchar(5) NULL COLLATE NOCASE,\r\n\t\t\t                                        VOIDED\tint NULL,\r\n\t\t\t                                        REPLICATIONCOUNTER\tint NOT NULL,\r\n                                            CONSTRAINT PK_INVENTORYTRANSLINESTABLE  PRIMARY KEY (TRANSACTIONID, LINENUM, STORE, TERMINAL) );" +
            "CREATE TABLE IF NOT EXISTS LOGTABLE(\r\n                                                ID\tinteger PRIMARY KEY AUTOINCREMENT NOT NULL,\r\n\t                                            LOGLEVEL\tsmallint NOT NULL,\r\n\t                                            LOGTYPE\tsmallint NOT NULL,\r\n\t                                            MESSAGE\tnvarchar(2000) NULL COLLATE NOCASE,\r\n\t                                            STACKTRACE\tnvarchar(2000) NULL COLLATE NOCASE,\r\n\t                                            CREATEDATE\tdatetime NOT NULL DEFAULT (datetime('now', 'localtime')));" +
            "CREATE TABLE  IF NOT EXISTS ORDERQUANTITY (\r\n\t\t\t                                            ITEMID text NOT NULL COLLATE NOCASE,\r\n\t\t\t                                            VARIANTID text NULL COLLATE NOCASE,\r\n\t\t\t                                            QUANTITY numeric NULL COLLATE NOCASE,\r\n                                            CONSTRAINT PK_ORDERQUANTITYTABLE  PRIMARY KEY (ITEMID,VARIANTID) );" +
            "CREATE TABLE IF NOT EXISTS GS1BARCODESETUP(\r\n                                                ID\tinteger PRIMARY KEY AUTOINCREMENT NOT NULL,\r\n\t                                            TYPE\tINTEGER NOT NULL,\r\n\t                                            IDENTIFIER\tTEXT NOT NULL,\r\n\t                                            SECTIONTYPE\tINTEGER NOT NULL,\r\n\t                                            SECTIONSIZE\tINTEGER NOT NULL,\r\n\t                                            IDENTIFIERSIZE\tINTEGER NOT NULL,\r\n\t                                            SECTIONMAPPING\tINTEGER NOT NULL,\r\n\t                                            MAPPINGSTARTINGCHAR\tINTEGER NOT NULL,\r\n\t                                            PREFERREDSEQUENCE\tINTEGER NOT NULL,\r\n\t                                            DECIMALS\tINTEGER NOT NULL);" +
            "CREATE TABLE  IF NOT EXISTS PICTUREINFOTABLE (\r\n\t\t\t                                            MASKID\tnvarchar(20) NOT NULL COLLATE NOCASE,\r\n\t\t\t                                            TRANSACTIONLINEID\tnvarchar(20) NOT NULL COLLATE NOCASE,\r\n                                                        IMAGE TEXT NULL,\r\n                                                        IMAGEDESCRIPTION nvarchar(50) NULL COLLATE NOCASE,\r\n                                                        CONSTRAINT PK_PICTUREINFOTABLE  PRIMARY KEY (MASKID, TRANSACTIONLINEID, IMAGE) );" +
            "CREATE TABLE IF NOT EXISTS ASNDOCUMENT(\r\n                                                ID\tTEXT PRIMARY KEY NOT NULL,\r\n\t                                            TRUSTLEVEL\tINTEGER NOT NULL,\r\n\t                                            ESTIMATEDARRIVAL\tTEXT NOT NULL,\r\n\t                                            VENDORNAME\tTEXT NOT NULL,\r\n\t                                            VENDORNO\tTEXT NOT NULL,\r\n\t                                            QUANTITYMETHOD\tINTEGER NOT NULL,\r\n\t                                            QUICKSCANQUANTITY\tREAL NOT NULL,\r\n\t                                            MANIFESTNO\tTEXT NOT NULL,\r\n\t                                            DISPATCHNO\tTEXT NOT NULL);" +
            "CREATE TABLE IF NOT EXISTS ASNDOCUMENTLINE(\r\n                                                DOCUMENTID\tTEXT NOT NULL,\r\n\t                                            LINENUMBER\tINTEGER NOT NULL,\r\n\t                                            BOXNUMBER\tTEXT NOT NULL,\r\n\t                                            ITEMID\tTEXT NOT NULL,\r\n\t                                            VARIANTID\tTEXT NOT NULL,\r\n\t                                            REMAININGQUANTITY\tREAL NOT NULL,\r\n\t                                            ENTEREDQUANTITY\tREAL NOT NULL,\r\n\t                                            TRUSTLEVEL\tINTEGER NOT NULL,\r\n\t                                            UNITOFMEASURE\tTEXT NOT NULL,\r\n\t                                            BATCHLOTNO\tTEXT NOT NULL,\r\n\t                                            EXPIRATIONDATE\tTEXT NOT NULL,\r\n                                                PRIMARY KEY(DOCUMENTID,LINENUMBER));";

        /// <summary>
        /// Its text is copied into the static licenceText after each licence check, so a recreated
        /// view can show the same message.
        /// </summary>
        private TextView licence;
        /// <summary>
        /// Filled only by UpdateTimeStamp.
        /// </summary>
        private TextView lastUpdated;
        /// <summary>
        /// Both credential fields are read by Login and cleared after a successful login, so
        /// returning to this screen starts with empty fields.
        /// </summary>
        private EditText userName;
        /// <summary>
        /// This is the field wired to the Done action and to the text watcher, so both keyboard
        /// paths end in Login.
        /// </summary>
        private EditText password;
        /// <summary>
        /// Its Enabled state follows canLogin; DisableLogin and EnableLogin change the two
        /// together.
        /// </summary>
        private ColoredButton loginButton;
        /// <summary>
        /// The models are built with the Activity in OnCreateView, so they exist only after the
        /// view has been created; OnResume and Login rely on that order.
        /// </summary>
        private TerminalModel terminalModel;
        private UserModel userModel;
        private DataSyncModel dataSyncModel;
        /// <summary>
        /// Used only by CheckLicence, to register the terminal before the licence query.
        /// </summary>
        private TerminalRepository terminalRepository;
        /// <summary>
        /// Saved into and restored from the instance state bundle under the key HasInitialized.
        /// </summary>
        private bool hasInitialized;

        /// <summary>
        /// Receives broadcasts while this fragment is registered as an observer, that is, between
        /// OnResume and OnPause. Only the replication-ended action is handled, and it refreshes the
        /// last-updated label; any other action is ignored. Because the method is async void, the
        /// sender cannot await it, and exceptions from UpdateTimeStamp never reach the sender.
        /// </summary>
        public virtual async void BroadcastReceived(Intent intent)
        {
            if (intent.Action == "Com.Melrivik.Omni.Pos.ReplicationEnded")
            {
                await UpdateTimeStamp();
            }
        }

        /// <summary>
        /// Only the login button is registered with this listener in OnCreateView, but the id check
        /// keeps any other view from triggering a login.
        /// </summary>
        public void OnClick(View v)
        {
            if (v.Id == Resource.Id.LoginButton)
            {
                Login();
            }
        }

        /// <summary>
        /// Starts a login only on the Done action of the password field. It returns false in every
        /// case, which tells Android the action was not consumed, so the default handling for that
        /// action still runs.
        /// </summary>
        public bool OnEditorAction(TextView v, [GeneratedEnum] ImeAction actionId, KeyEvent e)
        {
            if (v.Id == Resource.Id.Password && actionId == ImeAction.Done)
            {
                Login();
            }
            return false;
        }

        /// <summary>
        /// Passes no arguments, so Arguments stays null unless a caller sets them later, for
        /// example with the DoLogin key that OnResume looks for.
        /// </summary>
        public static LoginFragment NewInstance()
        {
            LoginFragment frag = new LoginFragment();

            return frag;
        }

        /// <summary>
        /// Builds the login view and everything later methods depend on: the local schema, the
        /// models, the control references and the listeners.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Keeps this fragment instance across configuration changes, so fields such as the
            // models survive rotation while the view itself is rebuilt.
            RetainInstance = true;

            // Creates any missing tables every time the view is built, with an empty store id
            // argument. ClearDB instead passes the StoreId preference after deleting the database.
            DB.CreateTables("", CreateTablesScript);

            // Needed for OnCreateOptionsMenu and OnOptionsItemSelected to be called for this
            // fragment.
            HasOptionsMenu = true;

            terminalRepository = new TerminalRepository();
            userModel = new UserModel(Activity);
            terminalModel = new TerminalModel(Activity);
            dataSyncModel = new DataSyncModel(Activity);

            // Inflated without a parent; the fragment framework attaches the returned view.
            View view = inflater.Inflate(Resource.Layout.LoginView, null);

            userName = view.FindViewById<EditText>(Resource.Id.UserName);
            password = view.FindViewById<EditText>(Resource.Id.Password);
            licence = view.FindViewById<TextView>(Resource.Id.TheLicence);
            lastUpdated = view.FindViewById<TextView>(Resource.Id.LastUpdated);

            // Index 0 of GetCompoundDrawables is the left drawable. It is null when the layout
            // sets none, hence the null checks below.
            var drawable = userName.GetCompoundDrawables()[0];
            var drawable2 = password.GetCompoundDrawables()[0];
            if (drawable != null)
            {
                // Tints the icon with the BlackText colour through DrawableCompat, which applies
                // tinting across Android versions.
                var wrapDrawable = DrawableCompat.Wrap(drawable);
                DrawableCompat.SetTint(wrapDrawable, new Color(ContextCompat.GetColor(Activity, Resource.Color.BlackText)));
                DrawableCompat.Unwrap(wrapDrawable);
            }
            if (drawable2 != null)
            {
                var wrapDrawable = DrawableCompat.Wrap(drawable2);
                DrawableCompat.SetTint(wrapDrawable, new Color(ContextCompat.GetColor(Activity, Resource.Color.BlackText)));
                DrawableCompat.Unwrap(wrapDrawable);
            }

            // Two listeners give two keyboard paths to Login: the Done action through
            // OnEditorAction, and a typed or pasted newline through AfterTextChanged.
            password.SetOnEditorActionListener(this);
            password.AddTextChangedListener(this);

            loginButton = view.FindViewById<ColoredButton>(Resource.Id.LoginButton);
            loginButton.SetOnClickListener(this);
            // The static canLogin and licenceText carry the last licence decision into this new
            // view, so after a rotation or a return to this screen the button and message match
            // the last check without running it again.
            loginButton.Enabled = canLogin;
            licence.Text = licenceText;

            // Restores the flag only when a saved state exists and holds the key; otherwise the
            // field keeps its current value.
            if (savedInstanceState != null && savedInstanceState.ContainsKey("HasInitialized"))
            {
                hasInitialized = savedInstanceState.GetBoolean("HasInitialized");
            }

            return view;
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            // Read back by OnCreateView from savedInstanceState.
            outState.PutBoolean("HasInitialized", hasInitialized);
        }

        /// <summary>
        /// Runs each time the screen comes to the front. The web service is initialised before any
        /// replication or licence call made below. The terminal is put into AppData before the
        /// DoLogin branch calls Login, whose guard rejects a missing terminal.
        /// </summary>
        public override async void OnResume()
        {
            // Registering the observer lets BroadcastReceived refresh the timestamp; OnPause
            // removes the registration.
            base.OnResume();
            (Activity as InventoryActivity)?.AddObserver(this);

            // Marks the document and worksheet numbers as needing an update on every resume of
            // this screen.
            AppData.DocumentNumberNeedsUpdate = true;
            AppData.WorksheetNumberNeedsUpdate = true;

            // The service URL, key and timeout come from preferences, with defaults when they are
            // unset. The client is initialised with the device id, app type IS and the language
            // code en.
            var uri = PreferenceUtils.GetString(Activity, "Url", "http://mobiledemo.example/commerceservice/appjson.svc");
            var lsKey = PreferenceUtils.GetString(Activity, "LsKey", "");
            var timeOut = PreferenceUtils.GetInt(Activity, "Timeout", 0);
            MelriVik.Omni.Infrastructure.Data.Omniservice.Utils.Utils.InitWebService(DeviceUtils.GetDeviceId(Activity.ContentResolver), MelriVik.Omni.Infrastructure.Data.Omniservice.Utils.Utils.AppType.IS, uri, lsKey, timeOut, "en");

            // First-run path: the flag is written before the settings screen opens, so that screen
            // is forced only once. This resume then skips replication, the licence check and
            // terminal loading; they happen on the next resume, such as when the user comes back
            // from settings.
            bool settingsAreShown = PreferenceUtils.GetBool(Activity, "SettingsAreShown", false);
            if (!settingsAreShown)
            {
                PreferenceUtils.SetBool(Activity, "SettingsAreShown", true);

                Intent intent = new Intent();
                intent.SetClass(Activity, typeof(GeneralSettingsActivity));
                intent.PutExtra("FirstTimeConfig", true);
                StartActivity(intent);
            }
            else
            {
                // Cast with as, so the value is null when the application object is of another
                // type.
                InventoryApplication posApplication = Activity.Application as InventoryApplication;
                //We want to replicate everything again when the app is restarted
                if (!AppData.InitialReplicationDone)
                {
                    // Login stays disabled while the first replication and the licence check run;
                    // only the success paths in CheckLicence enable it again.
                    DisableLogin();

                    // A missing Master sync record, or one whose Id reads Rebuild, leads to a full
                    // initial load that is awaited here. Otherwise the initial load is started
                    // through StartReplication without awaiting it, and the licence check follows
                    // straight away.
                    var firstSync = await dataSyncModel.DataSyncGetById(DataSyncCode.Master);
                    if (firstSync == null || firstSync.Id == DataSyncCode.Rebuild.ToString())
                    {
                        await posApplication?.Replicate(ReplicationType.InitialLoad, true);
                    }
                    else
                    {
                        posApplication?.StartReplication(ReplicationType.InitialLoad);
                    }

                    // A licence check failure is logged and reported with the CantCheckLicence
                    // dialog. Login then stays disabled, because only CheckLicence's success paths
                    // enable it.
                    try
                    {
                        await CheckLicence();
                    }
                    catch (Exception ex)
                    {
                        BaseModel.LogException(ex);
                        var msgbox = new AlertDialog.Builder(Context);
                        msgbox.SetMessage(Resource.String.CantCheckLicence);
                        msgbox.SetPositiveButton(Resource.String.Ok, (sender, args) => { });
                        msgbox.Show();
                    }

                    // Set whether or not the licence check succeeded, so later resumes in the same
                    // run skip the replication and licence block.
                    AppData.InitialReplicationDone = true;
                }

                // CheckLicence normally loads the terminal. This covers resumes where
                // AppData.Terminal is still null, for example when the licence check threw before
                // loading it or GetTerminal produced null.
                if (AppData.Terminal == null)
                {
                    await LoadTerminal();
                }

                // Started on every resume after the first run, including resumes after the initial
                // replication has already been done.
                posApplication?.StartReplicationTimer();

                // Arguments carrying DoLogin fill in the staff id and password and log in at once,
                // passing loginFromPos as true to UserModel.Login. The key is then removed so a
                // later resume does not log in again. Because Login is async void, the removal
                // runs as soon as Login reaches its first await, not after the login has finished.
                if (Arguments != null && Arguments.ContainsKey("DoLogin"))
                {
                    userName.Text = Arguments.GetString("StaffId", string.Empty);
                    password.Text = Arguments.GetString("Password", string.Empty);
                    Login(true);
                    Arguments.Remove("DoLogin");
                }
            }
        }

        /// <summary>
        /// The observer is removed before the base call, so no broadcast updates this view while it
        /// is paused.
        /// </summary>
        public override void OnPause()
        {
            (Activity as InventoryActivity)?.RemoveObserver(this);
            base.OnPause();
        }

        /// <summary>
        /// Shows the creation time of the latest data sync record through the LastUpdated format
        /// string. It shows the Never text when there is no record or the record has no CreateDate.
        /// The g format gives a short date and short time in the current culture.
        /// </summary>
        private async Task UpdateTimeStamp()
        {
            var dataSync = await dataSyncModel.DataSyncGetLast();
            if (dataSync != null)
            {
                if (dataSync.CreateDate != null)
                {
                    // CreateDate is nullable, so it is cast to DateTime only after the null check.
                    lastUpdated.Text = string.Format(GetString(Resource.String.LastUpdated), ((DateTime)dataSync.CreateDate).ToString("g"));
                }
                else
                {
                    lastUpdated.Text = string.Format(GetString(Resource.String.LastUpdated), GetString(Resource.String.Never));
                }
            }
            else
            {
                lastUpdated.Text = string.Format(GetString(Resource.String.LastUpdated), GetString(Resource.String.Never));
            }
        }

        /// <summary>
        /// Changes the button and the static canLogin together, so Login, new views and the button
        /// agree. RunOnUiThread runs the body at once when called on the UI thread and posts it
        /// otherwise, so this helper can be called from any thread.
        /// </summary>
        private void DisableLogin()
        {
            Activity.RunOnUiThread(() =>
            {
                loginButton.Enabled = false;
                canLogin = false;
            });
        }

        /// <summary>
        /// Counterpart of DisableLogin, reached from CheckLicence when the server licence is valid
        /// or a trial licence is still valid.
        /// </summary>
        private void EnableLogin()
        {
            Activity.RunOnUiThread(() =>
            {
                loginButton.Enabled = true;
                canLogin = true;
            });
        }

        /// <summary>
        /// Shows a progress dialog, then on a background thread loads the terminal, registers it
        /// with TerminalRepository and asks ServerLicence for the status of this device's unique
        /// id. The outcome is applied on the UI thread: a valid licence enables login and hides the
        /// message, a deactivated or missing licence disables login and shows a message, and any
        /// other status falls back to the trial licence. Exceptions thrown inside the task come
        /// back through the await to the caller, which in OnResume logs them.
        /// </summary>
        private async Task CheckLicence()
        {
            InventoryProgressDialog dialog = new InventoryProgressDialog(Activity);
            dialog.SetMessage(GetString(Resource.String.Initiating));
            dialog.Show();
            await Task.Run(async () =>
            {
                // The terminal id from preferences feeds both the registration and the unique id
                // used for the licence query; an unset preference gives an empty string.
                var terminalId = PreferenceUtils.GetString(Activity, "TerminalId", "");
                await LoadTerminal();
                try
                {
                    // Registration errors are caught and ignored, so the licence query below runs
                    // even when registration fails.
                    terminalRepository.Registration(terminalId, DeviceUtils.GetUniqueId(Activity.ContentResolver, terminalId), TerminalRepository.AppType.Inventory);
                }
                catch (Exception)
                {
                }

                // Built from the same unique id as the registration, so both calls refer to the
                // same device.
                var licenceStatus = ServerLicence.IsValidLicense(DeviceUtils.GetUniqueId(Activity.ContentResolver, terminalId));
                // Views may only be changed on the UI thread, and this code runs inside Task.Run,
                // hence the switch to the UI thread.
                Activity.RunOnUiThread(() =>
                {
                    if (licenceStatus == ServerLicence.LicenceStatus.Valid)
                    {
                        // EnableLogin and DisableLogin call RunOnUiThread again; since this
                        // already is the UI thread, their body runs inline, before the visibility
                        // change below.
                        EnableLogin();
                        licence.Visibility = ViewStates.Gone;
                    }
                    else if (licenceStatus == ServerLicence.LicenceStatus.Deactivated)
                    {
                        licence.Text = GetString(Resource.String.LicenceDeactivated);
                        DisableLogin();
                        licence.Visibility = ViewStates.Visible;
                    }
                    else if (licenceStatus == ServerLicence.LicenceStatus.NotExisting)
                    {
                        licence.Text = GetString(Resource.String.LicenceNotFound);
                        DisableLogin();
                        licence.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        // For any status other than the three above, the trial licence decides:
                        // while it is valid, the message shows the days left and login is enabled;
                        // once it has expired, login is disabled. The message is visible in both
                        // cases.
                        if (TrialLicence.IsValidTrialLicense())
                        {
                            DisplayValidTrialLicence();
                            EnableLogin();
                        }
                        else
                        {
                            licence.Text = GetString(Resource.String.LicenceTrialExpired);
                            DisableLogin();
                        }

                        licence.Visibility = ViewStates.Visible;
                    }
                    // Saves the shown message in the static field so OnCreateView can put it on
                    // later views. On the valid path the text is left as it was before the check.
                    licenceText = licence.Text;
                });
            });

            dialog.Dismiss();
        }

        /// <summary>
        /// Formats the LicenceTrialValid resource with TrialPeriodDaysLeft as its single argument,
        /// so a result of 12 replaces the {0} placeholder with 12.
        /// </summary>
        public void DisplayValidTrialLicence()
        {
            var daysLeft = TrialLicence.TrialPeriodDaysLeft();

            string restLicText = string.Format(GetString(Resource.String.LicenceTrialValid), daysLeft);

            licence.Text = restLicText;
        }

        /// <summary>
        /// Fire-and-forget wrapper for callers that cannot await, such as the options menu handler.
        /// The caller receives neither completion nor exceptions from ReplicateAsync.
        /// </summary>
        public async void StartReplication(ReplicationType replicationType, bool clearDB = false)
        {
            await ReplicateAsync(replicationType, clearDB);
        }

        /// <summary>
        /// Runs a replication requested from this screen. It refuses with a dialog if one is
        /// already running, hides the keyboard, clears the database if asked, replicates, refreshes
        /// the timestamp and finally clears the keep-screen-on flag so the display can turn off
        /// again.
        /// </summary>
        public async Task ReplicateAsync(ReplicationType replicationType, bool clearDB = false)
        {
            // The dialog is awaited and the method then returns, so a second request while
            // AppData.IsReplicating is true is dropped rather than queued.
            if (AppData.IsReplicating)
            {
                var asyncDialog = new AsyncDialog(Activity);
                asyncDialog.SetMessage(Resource.String.WaitForReplication);
                asyncDialog.SetPositiveButton(Resource.String.Ok);
                await asyncDialog.Show();
                return;
            }
            // CurrentFocus is null when no view has focus; there is then no window token to hide
            // the keyboard from.
            View view = Activity.CurrentFocus;
            if (view != null)
            {
                InputMethodManager imm = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
                imm.HideSoftInputFromWindow(view.WindowToken, 0);
            }

            if (clearDB)
            {
                // customerVendorOnly is true only for the CustomerVendor type. In ClearDB that
                // flag skips deleting the database, leaving only the LastReplication reset.
                await ClearDB(replicationType == ReplicationType.CustomerVendor);
            }
            // Awaited, so the timestamp below reflects the finished replication.
            await (Activity.Application as InventoryApplication)?.Replicate(replicationType, true);

            await UpdateTimeStamp();

            Activity.Window.ClearFlags(WindowManagerFlags.KeepScreenOn);
        }


        /// <summary>
        /// Fetches the terminal for the saved TerminalId and StoreId preferences, which are empty
        /// strings when unset. The result goes into the shared AppData.Terminal, which Login checks
        /// before allowing a sign-in.
        /// </summary>
        private async Task LoadTerminal()
        {
            var terminalId = PreferenceUtils.GetString(Activity, "TerminalId", "");
            var storeId = PreferenceUtils.GetString(Activity, "StoreId", "");
            AppData.Terminal = await terminalModel.GetTerminal(terminalId, storeId);
        }

        /// <summary>
        /// Polls the latest data sync record about every 500 ms and shows its progress on the given
        /// dialog until the dialog is dismissed. Each round starts a new Task.Run from inside the
        /// previous one, so the loop continues without growing the call stack. For example, a
        /// record with Id Master, Count 40 and TotalCount 120 shows as Master 40/120; a Rebuild
        /// record is not shown.
        /// </summary>
        private void CheckDBStatus(InventoryProgressDialog dialog)
        {
            Task.Run(async () =>
            {
                var currentDataSync = await dataSyncModel.DataSyncGetLast();
                Activity.RunOnUiThread(() =>
                {
                    if (currentDataSync != null)
                    {
                        // The IsDismissed check avoids writing to a dialog that was closed between
                        // the poll and this UI update.
                        if (currentDataSync.Id != DataSyncCode.Rebuild.ToString() && !dialog.IsDismissed)
                        {
                            // The same progress text goes to the log and to the dialog.
                            LogUtils.Log(currentDataSync.Id + " " + currentDataSync.Count.ToString() + "/" + currentDataSync.TotalCount.ToString());
                            dialog.SetMessage(currentDataSync.Id + " " + currentDataSync.Count.ToString() + "/" + currentDataSync.TotalCount.ToString());
                        }
                    }
                });

                // Blocks this thread-pool thread for half a second between polls; the dismissal
                // check after it is what ends the loop.
                Thread.Sleep(500);
                if (!dialog.IsDismissed)
                {
                    CheckDBStatus(dialog);
                }
            });
        }

        /// <summary>
        /// Signs a staff member in. A missing or unknown terminal or store shows CantLogin.
        /// Otherwise, when canLogin holds, the credentials go to UserModel.Login together with
        /// loginFromPos; when canLogin is false, nothing happens and no message appears. On success
        /// the fields are cleared and the menu opens for a result, which OnActivityResult uses to
        /// decide whether to hand over to the other package.
        /// </summary>
        private async void Login(bool loginFromPos = false)
        {
            // The SpecialCase types UnknownTerminal and UnknownStore are rejected the same way as
            // null.
            if (AppData.Terminal == null || AppData.Terminal is MelriVik.Omni.Domain.DataModel.Base.Setup.SpecialCase.UnknownTerminal ||
               AppData.Terminal.Store == null || AppData.Terminal.Store is MelriVik.Omni.Domain.DataModel.Base.Setup.SpecialCase.UnknownStore)
            {
                var msgbox = new AlertDialog.Builder(Activity);
                msgbox.SetMessage(Resource.String.CantLogin);
                msgbox.SetPositiveButton(Resource.String.Ok, (sender, args) => { });
                msgbox.Show();
            }
            else if (canLogin)
            {
                // A failed login leaves both fields unchanged, and this method shows nothing for
                // it.
                if (await userModel.Login(userName.Text, password.Text, loginFromPos))
                {
                    // Focus moves back to the user name field and the activity is told about the
                    // login before the fields are cleared, so the screen is ready for the next
                    // sign-in when the menu closes.
                    userName.RequestFocus();
                    (Activity as InventoryActivity)?.LoggedIn();
                    userName.Text = string.Empty;
                    password.Text = string.Empty;
                    Intent menu = new Intent();
                    menu.SetClass(Activity, typeof(MenuActivity));

                    // Started for a result with MenuActivityRequestcode, so OnActivityResult can
                    // react when the menu closes.
                    StartActivityForResult(menu, MenuActivityRequestcode);
                }
            }
        }

        /// <summary>
        /// Shows a non-cancelable progress dialog. On a background thread it deletes the database
        /// and recreates all tables for the saved StoreId, unless customerVendorOnly is true. In
        /// both cases the LastReplication preference is reset to 0 before the dialog closes.
        /// </summary>
        private async Task ClearDB(bool customerVendorOnly = false)
        {
            var clearDatabaseProgressDialog = new InventoryProgressDialog(Activity);
            clearDatabaseProgressDialog.SetCancelable(false);
            clearDatabaseProgressDialog.SetTitle(Resources.GetString(Resource.String.Replication));
            clearDatabaseProgressDialog.SetMessage(Resources.GetString(Resource.String.ClearingDatabase));
            clearDatabaseProgressDialog.SetCancelable(false);
            clearDatabaseProgressDialog.Show();
            await Task.Run(() =>
            {
                if (!customerVendorOnly)
                {
                    // The whole local database is removed, so every table, including the log and
                    // journal tables, comes back empty from the script.
                    DB.DeleteDB();
                    DB.CreateTables(PreferenceUtils.GetString(Activity, "StoreId", ""), CreateTablesScript);
                }
            });
            // Reset on every call, including the customerVendorOnly case where no data is deleted.
            PreferenceUtils.SetLong(Activity, "LastReplication", 0);

            clearDatabaseProgressDialog.Dismiss();
        }

        /// <summary>
        /// When the package named by PosPackageName is installed, its menu resource is inflated
        /// first, so its items are added ahead of the standard login menu items.
        /// </summary>
        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            if (AppUtils.IsPackageInstalled(PosPackageName, Activity))
            {
                inflater.Inflate(Resource.Menu.menu_login_with_pos, menu);
            }
            inflater.Inflate(Resource.Menu.menu_login, menu);

            base.OnCreateOptionsMenu(menu, inflater);
        }

        /// <summary>
        /// Replicate starts an initial load; settings and error log open their activities; the POS
        /// item launches that package and finishes this activity. Handled cases return true, except
        /// the error log, which breaks out and returns the base result.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.menu_replicate:
                    // The database is not cleared here, because clearDB keeps its default of
                    // false.
                    StartReplication(ReplicationType.InitialLoad);

                    return true;
                case Resource.Id.menu_settings:
                    Intent intent = new Intent();
                    intent.SetClass(Activity, typeof(GeneralSettingsActivity));
                    StartActivity(intent);
                    return true;
                case Resource.Id.menu_errorlog:
                    Intent errorLog = new Intent();
                    errorLog.SetClass(Activity, typeof(ErrorLogActivity));
                    StartActivity(errorLog);
                    break;
                case Resource.Id.menu_loginWithPos:
                    PackageManager manager = Activity.PackageManager;
                    try
                    {
                        // GetLaunchIntentForPackage returns null when the package is absent or has
                        // no launch activity. The item still counts as handled, and nothing else
                        // happens.
                        Intent i = manager.GetLaunchIntentForPackage(PosPackageName);
                        if (i == null)
                        {
                            return true;
                        }
                        // ClearTop with SingleTop brings an existing instance of the launched
                        // activity to the front instead of stacking a new one.
                        i.AddFlags(ActivityFlags.ClearTop);
                        i.AddFlags(ActivityFlags.SingleTop);
                        StartActivity(i);

                        //Only POS is allowed to be running
                        Activity.Finish();
                        return true;
                    }
                    catch (Exception)
                    {
                        return true;
                    }
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// When the menu activity closes with Ok, the extras it returned are forwarded to the
        /// launched package, and this activity finishes. Any other result or request code leaves
        /// this screen showing.
        /// </summary>
        public override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (resultCode == Result.Ok && requestCode == MenuActivityRequestcode)
            {
                PackageManager manager = Activity.PackageManager;
                // Any exception while building or starting the intent is caught below, and this
                // screen stays in place.
                try
                {
                    Intent i = manager.GetLaunchIntentForPackage(PosPackageName);
                    if (i == null)
                    {
                        return;
                    }
                    i.AddFlags(ActivityFlags.ClearTop);
                    i.AddFlags(ActivityFlags.SingleTop);
                    // Passes on whatever the menu activity put in its result intent.
                    i.PutExtras(data.Extras);
                    StartActivity(i);

                    //Only POS is allowed to be running
                    Activity.Finish();
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Defaults to true, so login is allowed until a licence check or an initial load disables
        /// it. The decision holds for every login screen of the app's run.
        /// </summary>
        private static bool canLogin = true;
        /// <summary>
        /// Last licence message, static like canLogin so it outlives this fragment's views;
        /// OnCreateView copies it into the licence label. It stays null until the first
        /// CheckLicence reaches its UI update.
        /// </summary>
        private static string licenceText;

        /// <summary>
        /// When the password ends with a newline, all trailing newlines are removed and a login
        /// starts; for example, 1234 followed by a newline becomes 1234. Setting Text runs this
        /// method again, but the new text no longer ends with a newline, so it does not log in
        /// twice.
        /// </summary>
        public void AfterTextChanged(IEditable s)
        {
            if (password.Text.EndsWith("\n"))
            {

                password.Text = password.Text.TrimEnd('\n');
                Login();
            }
        }

        /// <summary>
        /// Required by ITextWatcher; nothing is needed before a change.
        /// </summary>
        public void BeforeTextChanged(Java.Lang.ICharSequence s, int start, int count, int after)
        {
        }

        /// <summary>
        /// Required by ITextWatcher; the check happens in AfterTextChanged instead.
        /// </summary>
        public void OnTextChanged(Java.Lang.ICharSequence s, int start, int before, int count)
        {
        }
    }
}
