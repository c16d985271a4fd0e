/*
 * Builds barcode masks and their segments from reader rows. The two methods are called separately:
 * a mask is created with an empty segment array, and the segment rows are read on their own.
 */
using MelriVik.Omni.Domain.DataModel.Base.Retail;
using System.Data;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Items
{
    internal class BarcodeMaskFactory
    {
        public BarcodeMask BuildMaskEntity(IDataReader reader)
        {
            var id = reader[MaskFieldNames.Id].ToString();

            // The `as string` reads give null for a database null, unlike the ToString reads in
            // the other factories. The mask starts with no segments.
            BarcodeMask mask = new BarcodeMask(reader[MaskFieldNames.Prefix] as string, reader[MaskFieldNames.Mask] as string, new Segment[0]);
            mask.Id = id;
            return mask;
        }

        public Segment BuildMaskSegmentEntity(IDataReader reader)
        {
            // The direct string cast throws on a database null, and GetInt32 needs a column that
            // already holds an integer. For example, CHAR "9" with LENGTH 5 gives a segment of
            // five characters.
            Segment segment = new Segment((string)reader[MaskSegmentFieldNames.Char], reader.GetInt32(reader.GetOrdinal(MaskSegmentFieldNames.Length)));
            segment.Decimals = reader.GetInt32(reader.GetOrdinal(MaskSegmentFieldNames.Decimal));
            return segment;
        }

        #region Table and Field Constant resources

        /// <summary>
        /// Names for mask-table columns; BuildMaskEntity reads only ID, MASK and PREFIX.
        /// </summary>
        internal static class MaskFieldNames
        {
            public const string Id = "ID";
            public const string Mask = "MASK";
            public const string Prefix = "PREFIX";
            public const string MaskType = "TYPE";
            public const string Description = "DESCRIPTION";
            public const string Symbology = "SYMBOLOGY";
            public const string NumberSeries = "NUMBER_SERIES";
        }

        /// <summary>
        /// Names for segment-table columns; BuildMaskSegmentEntity reads only CHAR, LENGTH and
        /// DECIMALS.
        /// </summary>
        internal static class MaskSegmentFieldNames
        {
            public const string Id = "ID";
            public const string Number = "NUMBER";
            public const string Length = "LENGTH";
            public const string SegmentType = "TYPE";
            public const string Decimal = "DECIMALS";
            public const string Char = "CHAR";
        }

        #endregion
    }
}
