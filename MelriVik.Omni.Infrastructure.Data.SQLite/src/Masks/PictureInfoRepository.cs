/*
 * Persists pictures for mask lines through IPictureInfoRepository. Each write method opens its own
 * Connection, begins a transaction, and runs one PictureInfoProvider call inside it. It then
 * commits, disposes the transaction and closes the connection. The read method runs without a
 * transaction. Every failure is rethrown as an InventoryException carrying a picture error code,
 * and the table's create and drop scripts are public constants.
 */
using System;
using System.Collections.Generic;
using MelriVik.Omni.Domain.DataModel.Base.Utils;
using MelriVik.Omni.Domain.DataModel.Inventory;
using MelriVik.Omni.Domain.DataModel.Inventory.Masks;
using MelriVik.Omni.Domain.Services.Inventory.Masks;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Masks
{
    public class PictureInfoRepository : IPictureInfoRepository
    {
        /// <summary>
        /// The key spans MASKID, TRANSACTIONLINEID and IMAGE. A line can therefore hold several
        /// pictures, but the same image text only once per mask and line.
        /// </summary>
        public const string CreateTable = @"CREATE TABLE  IF NOT EXISTS PICTUREINFOTABLE (
			                                            MASKID	nvarchar(20) NOT NULL COLLATE NOCASE,
			                                            TRANSACTIONLINEID	nvarchar(20) NOT NULL COLLATE NOCASE,
                                                        IMAGE TEXT NULL,
                                                        IMAGEDESCRIPTION nvarchar(50) NULL COLLATE NOCASE,
                                                        CONSTRAINT PK_PICTUREINFOTABLE  PRIMARY KEY (MASKID, TRANSACTIONLINEID, IMAGE) );";

        public const string DeleteTable = @"DROP TABLE IF EXISTS PICTUREINFOTABLE;";

        public void PictureInfoSave(PictureInfo picture, string maskId)
        {
            Transaction transaction = null;
            // A null picture is ignored before any connection is opened, so nothing is written and
            // no error is raised.
            if (picture == null) return;

            try
            {
                using (Connection connection = new Connection())
                {
                    transaction = connection.BeginTransaction();
                    PictureInfoProvider provider = new PictureInfoProvider();
                    provider.PictureInfoSave(connection, picture, maskId, transaction);
                    // The insert becomes durable only when Commit succeeds, and an exception
                    // before this point skips the commit.
                    transaction.Commit();
                    transaction.Dispose();
                    connection.Close();
                }
            }
            catch (Exception ex)
            {
                throw new InventoryException(InventoryErrorCode.pictureInfoSaveError, ex);
            }
        }

        /// <summary>
        /// The read needs no transaction. Any failure surfaces as pictureGetByMasdIdError.
        /// </summary>
        public List<PictureInfo> PictureInfoGetByMaskId(string maskId)
        {
            List<PictureInfo> pictures = new List<PictureInfo>();
            try
            {
                using (Connection connection = new Connection())
                {
                    PictureInfoProvider provider = new PictureInfoProvider();
                    pictures = provider.PictureInfoGetByMaskId(connection, maskId);
                }
            }     
            catch (Exception ex)
            {
                throw new InventoryException (InventoryErrorCode.pictureGetByMasdIdError, ex);
            }
            return pictures;
        }

        /// <summary>
        /// Deletes the pictures of one line of a mask inside its own transaction.
        /// </summary>
        public void PictureInfoDelete(string maskId, string journalLineId)
        {
            Transaction transaction = null;
            try
            {
                using (Connection connection = new Connection())
                {
                    transaction = connection.BeginTransaction();
                    PictureInfoProvider provider = new PictureInfoProvider();
                    provider.PictureInfoDelete(connection, maskId, journalLineId, transaction);
                    transaction.Commit();
                    transaction.Dispose();
                    connection.Close();
                }
            }
            catch (Exception ex)
            {
                throw new InventoryException(InventoryErrorCode.pictureDeleteError, ex);
            }
        }

        /// <summary>
        /// Deletes every picture of the mask through the provider's internal overload that has no
        /// line condition.
        /// </summary>
        public void PictureInfoDeleteAll(string maskId)
        {
            Transaction transaction = null;
            try
            {
                using (Connection connection = new Connection())
                {
                    transaction = connection.BeginTransaction();
                    PictureInfoProvider provider = new PictureInfoProvider();
                    provider.PictureInfoDelete(connection, maskId, transaction);
                    transaction.Commit();
                    transaction.Dispose();
                    connection.Close();
                }
            }
            catch (Exception ex)
            {
                // The transaction stays null if the failure happened before BeginTransaction
                // returned. Only a transaction that was actually started is rolled back here
                // before the wrapped exception is thrown.
                if(transaction != null)
                    transaction.Rollback();
                throw new InventoryException(InventoryErrorCode.pictureDeleteError, ex);
            }
        }

        /// <summary>
        /// Deletes the rows matching the picture's image text and line ID. The mask ID plays no
        /// part in the match.
        /// </summary>
        public void PictureInfoDeletePicture(PictureInfo pictureInfo)
        {
            Transaction transaction = null;
            try
            {
                using (Connection connection = new Connection())
                {
                    transaction = connection.BeginTransaction();
                    PictureInfoProvider provider = new PictureInfoProvider();
                    provider.PictureInfoDeletePicture(connection, pictureInfo, transaction);
                    transaction.Commit();
                    transaction.Dispose();
                    connection.Close();
                }
            }
            catch (Exception ex)
            {
                throw new InventoryException(InventoryErrorCode.pictureDeleteError, ex);
            }
        }
    }
}
