/*
 * Reads and writes JOURNALTABLE, which pairs a mask id with a transaction id. GetByMaskId copies
 * the stored transaction id onto a Mask, Save inserts the pair, and JournalDelete removes it. Each
 * method runs on a connection that the caller opens.
 */
using System.Data;
using System.Linq;
using MelriVik.Omni.Domain.DataModel.Inventory.Masks;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;
using Microsoft.Data.Sqlite;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Masks
{
    class JournalProvider : DataProvider
    {
        private const string TableName = "JOURNALTABLE";
                        
        /// <summary>
        /// The direct cast needs TRANSACTIONID to be text, and Save never writes a row without one.
        /// </summary>
        private static string JournalPopulator(IDataReader dr)
        {
            string transactionId = (string)dr["TRANSACTIONID"];
            return transactionId;
        }
        
        /// <summary>
        /// Changes and returns the same Mask. With no row or an empty id, TransactionId keeps its
        /// previous value.
        /// </summary>
        public Mask GetByMaskId(Connection connection, Mask mask)
        {
            const string statement = @"select * from JOURNALTABLE where MASKID=@MASKID";

            using (SqliteCommand cmd = connection.CreateCommand(statement))
            {
                // MASKID
                cmd.Parameters.Add(new SqliteParameter("@MASKID", SqliteType.Text)
                {
                    Value = mask.Id,
                });
                string transactionId = GetList<string>(connection, cmd, JournalPopulator).FirstOrDefault();
                if (!string.IsNullOrEmpty(transactionId))
                {
                    mask.TransactionId = transactionId;

                }
                return mask;
            }
        }

        public void Save(Connection connection, Mask mask)
        {
            // Returns without writing when the mask has no transaction id, so this method never
            // stores a row without one.
            if (string.IsNullOrEmpty(mask.TransactionId)) return;

            Statement statement = new Statement(TableName, Statement.StatementType.Insert);

            statement.AddField("MASKID", mask.Id, SqliteType.Text);
            statement.AddField("TRANSACTIONID", mask.TransactionId, SqliteType.Text);

            Save(connection, statement);
        }

        public void JournalDelete(Connection connection, string maskId)
        {
            Statement statement = new Statement(TableName, Statement.StatementType.Delete);
            statement.AddCondition("MASKID", maskId, SqliteType.Text, Statement.ConditionType.Equal);

            Save(connection, statement);
        }
    }
}
