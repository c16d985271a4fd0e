/*
 * Reads, inserts, updates and deletes journal lines stored in a SQLite table, where each row is
 * keyed by mask id and line number. GetByMaskId joins unit-of-measure descriptions, and the
 * populator turns each row back into a line, fetching its item and variant through an item
 * repository. The write methods build Statement objects bound to the caller's transaction and pass
 * them to Save. Deleting lines removes their picture rows first, and an update replaces a line's
 * pictures when it carries a picture list. Callers supply the connection and the transaction, and
 * nothing here commits.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Microsoft.Data.Sqlite;
using MelriVik.Omni.Domain.DataModel.Base.Retail;
using MelriVik.Omni.Domain.DataModel.Inventory.Masks;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Items;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Masks
{
    using Barcode = MelriVik.Omni.Domain.DataModel.Base.Retail.Barcode;

    /// <summary>
    /// Calls GetList and Save unqualified, from its base; every method takes the connection from
    /// the caller rather than opening one.
    /// </summary>
    internal class JournalLineProvider : DataProvider
    {
        private const string TableName = "JOURNALLINESTABLE";
        /// <summary>
        /// Used by GetList as the per-row mapper, so it runs once per returned row and creates a
        /// fresh ItemRepository for each row; the item lookup comes first because the variant
        /// lookup below needs the loaded item's Id.
        /// </summary>
        private static JournalLine JournalLinePopulator(IDataReader dr)
        {
            JournalLine journalLine  = new JournalLine(dr["LINENUM"].ToString());
            ItemRepository itemRepository = new ItemRepository();
            journalLine.Item = itemRepository.ItemGetById(dr["ITEMID"].ToString(),true);
            journalLine.Qty = Convert.ToDecimal(dr["QTY"].ToString());
            journalLine.ExpectedQty = Convert.ToDecimal(dr["EXPECTEDQTY"].ToString());
            journalLine.Voided = SqlMobileHelper.ToBool(dr["VOIDED"].ToString());
            // A NULL AREAID leaves AreaId as the constructor set it instead of storing an empty
            // string.
            if (!(dr["AREAID"] == DBNull.Value))
                journalLine.AreaId = dr["AREAID"].ToString();
            journalLine.LotNumber = dr["LOTNUMBER"].ToString();
            journalLine.SerialNumber = dr["SERIALNUMBER"].ToString();
            // The save methods write an empty string when there is no date, and DBNull also
            // converts to an empty string, so either case leaves ExpirationDate unset; otherwise
            // it is parsed with the invariant culture, matching how it was written.
            var expirationDate = dr["EXPIRATIONDATE"].ToString();
            if (!String.IsNullOrEmpty(expirationDate))
            {
                journalLine.ExpirationDate =
                    Convert.ToDateTime(expirationDate, CultureInfo.InvariantCulture);
            }
            // The variant is only looked up for a non-NULL VARIANTID, which the save methods write
            // when Item.Variant is null, so a line saved without a variant reads back without one.
            if (!(dr["VARIANTID"] == DBNull.Value))
            {
                journalLine.Item.Variant = itemRepository.VariantGetById(dr["VARIANTID"].ToString(), journalLine.Item.Id);
            }
            // UNITOFMEASUREDESCRIPTION is not a table column; it exists only as the alias produced
            // by the join in GetByMaskId, so this populator needs that query.
            journalLine.UnitOfMeasure = new UnitOfMeasure(dr["UNITOFMEASURECODE"].ToString(), Convert.ToDecimal(dr["QTYPERUNITOFMEASURE"].ToString()));
            journalLine.UnitOfMeasure.ShortDescription = dr["UNITOFMEASUREDESCRIPTION"].ToString();
            // A NULL BARCODE leaves whatever barcode the repository loaded on the item.
            if(!(dr["BARCODE"] == DBNull.Value))
                journalLine.Item.Barcode = new Barcode(dr["BARCODE"].ToString());
            journalLine.Counted = SqlMobileHelper.ToBool(dr["COUNTED"].ToString());
            return journalLine;
        }

        /// <summary>
        /// The LEFT JOIN keeps lines whose item and unit code have no unit-of-measure row; for
        /// example, a line with code PCS and no matching row still comes back, with an empty
        /// description because of COALESCE.
        /// </summary>
        public List<JournalLine> GetByMaskId(Connection connection, string maskId)
        {
            string cmdText = "Select J.*, COALESCE(U.SHORTDESCRIPTION, '') AS UNITOFMEASUREDESCRIPTION From JOURNALLINESTABLE J " +
                                                                        "LEFT JOIN ITEMUNITOFMEASURETABLE U ON U.ITEMID = J.ITEMID " +
                                                                        "AND U.UNITOFMEASURECODE = J.UNITOFMEASURECODE\r\n" +
                             "where J.MASKID=@MASKID";
            using (SqliteCommand cmd = connection.CreateCommand(cmdText))
            {
                cmd.Parameters.Add(new SqliteParameter("@MASKID", SqliteType.Text) { Value = maskId });
                return GetList<JournalLine>(connection, cmd, JournalLinePopulator);
            }
        }

        public int GetCount(Connection connection, string maskId)
        {
            var iCount = 0;
            // The query filters on MASKID alone, so voided and non-voided lines are both counted;
            // a mask with no lines gives 0.
            string cmdText = "Select Count(*) From JOURNALLINESTABLE where MASKID=@MASKID";
            using (SqliteCommand cmd = connection.CreateCommand(cmdText))
            {
                cmd.Parameters.Add(new SqliteParameter("@MASKID", SqliteType.Text) { Value = maskId });
                cmd.Parameters.Add(new SqliteParameter("@VOIDED", SqliteType.Integer) { Value = Convert.ToInt32(false) });
                // SQLite returns COUNT(*) as a 64-bit integer, so it is converted to long before
                // narrowing to int.
                iCount = (int)Convert.ToInt64(cmd.ExecuteScalar());
                return iCount;
            }
        }

        /// <summary>
        /// Inserts one row per list entry, in list order, each as its own statement inside the
        /// given transaction; an empty list writes nothing, and existing rows for the mask are not
        /// removed first.
        /// </summary>
        public void TemplateSave(Connection connection, List<JournalLine> items, string maskId, Transaction transaction)
        {
          //Save all Current JournalLines
          foreach (var item in items)
                {
                    var statement = new Statement(TableName, Statement.StatementType.Insert);
                    statement.Transaction = transaction;
                    statement.AddField("MASKID", maskId, SqliteType.Text);
                    // LINENUM is parsed from the line's string Id, so a non-numeric Id throws
                    // here, after any earlier entries in the list were already inserted in the
                    // transaction.
                    statement.AddField("LINENUM", Convert.ToInt32(item.Id), SqliteType.Integer);
                    statement.AddField("ITEMID", item.Item.Id, SqliteType.Text);
                    statement.AddField("QTY", item.Qty, SqliteType.Real);
                    statement.AddField("EXPECTEDQTY", item.ExpectedQty, SqliteType.Real);
                    // A missing variant is written as NULL, which is what the populator checks
                    // before calling VariantGetById.
                    if (item.Item.Variant == null)
                    {
                        statement.AddField("VARIANTID", DBNull.Value, SqliteType.Text);
                    }
                    else
                    {
                        statement.AddField("VARIANTID", item.Item.Variant.Id, SqliteType.Text);
                    }
                    statement.AddField("AREAID", item.AreaId, SqliteType.Text);
                    statement.AddField("LOTNUMBER", item.LotNumber, SqliteType.Text);
                    statement.AddField("SERIALNUMBER", item.SerialNumber, SqliteType.Text);
                    // The date is stored as invariant-culture text, with an empty string for no
                    // date, which is the form the populator parses back.
                    statement.AddField("EXPIRATIONDATE", item.ExpirationDate.HasValue ? item.ExpirationDate.Value.ToString(CultureInfo.InvariantCulture) : string.Empty, SqliteType.Text);
                    statement.AddField("VOIDED", Convert.ToInt32(item.Voided), SqliteType.Text);
                    statement.AddField("UNITOFMEASURECODE", item.UnitOfMeasure.Id, SqliteType.Text);
                    statement.AddField("QTYPERUNITOFMEASURE", item.UnitOfMeasure.QtyPerUom, SqliteType.Real);
                    // A missing barcode is stored as NULL so reading the row back does not replace
                    // the item's barcode.
                    if (item.Item.Barcode == null)
                    {
                        statement.AddField("BARCODE", DBNull.Value, SqliteType.Real);
                    }
                    else
                    {
                        statement.AddField("BARCODE", item.Item.Barcode.Id, SqliteType.Real);
                    }
                    statement.AddField("COUNTED", Convert.ToInt32(item.Counted), SqliteType.Text);
                    Save(connection, statement);
                }
        }

        /// <summary>
        /// Only QTY, EXPECTEDQTY, UNITOFMEASURECODE, VARIANTID and COUNTED change; AREAID, lot,
        /// serial, expiration, VOIDED and QTYPERUNITOFMEASURE keep their stored values, and the row
        /// is matched on both mask id and line number.
        /// </summary>
        public void JournalLineUpdate(Connection connection, JournalLine journalLine, string maskId, Transaction transaction)
        {
            var pictureInfoProvider = new PictureInfoProvider();
            var statement = new Statement(TableName, Statement.StatementType.Update);
            statement.Transaction = transaction;
            statement.AddCondition("MASKID", maskId, SqliteType.Text, Statement.ConditionType.Equal);
            statement.AddCondition("LINENUM", Convert.ToInt32(journalLine.Id), SqliteType.Integer, Statement.ConditionType.Equal);
            statement.AddField("QTY", journalLine.Qty, SqliteType.Real);
            statement.AddField("EXPECTEDQTY", journalLine.ExpectedQty, SqliteType.Real);
            statement.AddField("UNITOFMEASURECODE", journalLine.UnitOfMeasure.Id, SqliteType.Text);
            if (journalLine.Item.Variant == null)
                statement.AddField("VARIANTID", DBNull.Value, SqliteType.Text);
            else
            {
                statement.AddField("VARIANTID", journalLine.Item.Variant.Id, SqliteType.Text);
            }
            statement.AddField("COUNTED", Convert.ToInt32(journalLine.Counted), SqliteType.Text);
            Save(connection, statement);


            // A null list leaves stored pictures alone, while an empty list deletes all of the
            // line's pictures and inserts none.
            if (journalLine.PictureInfos != null)
            {
                //Delete old pictures from PICTUREINFOTABLE and insert new
                pictureInfoProvider.PictureInfoDelete(connection, maskId, journalLine.Id, transaction);
                foreach (PictureInfo pictureInfo in journalLine.PictureInfos)
                {
                    pictureInfo.TransactionLineId = journalLine.Id; //So image is tied to the linenumber and will not be saved as a blank pictureinfo
                    pictureInfoProvider.PictureInfoSave(connection, pictureInfo, maskId, transaction);
                }
            }
        }

        /// <summary>
        /// Pictures for the whole mask are deleted before the lines, both inside the caller's
        /// transaction, so rolling it back restores both.
        /// </summary>
        public void JournalLineDeleteAll(Connection connection, string maskId, Transaction transaction)
        {
            var statement = new Statement(TableName, Statement.StatementType.Delete);
            var pictureInfoProvider = new PictureInfoProvider();
            pictureInfoProvider.PictureInfoDelete(connection,maskId, transaction);
            statement.Transaction = transaction;
            statement.AddCondition("MASKID", maskId, SqliteType.Text, Statement.ConditionType.Equal);
            Save(connection, statement);
        }

        /// <summary>
        /// The line's pictures are removed first, then the single row matching mask id and line
        /// number; the Id must parse as an integer or the call throws after the picture delete.
        /// </summary>
        public void JournalLineDelete(Connection connection, JournalLine journalLine, string maskId, Transaction transaction)
        {
            var statement = new Statement(TableName, Statement.StatementType.Delete);
            var pictureInfoProvider = new PictureInfoProvider();
            pictureInfoProvider.PictureInfoDelete(connection, maskId, journalLine.Id, transaction);
            statement.Transaction = transaction;
            statement.AddCondition("MASKID", maskId, SqliteType.Text, Statement.ConditionType.Equal);
            statement.AddCondition("LINENUM", Convert.ToInt32(journalLine.Id), SqliteType.Integer, Statement.ConditionType.Equal);
            Save(connection, statement);
        }

        /// <summary>
        /// Inserts a single line with the same column mapping as TemplateSave, so a column added to
        /// one insert needs adding to the other and to the populator.
        /// </summary>
        public void JournalLineSave(Connection connection, JournalLine journalLine, string maskId, Transaction transaction)
        {
            var statement = new Statement(TableName, Statement.StatementType.Insert);
            statement.Transaction = transaction;
            statement.AddField("MASKID", maskId, SqliteType.Text);
            statement.AddField("LINENUM", Convert.ToInt32(journalLine.Id), SqliteType.Integer);
            statement.AddField("ITEMID", journalLine.Item.Id, SqliteType.Text);
            statement.AddField("QTY", journalLine.Qty, SqliteType.Real);
            statement.AddField("EXPECTEDQTY", journalLine.ExpectedQty, SqliteType.Real);
            if (journalLine.Item.Variant == null)
            {
                statement.AddField("VARIANTID", DBNull.Value, SqliteType.Text);
            }
            else
            {
                statement.AddField("VARIANTID", journalLine.Item.Variant.Id, SqliteType.Text);
            }
            statement.AddField("AREAID", journalLine.AreaId, SqliteType.Text);
            statement.AddField("LOTNUMBER", journalLine.LotNumber, SqliteType.Text);
            statement.AddField("SERIALNUMBER", journalLine.SerialNumber, SqliteType.Text);
            statement.AddField("EXPIRATIONDATE", journalLine.ExpirationDate.HasValue ? journalLine.ExpirationDate.Value.ToString(CultureInfo.InvariantCulture) : string.Empty, SqliteType.Text);
            statement.AddField("VOIDED", Convert.ToInt32(journalLine.Voided), SqliteType.Text);
            statement.AddField("UNITOFMEASURECODE", journalLine.UnitOfMeasure.Id, SqliteType.Text);
            statement.AddField("QTYPERUNITOFMEASURE", journalLine.UnitOfMeasure.QtyPerUom, SqliteType.Real);
            if (journalLine.Item.Barcode == null)
            {
                statement.AddField("BARCODE", DBNull.Value, SqliteType.Real);
            }
            else
            {
                statement.AddField("BARCODE", journalLine.Item.Barcode.Id, SqliteType.Real);
            }
            statement.AddField("COUNTED", Convert.ToInt32(journalLine.Counted), SqliteType.Text);
            Save(connection, statement);
        }
    }
}
