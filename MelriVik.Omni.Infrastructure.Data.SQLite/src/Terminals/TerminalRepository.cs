/*
 * Serves staff, store and terminal lookups through ITerminalRepository and holds the DDL for the
 * three tables they read. Each public method opens its own Connection and hands it to a provider,
 * which runs one parameterised query; the connection is disposed before the method returns. Any
 * failure, whether in the connection, the query or the mapping, is wrapped in an
 * InventoryException with a method-specific error code and the original as inner exception. A
 * staff lookup triggers a store lookup for its row, so it uses two connections.
 */
using System;
using System.Collections.Generic;
using MelriVik.Omni.Domain.DataModel.Base.Setup;
using MelriVik.Omni.Domain.DataModel.Base.Setup.SpecialCase;
using MelriVik.Omni.Domain.DataModel.Inventory;
using MelriVik.Omni.Domain.Services.Inventory.Terminals;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Terminals
{
    public class TerminalRepository : ITerminalRepository
    {
        /// <summary>
        /// IF NOT EXISTS leaves existing tables and their rows untouched, so running the script
        /// again changes nothing. NOCASE on the text keys makes id lookups ignore ASCII case.
        /// </summary>
        public const string CreateTable = @"CREATE TABLE  IF NOT EXISTS STAFFTABLE (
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
                                            );";
        /// <summary>
        /// Drops all three tables together with their data. IF EXISTS lets the script run even when
        /// some of the tables are absent.
        /// </summary>
        public const string DeleteTable = @"DROP TABLE IF EXISTS STAFFTABLE;
                                            DROP TABLE IF EXISTS STORETABLE;
                                            DROP TABLE IF EXISTS TERMINALTABLE;";

        /// <summary>
        /// Adds the login column to a TERMINALTABLE that lacks it. The default 0 fills existing
        /// rows so that NOT NULL holds, and SQLite rejects the statement if the column is already
        /// there.
        /// </summary>
        public const string UpdateRepositoryTable1 = @"ALTER TABLE TERMINALTABLE ADD COLUMN ALLOWFENDATIXLOGIN	int default 0 NOT NULL";


        /// <summary>
        /// Opens a connection for this call only and wraps any failure with StaffGetError.
        /// </summary>
        public Staff StaffGetById(string staffId)
        {
            Staff unknown = new UnknownStaff("Unknown");
            try
            {                
                using (var conn = new Connection())
                {
                    var storeProvider = new StaffProvider();
                    unknown = storeProvider.GetById(conn, staffId);
                }
            }
            catch (Exception ex)
            {
                throw new InventoryException(InventoryErrorCode.StaffGetError, ex);
            }
             
            return unknown;
        }
        /// <summary>
        /// StaffProvider also calls this once per staff row, each time on a fresh connection.
        /// </summary>
        public Store StoreGetById(string storeId)
        {
            Store unknown = new UnknownStore("Unknown");
            try
            {
                using (var conn = new Connection())
                {
                    var storeProvider = new StoreProvider();
                    unknown = storeProvider.GetById(conn, storeId);
                }
            }
            catch (Exception ex)
            {
                throw new InventoryException(InventoryErrorCode.StoreGetError, ex);
            }

            return unknown;
        }

        /// <summary>
        /// Follows the same pattern as the staff lookup but wraps failures with TerminalGetError.
        /// The terminal's feature flags are filled in by TerminalProvider.
        /// </summary>
        public Terminal TerminalGetById(string terminalId)
        {
            Terminal unknown = new UnknownTerminal("Unknown");
            try
            {
                using (var conn = new Connection())
                {
                    var terminalProvider = new TerminalProvider();
                    unknown = terminalProvider.GetById(conn, terminalId);
                }
            }
            catch (Exception ex)
            {
                throw new InventoryException(InventoryErrorCode.TerminalGetError, ex);
            }

            return unknown;
        }

        /// <summary>
        /// Returns every store row through StoreProvider.GetList, and wraps any failure with
        /// StoreGetAllError.
        /// </summary>
        public List<Store> StoresGetAll()
        {
            var stores = new List<Store>();
            try
            {
                using (var conn = new Connection())
                {
                    var storeProvider = new StoreProvider();
                    stores = storeProvider.GetList(conn);
                }
            }
            catch (Exception ex)
            {
                throw new InventoryException(InventoryErrorCode.StoreGetAllError, ex);
            }
            
            return stores;
        }
    }
}
