/*
 * Stores pictures attached to mask lines, one row per mask ID, transaction line ID and image text.
 * The write methods build a Statement for the table, attach the caller's Transaction, add fields
 * or equality conditions, and pass the Statement to the inherited Save. The read method runs a
 * parameterised select and maps each row through PictureInfoPopulator. The caller owns the
 * connection and the transaction, and commits them.
 */
using System.Collections.Generic;
using System.Data;
using MelriVik.Omni.Domain.DataModel.Inventory.Masks;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;
using Microsoft.Data.Sqlite;
using Utils = MelriVik.Omni.Domain.DataModel.Base.Utils;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Masks
{
    class PictureInfoProvider : DataProvider
    {
        private const string TableName = "PICTUREINFOTABLE";

        /// <summary>
        /// The mask ID comes from the row's MASKID column, and the image text is copied unchanged
        /// into Base64.
        /// </summary>
        private static PictureInfo PictureInfoPopulator(IDataReader dr)
        {
            var picture = new PictureInfo(dr["MASKID"].ToString());
            picture.TransactionLineId = dr["TRANSACTIONLINEID"].ToString();
            picture.Base64 = dr["IMAGE"].ToString();
            picture.TextComment = dr["IMAGEDESCRIPTION"].ToString();
            return picture;
        }

        /// <summary>
        /// MASKID is taken from the maskId argument, not from the picture object. Because IMAGE is
        /// part of the primary key, saving the same image twice for one mask and line violates that
        /// key.
        /// </summary>
        public void PictureInfoSave(Connection connection, PictureInfo pictures, string maskId, Transaction transaction)
        {
            Statement statement = new Statement(TableName, Statement.StatementType.Insert);
            statement.Transaction = transaction;
            statement.AddField("MASKID", maskId, SqliteType.Text);
            statement.AddField("TRANSACTIONLINEID", pictures.TransactionLineId, SqliteType.Text);
            statement.AddField("IMAGE", pictures.Base64, SqliteType.Text);
            statement.AddField("IMAGEDESCRIPTION", pictures.TextComment, SqliteType.Text);

            Save(connection, statement);
        }

        /// <summary>
        /// Returns the pictures of every line under the mask, with no ordering.
        /// </summary>
        public List<PictureInfo> PictureInfoGetByMaskId(Connection connection, string maskId)
        {
            string cmdText = "Select * From PICTUREINFOTABLE where MASKID=@MASKID";
            using (SqliteCommand cmd = connection.CreateCommand(cmdText))
            {
                cmd.Parameters.Add(new SqliteParameter("@MASKID", SqliteType.Text) { Value = maskId });
                return GetList<PictureInfo>(connection, cmd, PictureInfoPopulator);
            }
        }

        /// <summary>
        /// Removes only the pictures of one line of the mask. journalLineId is matched against the
        /// TRANSACTIONLINEID column.
        /// </summary>
        public void PictureInfoDelete(Connection connection, string maskId, string journalLineId, Transaction transaction)
        {
            Statement statement = new Statement(TableName, Statement.StatementType.Delete);
            statement.Transaction = transaction;

            statement.AddCondition("MASKID", maskId, SqliteType.Text, Statement.ConditionType.Equal);
            statement.AddCondition("TRANSACTIONLINEID", journalLineId, SqliteType.Text, Statement.ConditionType.Equal);
            Save(connection, statement);
        }

        /// <summary>
        /// This overload has no line condition, so it matches every picture row of the mask.
        /// </summary>
        internal void PictureInfoDelete(Connection connection, string maskId, Transaction transaction)
        {
            Statement statement = new Statement(TableName, Statement.StatementType.Delete);
            statement.Transaction = transaction;

            statement.AddCondition("MASKID", maskId, SqliteType.Text, Statement.ConditionType.Equal);
            Save(connection, statement);
        }

        /// <summary>
        /// Matches on image text and line ID only. Rows with the same line ID and image under any
        /// mask ID also match.
        /// </summary>
        public void PictureInfoDeletePicture(Connection connection, PictureInfo pictureInfo, Transaction transaction)
        {
            Statement statement = new Statement(TableName, Statement.StatementType.Delete);
            statement.Transaction = transaction;

            statement.AddCondition("IMAGE", pictureInfo.Base64, SqliteType.Text, Statement.ConditionType.Equal);
            statement.AddCondition("TRANSACTIONLINEID", pictureInfo.TransactionLineId, SqliteType.Text, Statement.ConditionType.Equal);
            Save(connection, statement);
        }
    }
}
