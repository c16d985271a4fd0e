/*
 * Maps a reader row to a VariantRegistration. The VARIANT column is the id and the CODE column is
 * the framework code. Six dimension columns are copied as text, in order, to Dimension1 through
 * Dimension6. Unlike the other factories here, both the class and its FieldNames are public.
 */
using MelriVik.Omni.Domain.DataModel.Base.Retail;
using System.Data;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Items
{
    public class VariantFactory
    {
        /// <summary>
        /// Every column is read through ToString, so a database null becomes an empty string and
        /// never null. The row must include all eight named columns.
        /// </summary>
        public VariantRegistration BuildEntity(IDataReader reader)
        {
            string id = reader[FieldNames.Id].ToString();

            VariantRegistration item = new VariantRegistration(id);

            item.FrameworkCode = reader[FieldNames.FrameworkCode].ToString();
            item.Dimension1 = reader[FieldNames.VariantDimension1].ToString();
            item.Dimension2 = reader[FieldNames.VariantDimension2].ToString();
            item.Dimension3 = reader[FieldNames.VariantDimension3].ToString();
            item.Dimension4 = reader[FieldNames.VariantDimension4].ToString();
            item.Dimension5 = reader[FieldNames.VariantDimension5].ToString();
            item.Dimension6 = reader[FieldNames.VariantDimension6].ToString();

            return item;
        }

        #region Table and Field Constant resources
        /// <summary>
        /// Public, so code outside this assembly can build queries that return these column names.
        /// </summary>
        public static class FieldNames
        {
            public const string Id = "VARIANT";
            public const string FrameworkCode = "CODE";
            public const string VariantDimension1 = "VARIANTDIMENSION1";
            public const string VariantDimension2 = "VARIANTDIMENSION2";
            public const string VariantDimension3 = "VARIANTDIMENSION3";
            public const string VariantDimension4 = "VARIANTDIMENSION4";
            public const string VariantDimension5 = "VARIANTDIMENSION5";
            public const string VariantDimension6 = "VARIANTDIMENSION6";
        }
        #endregion
    }
}
