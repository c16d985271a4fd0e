/*
 * Supplies the SQLite schema of the on-device inventory database as SQL text, together with small
 * helpers for reading stored values back. CreateTables makes each table, and one index on journal
 * lines, only where it is missing. DeleteTables drops them all. UpdateTables lists ADD COLUMN
 * statements that give an existing table columns it may lack, because CREATE TABLE IF NOT EXISTS
 * never changes a table that is already there. Nothing here opens a connection or runs SQL: the
 * members only hand back strings, a file name and value conversions, with ToBool turning stored
 * flags into bool and GetTime reducing a DateTime to seconds since midnight.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory
{
    /// <summary>
    /// All members are constants or static, so the class holds no instance state and none of its
    /// members needs an instance.
    /// </summary>
    public class SqlMobileHelper
    {
        /// <summary>
        /// File name only, with no directory part, so whatever opens the database has to supply the
        /// folder it lives in.
        /// </summary>
        public const string DbName = "MelriVikInventory.db3";
        /// <summary>
        /// One string holding many statements separated by semicolons. The runner must execute
        /// multi-statement text; one that compiles only the first statement would create just
        /// CUSTOMERTABLE. IF NOT EXISTS makes a repeat run do nothing for tables already present,
        /// so it never adds columns to them. SQLite enforces none of the nvarchar(n) or numeric(28,
        /// 12) sizes; they only set type affinity. COLLATE NOCASE makes keys such as "abc" and
        /// "ABC" collide as the same CUSTOMERID, while PRICE declares no collation, so its keys
        /// stay case-sensitive. CREATEDATE defaults are local-time text like "YYYY-MM-DD HH:MM:SS".
        /// </summary>
        public const string CreateTables =
                                            @"CREATE TABLE  IF NOT EXISTS CUSTOMERTABLE (
			                                    CUSTOMERID		nvarchar(20) NOT NULL COLLATE NOCASE,
			                                    NAME					nvarchar(60) NULL COLLATE NOCASE,
			                                    SEARCHTEXT					nvarchar(60) NULL COLLATE NOCASE,
                                            CONSTRAINT PK_CUSTOMERTABLE  PRIMARY KEY (CUSTOMERID));" +
                                            @"CREATE TABLE  IF NOT EXISTS DATASYNCTABLE (
			                                CODE						nvarchar(30) NOT NULL COLLATE NOCASE,
			                                DATAUPDATETYPE	nvarchar(10) NOT NULL COLLATE NOCASE,
			                                COUNT						int NOT NULL,
                                            TOTALCOUNT                  int NOT NULL,
                                            LASTROWUPDATED               int NOT NULL,
			                                LASTRECORDKEY		nvarchar(40) NULL COLLATE NOCASE,
			                                MAXRECORDKEY		nvarchar(40) NULL COLLATE NOCASE,
                                            INITIALREPLICATIONDONE       int NOT NULL,
			                                CREATEDATE			datetime NOT NULL DEFAULT (datetime('now', 'localtime')), 
			                                CREATEDBY				nvarchar(200) NULL COLLATE NOCASE,
                                         CONSTRAINT PK_DATASYNCTABLE  PRIMARY KEY (CODE, DATAUPDATETYPE));" +
                                            @"CREATE TABLE  IF NOT EXISTS DOCUMENTHEADERTABLE (
			                                        DOCUMENTID	nvarchar(20) NOT NULL COLLATE NOCASE,
			                                        TRANSACTIONID	nvarchar(20) NULL COLLATE NOCASE,
			                                        TRANSACTIONTYPE	nvarchar(20) NULL COLLATE NOCASE,
			                                        DOCUMENTNUMBER	nvarchar(20) NULL COLLATE NOCASE,
			                                        TERMINAL	nvarchar(20) NULL COLLATE NOCASE,
			                                        INVENTORYLOCATION	nvarchar(20) NULL COLLATE NOCASE,
			                                        TOTALQTY	numeric (28, 12) NULL,
			                                        QTYLEFT	numeric (28, 12) NULL,
			                                        DOCUMENTMEMBER	nvarchar(20) NULL COLLATE NOCASE,
			                                        DOCUMENTMEMBERNAME	nvarchar(40) NULL COLLATE NOCASE,
			                                        DOCUMENTTYPE	nvarchar(20) NULL COLLATE NOCASE,
			                                        EXPECTEDDATE	nvarchar(20) NULL COLLATE NOCASE,
			                                        BLINDTOTALNUMBEROFRECOUNTS int NULL,
			                                        BLINDRECOUNTCOUNTER int NULL ,
			                                        INPUTTYPE	int NULL,
			                                        ISRECEIVEPO	int NULL,
			                                        QUANTITYMETHOD nvarchar(10) NULL,
			                                        QUICKSCANQUANTITY  numeric(28, 12) NULL,
			                                        NUMBEROFLINES numeric(28, 12) NULL,		
			                                        ENTRYTYPE	int NULL,	
			                                        DOCUMENTLINEFIELDS	int NULL,
                                          CONSTRAINT PK_DOCMUENTHEADERTABLE  PRIMARY KEY (DOCUMENTID) );

                                        CREATE TABLE  IF NOT EXISTS DOCUMENTLINESTABLE (
			                                        DOCUMENTID	nvarchar(20) NOT NULL COLLATE NOCASE,
			                                        DOCUMENTLINEID	nvarchar(100) NOT NULL,
			                                        ITEM	nvarchar(30) NULL COLLATE NOCASE,
			                                        QTY	numeric (28, 12) NULL,
			                                        OUTSTANDINGQTY	numeric (28, 12) NULL ,
			                                        ENTEREDQTY	numeric (28, 12) NULL,
			                                        VOIDED	int NULL,
			                                        UNITOFMEASURE	nvarchar(20) NULL COLLATE NOCASE,
			                                        UNITOFMEASUREQTY	numeric (28, 12) NULL,
			                                        QUANTITYBASE	numeric (28, 12) NULL,
			                                        OUTSTANDINGQUANTITYBASE	numeric (28, 12) NULL,
			                                        VENDOR	nvarchar(20) NULL COLLATE NOCASE,
			                                        DISPLAYORDER	int NULL,
			                                        LINEINPUTMETHOD	int NULL,
			                                        SCANITEMONRECOUNT	int NULL,
			                                        BARCODE	nvarchar(80) NULL COLLATE NOCASE,
			                                        VARIANTID	nvarchar(20) NULL COLLATE NOCASE,
                                                    LINENUMBER  nvarchar(20) NULL COLLATE NOCASE,
                                                    PURCHASENUMBERLINENUMBER  nvarchar(20) NULL COLLATE NOCASE,
			                                        LOTNUMBER	Text NULL COLLATE NOCASE,
			                                        SERIALNUMBER	Text NULL COLLATE NOCASE,
			                                        EXPIRATIONDATE	Text NULL COLLATE NOCASE,
                                         CONSTRAINT PK_DOCUMENTLINESTABLE  PRIMARY KEY (DOCUMENTID, DOCUMENTLINEID) );" +
                                            @"CREATE TABLE  IF NOT EXISTS BARCODEMASKTABLE (
                                                        ID int NOT NULL,
                                                        MASK nvarchar(22) NOT NULL COLLATE NOCASE,
                                                        DESCRIPTION nvarchar(50) NOT NULL COLLATE NOCASE,
                                                        TYPE int NOT NULL,
                                                        PREFIX nvarchar(22) NOT NULL COLLATE NOCASE,
                                                        SYMBOLOGY int NOT NULL,
                                                        NUMBER_SERIES nvarchar(20) NOT NULL COLLATE NOCASE,
                                            CONSTRAINT PK_BARCODEMASKTABLE PRIMARY KEY (ID) );

                                            CREATE TABLE  IF NOT EXISTS BARCODEMASKSEGMENTTABLE (
                                                        ID int NOT NULL,
                                                        MASK_ID int NOT NULL,
                                                        NUMBER int NOT NULL,
                                                        LENGTH int NOT NULL,
                                                        TYPE int NOT NULL,
                                                        DECIMALS int NOT NULL,
                                                        CHAR nvarchar(1) NOT NULL COLLATE NOCASE,
                                            CONSTRAINT PK_BARCODEMASKTABLE PRIMARY KEY (ID) );" +
                                            @"CREATE TABLE  IF NOT EXISTS ITEMTABLE (
			                                        ITEMID	nvarchar(30) NOT NULL COLLATE NOCASE,
			                                        DESCRIPTION	nvarchar(120) NULL COLLATE NOCASE,
			                                        SEARCHTEXT					nvarchar(120) NULL COLLATE NOCASE,
			                                        PRODUCTGROUPCODE	nvarchar(20) NULL COLLATE NOCASE,
			                                        BASEUNITOFMEASURE	nvarchar(20) NULL COLLATE NOCASE,
			                                        PURCHASEUNITOFMEASURE	nvarchar(20) NULL COLLATE NOCASE,
			                                        SALESUNITOFMEASURE	nvarchar(20) NULL COLLATE NOCASE,
			                                        VENDORID	nvarchar(20) NULL COLLATE NOCASE,
			                                        VENDORITEMID	nvarchar(20) NULL COLLATE NOCASE,
			                                        SCALEITEM	smallint NULL,
                                                    BLOCKED     smallint NULL,
                                                    BLOCKEDPOSADJ     smallint NULL,
                                                    BLOCKEDNEGADJ     smallint NULL,
                                                    BLOCKEDPURCHASERETURN     smallint NULL,
			                                        ItemTrackingCode	Text NULL,
                                           CONSTRAINT PK_ITEMTABLE  PRIMARY KEY (ITEMID) );

                                            CREATE TABLE  IF NOT EXISTS BARCODETABLE (
			                                            ITEMBARCODE		nvarchar(80) NOT NULL COLLATE NOCASE,
			                                            ITEMID				nvarchar(30) NULL COLLATE NOCASE,
			                                            DESCRIPTION		nvarchar(60) NULL COLLATE NOCASE,
			                                            VARIANTCODE		nvarchar(30) NULL COLLATE NOCASE,
			                                            UNITOFMEASURECODE	nvarchar(20) NULL COLLATE NOCASE,
                                            CONSTRAINT PK_BARCODETABLE PRIMARY KEY (ITEMBARCODE) );

                                            CREATE TABLE  IF NOT EXISTS VENDORTABLE (
			                                            VENDORID	nvarchar(20) NOT NULL COLLATE NOCASE,
			                                            NAME	nvarchar(60) NULL COLLATE NOCASE,
			                                            SEARCHTEXT					nvarchar(60) NULL COLLATE NOCASE,
                                              CONSTRAINT PK_VENDORTABLE  PRIMARY KEY (VENDORID)
                                            );

                                            CREATE TABLE  IF NOT EXISTS ITEMVARIANTREGISTRATIONTABLE (
			                                            ITEMID	nvarchar(30) NOT NULL COLLATE NOCASE,
			                                            CODE	nvarchar(30) NOT NULL COLLATE NOCASE,
			                                            VARIANT	nvarchar(30) NOT NULL COLLATE NOCASE,
			                                            VARIANTDIMENSION1	nvarchar(20) NULL COLLATE NOCASE,
			                                            VARIANTDIMENSION2	nvarchar(20) NULL COLLATE NOCASE,
			                                            VARIANTDIMENSION3	nvarchar(20) NULL COLLATE NOCASE,
			                                            VARIANTDIMENSION4	nvarchar(20) NULL COLLATE NOCASE,
			                                            VARIANTDIMENSION5	nvarchar(20) NULL COLLATE NOCASE,
			                                            VARIANTDIMENSION6	nvarchar(20) NULL COLLATE NOCASE,
                                              CONSTRAINT PK_ITEMVARIANTREGISTRATIONTABLE  PRIMARY KEY (ITEMID, VARIANTDIMENSION1,VARIANTDIMENSION2,VARIANTDIMENSION3,VARIANTDIMENSION4,VARIANTDIMENSION5,VARIANTDIMENSION6)
                                            );

                                            CREATE TABLE  IF NOT EXISTS EXTENDEDVARIANTVALUESTABLE (
                                                        FRAMEWORKCODE	nvarchar(20) NOT NULL COLLATE NOCASE,
			                                            ITEMID	nvarchar(30) NOT NULL COLLATE NOCASE,
			                                            DIMENSION	nvarchar(30) NOT NULL COLLATE NOCASE,
			                                            CODE	nvarchar(30) NOT NULL COLLATE NOCASE,
			                                            VALUE	nvarchar(30) NOT NULL COLLATE NOCASE,
			                                            LOGICALORDER	int NULL,
                                             CONSTRAINT PK_EXTENDEDVARIANTVALUESTABLE  PRIMARY KEY (FRAMEWORKCODE,ITEMID,CODE, VALUE)
                                            );

                                            CREATE TABLE  IF NOT EXISTS ITEMUNITOFMEASURETABLE (
			                                            ITEMID nvarchar(30) NOT NULL COLLATE NOCASE,
			                                            UNITOFMEASURECODE nvarchar(20) NOT NULL COLLATE NOCASE,
			                                            QTYPERUNITOFMEASURE	nvarchar(20) NULL COLLATE NOCASE,
                                                       	DESCRIPTION TEXT NOT NULL COLLATE NOCASE,
                                                        SHORTDESCRIPTION TEXT NOT NULL COLLATE NOCASE,
                                              CONSTRAINT PK_ITEMUNITOFMEASURETABLE  PRIMARY KEY (ITEMID, UNITOFMEASURECODE)
                                            );

                                            CREATE TABLE  IF NOT EXISTS ItemTrackingCodeTable (
			                                        Code	TEXT NOT NULL COLLATE NOCASE,
			                                        Description	TEXT NOT NULL,
                                                    UseExpirationDates     smallint NULL,
                                                    ExpirationDateRequired     smallint NULL,
                                                    SerialNumberSpecificTracking     smallint NULL,
                                                    LotSpecificTracking     smallint NULL,
                                              CONSTRAINT PK_ITEMTRACKINGCODETABLE  PRIMARY KEY (Code)
                                            );" +
                                            @"CREATE TABLE  IF NOT EXISTS INVENTORYLOCATIONSTABLE (
			                                        STORENO	nvarchar(10) NOT NULL COLLATE NOCASE,
			                                        LOCATIONCODE	nvarchar(40) NOT NULL COLLATE NOCASE,
			                                        TYPE	nvarchar(10) NULL COLLATE NOCASE,
			                                        LOCATIONNAME	nvarchar(30) NULL COLLATE NOCASE,
                                            CONSTRAINT PK_INVENTORYLOCATIONSTABLE  PRIMARY KEY (STORENO, LOCATIONCODE)
                                        );" +
                                            @"CREATE TABLE  IF NOT EXISTS COUNTINGAREATABLE (
			                                            MASKID		nvarchar(20) NOT NULL COLLATE NOCASE,
			                                            AREAID		nvarchar(20) NOT NULL COLLATE NOCASE,
			                                            AREANAME	nvarchar(60) NULL COLLATE NOCASE,
			                                            COUNTEDBY	nvarchar(60) NULL COLLATE NOCASE,
                                            CONSTRAINT PK_COUNTINGAREATABLE  PRIMARY KEY (MASKID, AREAID) );" +
                                            @"CREATE TABLE  IF NOT EXISTS JOURNALTABLE (
			                                        MASKID	TEXT NOT NULL COLLATE NOCASE,
			                                        TRANSACTIONID   TEXT NULL COLLATE NOCASE,			                                        
                                            CONSTRAINT PK_MASKTABLE  PRIMARY KEY (MASKID) );" +
                                            @"CREATE TABLE  IF NOT EXISTS JOURNALLINESTABLE (
			                                            MASKID	nvarchar(20) NOT NULL COLLATE NOCASE,
			                                            LINENUM	int NOT NULL,
			                                            ITEMID	nvarchar(30) NULL COLLATE NOCASE,
			                                            QTY	numeric (28, 12) NULL ,
			                                            VARIANTID	nvarchar(30) NULL COLLATE NOCASE,
			                                            AREAID	nvarchar(20) NULL COLLATE NOCASE,
			                                            LOTNUMBER	Text NULL COLLATE NOCASE,
			                                            SERIALNUMBER	Text NULL COLLATE NOCASE,
			                                            EXPIRATIONDATE	Text NULL COLLATE NOCASE,
			                                            VOIDED	int NULL,
			                                            UNITOFMEASURECODE	nvarchar(20) NULL COLLATE NOCASE,
			                                            QTYPERUNITOFMEASURE	numeric (28, 12) NULL,
			                                            BARCODE	nvarchar(80) NULL COLLATE NOCASE,
			                                            COUNTED	int default 0 NOT NULL,
			                                            EXPECTEDQTY	numeric (28, 12) default 0 NOT NULL,
                                             CONSTRAINT PK_JOURNALLINESTABLE  PRIMARY KEY (MASKID, LINENUM) );

                                            CREATE INDEX if not exists JOURNALLINESTABLE_IX_ITEMID
                                            ON JOURNALLINESTABLE
                                            (ITEMID DESC);" +
                                            @"CREATE TABLE  IF NOT EXISTS MASKTABLE (
			                                        MASKID	nvarchar(20) NOT NULL COLLATE NOCASE,
			                                        DESCRIPTION	nvarchar(60) NULL COLLATE NOCASE,
			                                        STOREID	nvarchar(10) NULL COLLATE NOCASE,
			                                        TYPE	nvarchar(10) NULL COLLATE NOCASE,
			                                        UNIT	nvarchar(10) NULL COLLATE NOCASE,
			                                        VENDORID	nvarchar(20) NULL COLLATE NOCASE,
			                                        GROUPID	nvarchar(20) NULL COLLATE NOCASE,
			                                        USEAREA	int NULL ,
			                                        ENTRYTYPE	nvarchar(10) NULL COLLATE NOCASE,
			                                        QUANTITYMETHOD	nvarchar(10) NULL COLLATE NOCASE,
			                                        QUICKSCANQUANTITY	numeric (28, 12) NULL ,
			                                        SEARCHFORITEMBY	int NULL,
                                                    PRODUCTGROUPFILTER	nvarchar(50) NULL COLLATE NOCASE,
			                                        USEBARCODEUOM	int NOT NULL,
			                                        SHOWSALESINFO	int NOT NULL,
                                                    ALLOWIMAGEUPLOAD int NOT NULL,
                                                    SHOULDGETTEMPLATE int NOT NULL,
                                                    ALLOWADDINGLINES int NOT NULL,
                                                    MASKLINEFIELDS int NOT NULL,
                                                    MAXLINESTOSEND int NOT NULL,
			                                        CYCLECOUNTING	int NOT NULL,
                                            CONSTRAINT PK_MASKTABLE  PRIMARY KEY (MASKID) );" +
                                            @"CREATE TABLE  IF NOT EXISTS MENUHEADERTABLE (
			                                            MENUID	nvarchar(20) NOT NULL COLLATE NOCASE,
			                                            TITLE	nvarchar(60) NULL COLLATE NOCASE,
			                                            BITMAP	nvarchar(250) NULL COLLATE NOCASE,
                                            CONSTRAINT PK_MENUHEADERTABLE  PRIMARY KEY (MENUID) );


                                            CREATE TABLE  IF NOT EXISTS MENULINETABLE (
			                                            MENUID	nvarchar(20) NOT NULL COLLATE NOCASE,
			                                            LINEID	nvarchar(20) NOT NULL COLLATE NOCASE,
			                                            TEXT	nvarchar(60) NULL COLLATE NOCASE,
			                                            CODETYPE	nvarchar(20) NULL COLLATE NOCASE,
			                                            CODE	nvarchar(20) NULL COLLATE NOCASE,
			                                            BITMAP	nvarchar(250) NULL COLLATE NOCASE,
			                                            STATUS	nvarchar(10) NULL COLLATE NOCASE,
			                                            ORIGINALCODETYPE	nvarchar(10) NULL COLLATE NOCASE,
			                                            MASKTYPE	nvarchar(10) NULL COLLATE NOCASE,
			                                            MASKGROUPID	nvarchar(20) NULL COLLATE NOCASE,
			                                            MASKID	nvarchar(20) NULL COLLATE NOCASE,
			                                            VENDORID	nvarchar(20) NULL COLLATE NOCASE,
			                                            CUSTOMERID	nvarchar(20) NULL COLLATE NOCASE,
			                                            LOCATIONCODE	nvarchar(20) NULL COLLATE NOCASE,
			                                            CARDVIEW	nvarchar(20) NULL COLLATE NOCASE,
			                                            ITEMID	nvarchar(30) NULL COLLATE NOCASE,
                                                        WEBVIEWURL nvarchar(250) NULL COLLATE NOCASE,
                                              CONSTRAINT PK_MENULINETABLE  PRIMARY KEY (MENUID, LINEID) ); " +
                                            @"CREATE TABLE IF NOT EXISTS  PRICE (
                                                    STOREID nvarchar(10) NOT NULL,
                                                    ITEMID nvarchar(30) NOT NULL,
                                                    UOMID nvarchar(10) NOT NULL,
                                                    VARIANTID nvarchar(30) NOT NULL,
                                                    CUSTOMERDISCOUNTGROUP NVARCHAR(10) NOT NULL,
                                                    LOYALTYSCHEMECODE NVARCHAR(10) NOT NULL,
                                                    CURRENCYCODE nvarchar(10) NOT NULL,
                                                    UNITPRICE numeric(28, 12) NOT NULL,
                                                    ISDELETED  tinyint NOT NULL default(0), 
                                            CONSTRAINT PK_PRICE PRIMARY KEY( STOREID, ITEMID, VARIANTID, UOMID, CUSTOMERDISCOUNTGROUP,LOYALTYSCHEMECODE ));" +
                                            @"CREATE TABLE  IF NOT EXISTS STAFFTABLE (
			                                        STAFFID	nvarchar(20) NOT NULL COLLATE NOCASE,
			                                        STOREID	nvarchar(10) NULL COLLATE NOCASE,
			                                        PASSWORD	nvarchar(500) NULL COLLATE NOCASE,
			                                        FIRSTNAME	nvarchar(30) NULL COLLATE NOCASE,
			                                        LASTNAME	nvarchar(30) NULL COLLATE NOCASE,
			                                        INVENTORYACTIVE	smallint NULL,
			                                        INVENTORYMAINMENUID	nvarchar(20) NULL COLLATE NOCASE,
                                            CONSTRAINT PK_STAFFTABLE  PRIMARY KEY (STAFFID) );

                                            CREATE TABLE  IF NOT EXISTS STORETABLE (
			                                            STOREID	nvarchar(10) NOT NULL COLLATE NOCASE,
			                                            NAME	nvarchar(60) NULL COLLATE NOCASE,
                                              CONSTRAINT PK_STORETABLE  PRIMARY KEY (STOREID)
                                            );

                                            CREATE TABLE  IF NOT EXISTS TERMINALTABLE (
			                                            TERMINALID	nvarchar(10) NOT NULL COLLATE NOCASE,
			                                            DESCRIPTION	nvarchar(60) NULL COLLATE NOCASE,
			                                            INVENTORYMAINMENUID	nvarchar(20) NULL COLLATE NOCASE,
			                                            SHOWNUMPAD	smallint NULL,
			                                            STOREINVENTORY	smallint NULL,
			                                            LICENSEKEY	nvarchar(80) NULL COLLATE NOCASE,
                                                        AUTOLOGOFFAFTERMIN int NOT NULL,
                                                        ASNQUANTITYMETHOD int NOT NULL,
                                                        ALLOWFENDATIXLOGIN int NOT NULL,
                                              CONSTRAINT PK_TERMINALTABLE  PRIMARY KEY (TERMINALID)
                                            );" +
                                            @"CREATE TABLE IF NOT EXISTS LOGTABLE(
                                                ID	integer PRIMARY KEY AUTOINCREMENT NOT NULL,
	                                            LOGLEVEL	smallint NOT NULL,
	                                            LOGTYPE	smallint NOT NULL,
	                                            MESSAGE	nvarchar(2000) NULL COLLATE NOCASE,
	                                            STACKTRACE	nvarchar(2000) NULL COLLATE NOCASE,
	                                            CREATEDATE	datetime NOT NULL DEFAULT (datetime('now', 'localtime')));" +
                                            @"CREATE TABLE  IF NOT EXISTS ORDERQUANTITY (
			                                            ITEMID text NOT NULL COLLATE NOCASE,
			                                            VARIANTID text NULL COLLATE NOCASE,
			                                            QUANTITY numeric NULL COLLATE NOCASE,
                                            CONSTRAINT PK_ORDERQUANTITYTABLE  PRIMARY KEY (ITEMID,VARIANTID) );" +
                                            @"CREATE TABLE IF NOT EXISTS GS1BARCODESETUP(
                                                ID	integer PRIMARY KEY AUTOINCREMENT NOT NULL,
	                                            TYPE	INTEGER NOT NULL,
	                                            IDENTIFIER	TEXT NOT NULL,
	                                            SECTIONTYPE	INTEGER NOT NULL,
	                                            SECTIONSIZE	INTEGER NOT NULL,
	                                            IDENTIFIERSIZE	INTEGER NOT NULL,
	                                            SECTIONMAPPING	INTEGER NOT NULL,
	                                            MAPPINGSTARTINGCHAR	INTEGER NOT NULL,
	                                            PREFERREDSEQUENCE	INTEGER NOT NULL,
	                                            DECIMALS	INTEGER NOT NULL);" +
                                            @"CREATE TABLE  IF NOT EXISTS PICTUREINFOTABLE (
			                                            MASKID	nvarchar(20) NOT NULL COLLATE NOCASE,
			                                            TRANSACTIONLINEID	nvarchar(20) NOT NULL COLLATE NOCASE,
                                                        IMAGE TEXT NULL,
                                                        IMAGEDESCRIPTION nvarchar(50) NULL COLLATE NOCASE,
                                                        CONSTRAINT PK_PICTUREINFOTABLE  PRIMARY KEY (MASKID, TRANSACTIONLINEID, IMAGE) );" +
                                            @"CREATE TABLE IF NOT EXISTS ASNDOCUMENT(
                                                ID	TEXT PRIMARY KEY NOT NULL,
	                                            TRUSTLEVEL	INTEGER NOT NULL,
	                                            ESTIMATEDARRIVAL	TEXT NOT NULL,
	                                            VENDORNAME	TEXT NOT NULL,
	                                            VENDORNO	TEXT NOT NULL,
	                                            QUANTITYMETHOD	INTEGER NOT NULL,
	                                            QUICKSCANQUANTITY	REAL NOT NULL,
	                                            MANIFESTNO	TEXT NOT NULL,
	                                            DISPATCHNO	TEXT NOT NULL);" +
                                            @"CREATE TABLE IF NOT EXISTS ASNDOCUMENTLINE(
                                                DOCUMENTID	TEXT NOT NULL,
	                                            LINENUMBER	INTEGER NOT NULL,
	                                            BOXNUMBER	TEXT NOT NULL,
	                                            ITEMID	TEXT NOT NULL,
	                                            VARIANTID	TEXT NOT NULL,
	                                            REMAININGQUANTITY	REAL NOT NULL,
	                                            ENTEREDQUANTITY	REAL NOT NULL,
	                                            TRUSTLEVEL	INTEGER NOT NULL,
	                                            UNITOFMEASURE	TEXT NOT NULL,
	                                            BATCHLOTNO	TEXT NOT NULL,
	                                            EXPIRATIONDATE	TEXT NOT NULL,
                                                PRIMARY KEY(DOCUMENTID,LINENUMBER));";
        /// <summary>
        /// IF EXISTS keeps each DROP from failing when its table is absent. That includes
        /// SYSTEMSETTINGS, INVENTORYTRANSHEADERTABLE and INVENTORYTRANSLINESTABLE, which
        /// CreateTables never creates. Dropping JOURNALLINESTABLE also removes its ITEMID index, so
        /// no separate DROP INDEX is needed. Running this and then CreateTables leaves every table
        /// empty but with exactly the current column definitions, which UpdateTables alone cannot
        /// give where nullability or defaults differ.
        /// </summary>
        public const string DeleteTables = @"DROP TABLE IF EXISTS CUSTOMERTABLE;DROP TABLE IF EXISTS DATASYNCTABLE;DROP TABLE IF EXISTS DOCUMENTHEADERTABLE;
                                            DROP TABLE IF EXISTS DOCUMENTLINESTABLE;DROP TABLE IF EXISTS BARCODEMASKTABLE;
                                            DROP TABLE IF EXISTS BARCODEMASKSEGMENTTABLE;DROP TABLE IF EXISTS ITEMTABLE;
                                            DROP TABLE IF EXISTS BARCODETABLE;
                                            DROP TABLE IF EXISTS VENDORTABLE;
                                            DROP TABLE IF EXISTS ITEMVARIANTREGISTRATIONTABLE;
                                            DROP TABLE IF EXISTS EXTENDEDVARIANTVALUESTABLE;
                                            DROP TABLE IF EXISTS ITEMUNITOFMEASURETABLE;
                                            DROP TABLE IF EXISTS ItemTrackingCodeTable;" +
                                            "DROP TABLE IF EXISTS INVENTORYLOCATIONSTABLE;" +
                                            "DROP TABLE IF EXISTS COUNTINGAREATABLE;" +
                                            "DROP TABLE IF EXISTS JOURNALTABLE;DROP TABLE IF EXISTS JOURNALLINESTABLE;" +
                                            "DROP TABLE IF EXISTS MASKTABLE;" +
                                            @"DROP TABLE IF EXISTS MENUHEADERTABLE;
                                            DROP TABLE IF EXISTS MENULINETABLE;" +
                                            "DROP TABLE IF EXISTS PRICE;" +
                                            "DROP TABLE IF EXISTS SYSTEMSETTINGS;" +
                                            @"DROP TABLE IF EXISTS STAFFTABLE;
                                            DROP TABLE IF EXISTS STORETABLE;
                                            DROP TABLE IF EXISTS TERMINALTABLE;DROP TABLE IF EXISTS INVENTORYTRANSHEADERTABLE;
                                            DROP TABLE IF EXISTS INVENTORYTRANSLINESTABLE;" +
                                            "DROP TABLE IF EXISTS LOGTABLE;" +
                                            "DROP TABLE IF EXISTS ORDERQUANTITY;" +
                                            "DROP TABLE IF EXISTS GS1BARCODESETUP;" +
                                            "DROP TABLE IF EXISTS PICTUREINFOTABLE;" +
                                            @"DROP TABLE IF EXISTS ASNDOCUMENT;
                                            DROP TABLE IF EXISTS ASNDOCUMENTLINE;";

        /// <summary>
        /// ADD COLUMN statements for tables that exist without these columns. SQLite refuses to add
        /// a NOT NULL column unless it has a non-null default, which is why each NOT NULL column
        /// here carries default 0. On a database built from the current CreateTables every one of
        /// these columns already exists, and SQLite fails such an ALTER with a duplicate column
        /// error. Each statement therefore succeeds or fails on its own, and running the whole list
        /// there yields one error per entry.
        /// </summary>
        public static List<string> UpdateTables
        {
            // Definitions here do not all match CreateTables. ENTRYTYPE is a nullable int with no
            // default in a freshly created DOCUMENTHEADERTABLE, but NOT NULL default 0 when added
            // here. MASKTABLE's USEBARCODEUOM and the other NOT NULL flags, and TERMINALTABLE's
            // ALLOWFENDATIXLOGIN, have no default when created fresh. An insert that omits them
            // fails on a new database yet stores 0 on an upgraded one.
            get
            {
                // A new list is built on every read, so a caller may add, remove or reorder
                // entries without affecting later reads. Each statement adds one independent
                // column, so the order between entries does not change the final schema.
                return new List<string>()
                {
                    "ALTER TABLE MASKTABLE ADD COLUMN USEBARCODEUOM	int default 0 NOT NULL",
                    "ALTER TABLE MASKTABLE ADD COLUMN SHOWSALESINFO	int default 0 NOT NULL",
                    "ALTER TABLE MASKTABLE ADD COLUMN ALLOWIMAGEUPLOAD int default 0 NOT NULL",
                    "ALTER TABLE MASKTABLE ADD COLUMN ALLOWADDINGLINES int default 0 NOT NULL",
                    "ALTER TABLE MASKTABLE ADD COLUMN MASKLINEFIELDS int default 0 NOT NULL",
                    "ALTER TABLE MASKTABLE ADD COLUMN SHOULDGETTEMPLATE int default 0 NOT NULL",
                    "ALTER TABLE MASKTABLE ADD COLUMN MAXLINESTOSEND int default 0 NOT NULL",
                    "ALTER TABLE MASKTABLE ADD COLUMN CYCLECOUNTING int default 0 NOT NULL",
                    "ALTER TABLE DOCUMENTHEADERTABLE ADD COLUMN ENTRYTYPE	int default 0 NOT NULL",
                    "ALTER TABLE DOCUMENTHEADERTABLE ADD COLUMN DOCUMENTLINEFIELDS	int default 0 NOT NULL",
                    "ALTER TABLE DOCUMENTLINESTABLE ADD COLUMN LOTNUMBER	Text NULL COLLATE NOCASE",
                    "ALTER TABLE DOCUMENTLINESTABLE ADD COLUMN SERIALNUMBER	Text NULL COLLATE NOCASE",
                    "ALTER TABLE DOCUMENTLINESTABLE ADD COLUMN EXPIRATIONDATE	Text NULL COLLATE NOCASE",
                    "ALTER TABLE JOURNALLINESTABLE ADD COLUMN LOTNUMBER	Text NULL COLLATE NOCASE",
                    "ALTER TABLE JOURNALLINESTABLE ADD COLUMN SERIALNUMBER	Text NULL COLLATE NOCASE",
                    "ALTER TABLE JOURNALLINESTABLE ADD COLUMN EXPIRATIONDATE	Text NULL COLLATE NOCASE",
                    "ALTER TABLE JOURNALLINESTABLE ADD COLUMN COUNTED   int default 0 NOT NULL",
                    "ALTER TABLE JOURNALLINESTABLE ADD COLUMN EXPECTEDQTY	numeric (28, 12) default 0 NOT NULL",
                    "ALTER TABLE TERMINALTABLE ADD COLUMN ALLOWFENDATIXLOGIN	int default 0 NOT NULL",
                    "ALTER TABLE ITEMTABLE ADD COLUMN ItemTrackingCode	Text NULL"
                };
            }
        }

        /// <summary>
        /// Reads a flag kept as text. Exact, case-sensitive matches decide the result and the
        /// method never throws; because unknown text also gives false, a caller cannot tell a
        /// stored false from an unreadable value.
        /// </summary>
        internal static bool ToBool(string value)
        {
            try
            {
                // Only the lowercase word matches, so text written by bool.ToString(), which gives
                // "True", reads back as false here.
                if (value == "1" || value == "true") return true;
                if (value == "0" || value == "false") return false;
                // Null, the empty string, "yes", "True" and any other text all end here as false.
                return false;
            }
            catch
            {
                // Any exception is reported as false, the same answer as for unrecognised text.
                return false;
            }

        }


        /// <summary>
        /// Takes a raw column value of any type. A boxed bool is returned as it is; anything else
        /// is judged by its ToString text, so an int or long 1 gives true and 0 gives false. A
        /// decimal 1.0m gives false because its text is not exactly "1".
        /// </summary>
        internal static bool ToBool(object value)
        {
            // The conversion runs inside try so that no stored value makes a read throw; every
            // failure path collapses to false.
            try
            {
                // The type test runs first, and calling GetType on null throws. The catch below
                // turns that into false, so null still ends up false even though the explicit null
                // check comes later.
                if (value.GetType() == typeof(bool))
                {
                    // Convert.ToBoolean on a boxed bool returns that same value, so true and false
                    // both come back unchanged.
                    return Convert.ToBoolean(value);
                }

                // DBNull.Value is what ADO.NET readers return for SQL NULL; it is not a bool, so
                // it passes the type test and yields false here.
                if (value == null || value == DBNull.Value) return false;

                // Both comparisons are exact, so an integer column holding 1 gives "1" and true.
                // Values such as 2 or -1 give false rather than being treated as nonzero, and the
                // string "True" gives false as in the string overload.
                if (value.ToString() == "1" || value.ToString() == "true") return true;
                return false;
            }
            catch
            {
                // Any exception from GetType, Convert.ToBoolean or a ToString override gives
                // false.
                return false;
            }
        }

        //Returns a number from 0 to 86399 for time of the day.
        internal static int GetTime(DateTime dateTime)
        {
            // Milliseconds are dropped and the DateTime's Kind is ignored, so UTC and local values
            // with the same clock reading give the same number. Example: 13:45:30 gives 13*3600 +
            // 45*60 + 30 = 46800 + 2700 + 30 = 49530, and 23:59:59 gives the upper bound 86399.
            return dateTime.Hour * 3600 + dateTime.Minute * 60 + dateTime.Second;
        }
    }

}
