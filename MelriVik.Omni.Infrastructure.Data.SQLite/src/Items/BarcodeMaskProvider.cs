/*
 * Loads barcode masks from SQLite together with their ordered segments. GetAll reads every mask
 * row and turns each into a mask with no segments through BarcodeMaskPopulator. For each mask it
 * then runs a second, reused command that selects the segment rows whose MASK_ID equals the mask's
 * ID, sorted by NUMBER, and appends every segment built by BuildMaskSegmentEntity. The caller
 * supplies the connection and owns its lifetime.
 */
using System.Collections.Generic;
using System.Data;
using MelriVik.Omni.Domain.DataModel.Base.Base;
using MelriVik.Omni.Domain.DataModel.Base.Retail;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;
using Microsoft.Data.Sqlite;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Items
{
    class BarcodeMaskProvider : DataProvider
    {
        private const string MaskTableName = "BARCODEMASKTABLE";
        private const string MaskSegmentTable = "BARCODEMASKSEGMENTTABLE";

        /// <summary>
        /// Starts the mask with an empty segment array. GetAll fills the segments later, using the
        /// ID read here as the lookup key.
        /// </summary>
        private static BarcodeMask BarcodeMaskPopulator(IDataReader dr)
        {
            var mask = new BarcodeMask(dr["PREFIX"].ToString(),
                                       dr["MASK"].ToString(),
                                       new Segment[] { });
            mask.Id = dr["ID"].ToString();

            return mask;
        }

        /// <summary>
        /// LENGTH and DECIMALS are read as 32-bit integers by ordinal, so a NULL or non-integer
        /// value in either column makes the read throw.
        /// </summary>
        public Segment BuildMaskSegmentEntity(IDataReader dr)
        {
            return new Segment(dr["CHAR"].ToString(),
                               dr.GetInt32(dr.GetOrdinal("LENGTH")))
            {
                Decimals = dr.GetInt32(dr.GetOrdinal("DECIMALS"))
            };
        }

        public List<BarcodeMask> GetAll(Connection connection)
        {
            List<BarcodeMask> masks = new List<BarcodeMask>();
            string query = "Select * From " + MaskTableName;
            // Ordering by NUMBER makes each mask's Segments list follow the stored segment
            // sequence.
            string queryMaskSegment = "Select * From " + MaskSegmentTable + " where MASK_ID = @MASKID order by NUMBER ASC";
            using (SqliteCommand cmd = connection.CreateCommand(query))
            {
                using (SqliteCommand cmdSegment = connection.CreateCommand(queryMaskSegment))
                {
                    // The parameter is added once without a value. Each pass of the loop below
                    // sets it to the current mask's Id before executing.
                    cmdSegment.Parameters.Add(new SqliteParameter("MASKID", SqliteType.Text));
                    SqliteDataReader dr = cmd.ExecuteReader();
                    while (dr.Read())
                    {
                        BarcodeMask mask = BarcodeMaskPopulator(dr);
                        cmdSegment.Parameters[0].Value = mask.Id;
                        SqliteDataReader drSegment = cmdSegment.ExecuteReader();

                        while (drSegment.Read())
                        {
                            mask.Segments.Add(BuildMaskSegmentEntity(drSegment));
                        }
                        masks.Add(mask);
                        // The segment reader is closed after its rows are consumed, before the
                        // same command runs again for the next mask.
                        drSegment.Close();
                    }
                    dr.Close();
                }
                return masks;
            }
        }
    }
}
