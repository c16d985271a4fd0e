/*
 * Reads masks from MASKTABLE and builds Mask objects with their journals. GetAll runs a query
 * filtered by the caller's criteria and fills each mask through MaskPopulator, which attaches a
 * Journal that carries only the line count. GetById fetches one mask through
 * MaskWithJournalLinesPopulator, which also loads the transaction id and every journal line with
 * its pictures. Both populators call the journal repositories while the mask reader is still open,
 * and those repositories open a separate Connection for each mask row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using MelriVik.Omni.Domain.DataModel.Inventory.Items;
using MelriVik.Omni.Domain.DataModel.Inventory.Masks;
using MelriVik.Omni.Domain.DataModel.Inventory.QueryModel;
using MelriVik.Omni.Domain.Services.Inventory.Masks;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;
using Microsoft.Data.Sqlite;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Masks
{
    public class MaskProvider : DataProvider
    {
        private const string TableName = "MASKTABLE";

        /// <summary>
        /// Integer and decimal columns are read as text and then parsed, so each must hold a
        /// number: a NULL becomes an empty string, which Convert rejects. Casting an int to an enum
        /// accepts any value, including ones the enum does not define.
        /// </summary>
        private static Mask MaskPopulator(IDataReader dr)
        {
            Mask mask = new Mask(dr["MASKID"].ToString());
            mask.Description = dr["DESCRIPTION"].ToString();
            mask.Type = Convert.ToInt32(dr["TYPE"].ToString());
            mask.Unit = (MaskUnit)Convert.ToInt32(dr["UNIT"].ToString());
            mask.Vendor = new Vendor(dr["VENDORID"].ToString());
            mask.Group = new MaskGroup(dr["GROUPID"].ToString());
            mask.UseArea = dr["USEAREA"].ToString().ToBool();
            mask.EntryType = (MaskEntryType)Convert.ToInt32(dr["ENTRYTYPE"].ToString());
            mask.QuantityMethod = new QuantityMethod((MaskQuantityMethod)Convert.ToInt32(dr["QUANTITYMETHOD"].ToString()), Convert.ToDecimal(dr["QUICKSCANQUANTITY"].ToString()));
            mask.SearchForItemBy = (MaskSearchForItemBy)Convert.ToInt32(dr["SEARCHFORITEMBY"].ToString());
            mask.ProductGroupFilter = dr["PRODUCTGROUPFILTER"].ToString();
            mask.UseBarcodeUom = dr["USEBARCODEUOM"].ToString().ToBool();
            mask.LoadItemSalesInfo = dr["SHOWSALESINFO"].ToString().ToBool();
            mask.AllowImageUpload = dr["ALLOWIMAGEUPLOAD"].ToString().ToBool();
            mask.ShouldGetTemplate = dr["SHOULDGETTEMPLATE"].ToString().ToBool();
            mask.AllowAddingLines = dr["ALLOWADDINGLINES"].ToString().ToBool();
            mask.MaskLineFields = (MaskLineField)Convert.ToInt32(dr["MASKLINEFIELDS"].ToString());
            mask.MaxLinesToSend = Convert.ToInt32(dr["MAXLINESTOSEND"].ToString());
            mask.CycleCounting = dr["CYCLECOUNTING"].ToString().ToBool();

            // Only the count is loaded here, through its own connection for each mask. The lines
            // themselves are loaded only by the populator GetById uses.
            Journal journal = new Journal(mask.Id.ToString(), mask.Type);
            JournalLineRepository journalLineRepository = new JournalLineRepository();
            journal.NumberOfJournalLines = journalLineRepository.JournalLinesGetCount(mask.Id.ToString());
            mask.Journal = journal;

            return mask;
        }

        /// <summary>
        /// Reads the same columns as MaskPopulator, then fills in the transaction id and the full
        /// line list instead of a count.
        /// </summary>
        private static Mask MaskWithJournalLinesPopulator(IDataReader dr)
        {
            Mask mask = new Mask(dr["MASKID"].ToString());
            mask.Description = dr["DESCRIPTION"].ToString();
            mask.Type = Convert.ToInt32(dr["TYPE"].ToString());
            mask.Unit = (MaskUnit)Convert.ToInt32(dr["UNIT"].ToString());
            mask.Vendor = new Vendor(dr["VENDORID"].ToString());
            mask.Group = new MaskGroup(dr["GROUPID"].ToString());
            mask.UseArea = dr["USEAREA"].ToString().ToBool();
            mask.EntryType = (MaskEntryType)Convert.ToInt32(dr["ENTRYTYPE"].ToString());
            mask.QuantityMethod = new QuantityMethod((MaskQuantityMethod)Convert.ToInt32(dr["QUANTITYMETHOD"].ToString()), Convert.ToDecimal(dr["QUICKSCANQUANTITY"].ToString()));
            mask.SearchForItemBy = (MaskSearchForItemBy)Convert.ToInt32(dr["SEARCHFORITEMBY"].ToString());
            mask.ProductGroupFilter = dr["PRODUCTGROUPFILTER"].ToString();
            mask.UseBarcodeUom = dr["USEBARCODEUOM"].ToString().ToBool();
            mask.LoadItemSalesInfo = dr["SHOWSALESINFO"].ToString().ToBool();
            mask.AllowImageUpload = dr["ALLOWIMAGEUPLOAD"].ToString().ToBool();
            mask.ShouldGetTemplate = dr["SHOULDGETTEMPLATE"].ToString().ToBool();
            mask.AllowAddingLines = dr["ALLOWADDINGLINES"].ToString().ToBool();
            mask.MaskLineFields = (MaskLineField)Convert.ToInt32(dr["MASKLINEFIELDS"].ToString());
            mask.MaxLinesToSend = Convert.ToInt32(dr["MAXLINESTOSEND"].ToString());
            mask.CycleCounting = dr["CYCLECOUNTING"].ToString().ToBool();

            Journal journal = new Journal(mask.Id.ToString(), mask.Type);
            JournalLineRepository journalLineRepository = new JournalLineRepository();
            JournalRepository journalRepository = new JournalRepository();
            // JournalByMaskId returns the same instance, so the reassignment keeps the fields set
            // above. The Journal built before it is attached afterwards.
            mask = journalRepository.JournalByMaskId(mask);
            journal.JournalLines = journalLineRepository.JournalLinesGetByMaskId(mask.Id.ToString());            
            mask.Journal = journal;

            return mask;
        }

        public List<Mask> GetAll(Connection connection, Query query)
        {
            var sql = new StringBuilder("Select * From MASKTABLE");
            var parameters = new List<SqliteParameter>();
            if (query.Criteria.Count > 0)
            {
                sql.Append(" Where ");
                var criteriaCount = query.Criteria.Count;
                var i = 0;
                foreach (Criterion criterion in query.Criteria)
                {
                    var parameterName = "@CRITERION" + i;
                    sql.Append(criterion.PropertyName + " " + criterion.OperatorSql + " " + parameterName);
                    parameters.Add(new SqliteParameter(parameterName, SqliteType.Text)
                    {
                        Value = criterion.Value?.ToString() ?? string.Empty,
                    });
                    i++;
                    // And is placed only between criteria, so the last criterion is not followed
                    // by one.
                    if (i < criteriaCount) sql.Append(" And ");
                }
            }

            using (SqliteCommand cmd = connection.CreateCommand(sql.ToString()))
            {
                cmd.Parameters.AddRange(parameters);
                return GetList<Mask>(connection, cmd, MaskPopulator);
            }
        }

        /// <summary>
        /// Returns null when no mask has this id. Otherwise it returns the first row, with its full
        /// journal loaded.
        /// </summary>
        public Mask GetById(Connection connection, string maskId)
        {
            const string statement = "Select * From MASKTABLE where MASKID=@MASKID";
            using (SqliteCommand cmd = connection.CreateCommand(statement))
            {
                cmd.Parameters.Add(new SqliteParameter("@MASKID", SqliteType.Text)
                {
                    Value = maskId,
                });

                return GetList<Mask>(connection, cmd, MaskWithJournalLinesPopulator).FirstOrDefault();
            }
        }
    }
}
