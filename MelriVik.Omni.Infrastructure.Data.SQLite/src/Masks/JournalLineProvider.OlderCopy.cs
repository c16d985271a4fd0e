/*
 * Reads and writes journal lines in JOURNALLINESTABLE, where each row is keyed by a mask id and a
 * line number. Reads run a parameterized SELECT and hand each row to JournalLinePopulator through
 * the inherited GetList. Writes build a Statement for an insert, update or delete and pass it to
 * the inherited Save. The caller supplies the Connection, so opening, transactions and closing
 * belong to the repository that calls these methods. Lot number, serial number and expiration date
 * are written only when present, so otherwise they stay NULL in the table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelriVik.Omni.Domain.DataModel.Inventory;
using MelriVik.Omni.Domain.DataModel.Inventory.Masks;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;
using Microsoft.Data.Sqlite;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Masks
{
    class JournalLineProvider : DataProvider
    {
        private const string TableName = "JOURNALLINESTABLE";
        
        /// <summary>
        /// Maps one row to a JournalLine. Decimal columns are read through ToString and then
        /// parsed, so each must hold a number: a NULL becomes an empty string, which
        /// Convert.ToDecimal rejects with a FormatException. Text columns that are NULL come back
        /// as empty strings. The item is rebuilt from ITEMID alone, with no other item data.
        /// </summary>
        private static JournalLine JournalLinePopulator(IDataReader dr)
        {
            // LINENUM comes back as a 64-bit integer and is converted to an int.
            JournalLine line = new JournalLine(Convert.ToInt32(dr["LINENUM"]));
            line.Qty = Convert.ToDecimal(dr["QTY"].ToString());
            line.ExpectedQty = Convert.ToDecimal(dr["EXPECTEDQTY"].ToString());
            // COUNTED and VOIDED hold integers, and Convert.ToBoolean turns any nonzero value into
            // true.
            line.Counted = Convert.ToBoolean(dr["COUNTED"]);
            line.Voided = Convert.ToBoolean(dr["VOIDED"]);
            line.AreaId = dr["AREAID"].ToString();
            line.LotNumber = dr["LOTNUMBER"].ToString();
            line.SerialNumber = dr["SERIALNUMBER"].ToString();
            // Reads back the yyyyMMdd text that JournalLineSave and JournalLineUpdate write.
            line.ExpirationDate = SqlMobileHelper.ToDateOrNull(dr["EXPIRATIONDATE"]);
            line.VariantId = dr["VARIANTID"].ToString();
            line.Barcode = dr["BARCODE"].ToString();
            line.QtyPerUnitOfMeasure = Convert.ToDecimal(dr["QTYPERUNITOFMEASURE"].ToString());
            line.UnitOfMeasureCode = dr["UNITOFMEASURECODE"].ToString();
            line.Item = new Domain.DataModel.Inventory.Items.InventoryItem(dr["ITEMID"].ToString());
            return line;
        }
        
        /// <summary>
        /// The query has no ORDER BY, so lines come in whatever order SQLite returns them.
        /// </summary>
        public List<JournalLine> GetByMaskId(Connection connection, string maskId)
        {
            const string statement = @"Select * From JOURNALLINESTABLE where MASKID=@MASKID";

            using (SqliteCommand cmd = connection.CreateCommand(statement))
            {
                cmd.Parameters.Add(new SqliteParameter("@MASKID", SqliteType.Text)
                {
                    Value = maskId,
                });

                return GetList<JournalLine>(connection, cmd, JournalLinePopulator);
            }
        }

        /// <summary>
        /// count(*) always yields one row, so a mask with no lines reads as 0. The value arrives as
        /// a 64-bit integer and is narrowed to int.
        /// </summary>
        public int GetCount(Connection connection, string maskId)
        {
            const string statement = @"Select count(*) From JOURNALLINESTABLE where MASKID=@MASKID;";

            using (SqliteCommand cmd = connection.CreateCommand(statement))
            {
                cmd.Parameters.Add(new SqliteParameter("@MASKID", SqliteType.Text)
                {
                    Value = maskId,
                });

                int count = 0;
                using (IDataReader rdr = cmd.ExecuteReader())
                {
                    if (rdr.Read())
                    {
                        count = Convert.ToInt32(rdr[0]);
                    }
                    rdr.Close();
                }
                return count;
            }
        }

        /// <summary>
        /// Inserts the lines one at a time in list order, so an empty list writes nothing. The
        /// transaction argument is handed on to JournalLineSave for each line.
        /// </summary>
        public void TemplateSave(Connection connection, List<JournalLine> items, string maskId, Transaction transaction)
        {
            foreach (JournalLine item in items)
            {
                JournalLineSave(connection, item, maskId, transaction);
            }            
        }

        /// <summary>
        /// Builds one INSERT for a new line. Because (MASKID, LINENUM) is the table's key,
        /// journalLine.Id must be unique within the mask. ITEMID is left out when ItemId is null,
        /// and LOTNUMBER and SERIALNUMBER when null or empty, so those columns stay NULL and read
        /// back as empty strings.
        /// </summary>
        public void JournalLineSave(Connection connection, JournalLine journalLine, string maskId, Transaction transaction)
        {
            Statement statement = new Statement(TableName, Statement.StatementType.Insert);

            statement.AddField("MASKID", maskId, SqliteType.Text);
            statement.AddField("LINENUM", journalLine.Id, SqliteType.Integer);
            if (journalLine.ItemId != null)
                statement.AddField("ITEMID", journalLine.ItemId, SqliteType.Text);
            statement.AddField("QTY", journalLine.Qty, SqliteType.Real);
            statement.AddField("EXPECTEDQTY", journalLine.ExpectedQty, SqliteType.Real);
            statement.AddField("COUNTED", journalLine.Counted, SqliteType.Integer);
            statement.AddField("VOIDED", journalLine.Voided, SqliteType.Integer);            
            statement.AddField("AREAID", journalLine.AreaId, SqliteType.Text);
            if (!string.IsNullOrEmpty(journalLine.LotNumber))
                statement.AddField("LOTNUMBER", journalLine.LotNumber, SqliteType.Text);
            if (!string.IsNullOrEmpty(journalLine.SerialNumber))
                statement.AddField("SERIALNUMBER", journalLine.SerialNumber, SqliteType.Text);
            if (journalLine.ExpirationDate != null )
                statement.AddField("EXPIRATIONDATE", ((DateTime)journalLine.ExpirationDate).ToString("yyyyMMdd"), SqliteType.Text);
            statement.AddField("VARIANTID", journalLine.VariantId, SqliteType.Text);
            statement.AddField("BARCODE", journalLine.Barcode, SqliteType.Text);
            statement.AddField("QTYPERUNITOFMEASURE", journalLine.QtyPerUnitOfMeasure, SqliteType.Real);
            statement.AddField("UNITOFMEASURECODE", journalLine.UnitOfMeasureCode, SqliteType.Text);            
            
            Save(connection, statement);

            statement.Reset();
        }

        /// <summary>
        /// Rewrites the counting fields of an existing line, found by mask id and line number,
        /// which together form the full key. ITEMID, VARIANTID, BARCODE and the unit of measure
        /// columns are left as inserted. A null or empty optional field is left out of the SET
        /// list, so clearing a lot number, serial number or expiration date keeps the stored value.
        /// </summary>
        public void JournalLineUpdate(Connection connection, JournalLine journalLine, string maskId, Transaction transaction)
        {
            Statement statement = new Statement(TableName, Statement.StatementType.Update);

            statement.AddField("QTY", journalLine.Qty, SqliteType.Real);
            statement.AddField("EXPECTEDQTY", journalLine.ExpectedQty, SqliteType.Real);
            statement.AddField("COUNTED", journalLine.Counted, SqliteType.Integer);
            statement.AddField("VOIDED", journalLine.Voided, SqliteType.Integer);
            statement.AddField("AREAID", journalLine.AreaId, SqliteType.Text);
            if (!string.IsNullOrEmpty(journalLine.LotNumber))
                statement.AddField("LOTNUMBER", journalLine.LotNumber, SqliteType.Text);
            if (!string.IsNullOrEmpty(journalLine.SerialNumber))
                statement.AddField("SERIALNUMBER", journalLine.SerialNumber, SqliteType.Text);
            if (journalLine.ExpirationDate != null)
                statement.AddField("EXPIRATIONDATE", ((DateTime)journalLine.ExpirationDate).ToString("yyyyMMdd"), SqliteType.Text);
            statement.AddCondition("MASKID", maskId, SqliteType.Text, Statement.ConditionType.Equal);
            statement.AddCondition("LINENUM", journalLine.Id, SqliteType.Integer, Statement.ConditionType.And);

            Save(connection, statement);

            statement.Reset();
        }

        /// <summary>
        /// Removes the row that matches both the mask id and this line's Id. The first condition is
        /// added as Equal and the second as And, so both parts of the key must match.
        /// </summary>
        public void JournalLineDelete(Connection connection, JournalLine journalLine, string maskId, Transaction transaction)
        {
            Statement statement = new Statement(TableName, Statement.StatementType.Delete);            

            statement.AddCondition("MASKID", maskId, SqliteType.Text, Statement.ConditionType.Equal);
            statement.AddCondition("LINENUM", journalLine.Id, SqliteType.Integer, Statement.ConditionType.And);

            Save(connection, statement);

            statement.Reset();
        }

        /// <summary>
        /// Filters on MASKID alone, so every line of the mask is removed.
        /// </summary>
        public void JournalLineDeleteAll(Connection connection, string maskId, Transaction transaction)
        {
            Statement statement = new Statement(TableName, Statement.StatementType.Delete);

            statement.AddCondition("MASKID", maskId, SqliteType.Text, Statement.ConditionType.Equal);            

            Save(connection, statement);

            statement.Reset();
        }
    }
}
