/*
 * Reads variant registrations for items from ITEMVARIANTREGISTRATIONTABLE in the SQLite store. Two
 * methods run parameterised queries through the inherited GetList with
 * VariantRegistraionPopulator. One returns a single variant of an item and the other returns all
 * of them. A third method counts an item's variants with a scalar query and builds no objects. All
 * three methods filter on ITEMID.
 */
using MelriVik.Omni.Domain.DataModel.Base.Retail;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;
using Microsoft.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Items
{
    class VariantProvider : DataProvider
    {
        #region Property Populator
        /// <summary>
        /// The VARIANT column feeds the constructor and CODE becomes FrameworkCode. The six
        /// VARIANTDIMENSION columns fill Dimension1 through Dimension6 as strings.
        /// </summary>
        public static VariantRegistration VariantRegistraionPopulator(IDataReader reader)
        {
            VariantRegistration p = new VariantRegistration(reader["VARIANT"].ToString());
            p.FrameworkCode = reader["CODE"].ToString();
            p.Dimension1 = reader["VARIANTDIMENSION1"].ToString();
            p.Dimension2 = reader["VARIANTDIMENSION2"].ToString();
            p.Dimension3 = reader["VARIANTDIMENSION3"].ToString();
            p.Dimension4 = reader["VARIANTDIMENSION4"].ToString();
            p.Dimension5 = reader["VARIANTDIMENSION5"].ToString();
            p.Dimension6 = reader["VARIANTDIMENSION6"].ToString();

            return p;
        }

        #endregion
        #region Commands
        /// <summary>
        /// The variant id alone does not select a row; it is paired with the item id.
        /// </summary>
        public VariantRegistration VariantGetById(Connection connection, string variantId, string itemId)
        {
            string sql = "Select * From ITEMVARIANTREGISTRATIONTABLE where VARIANT=@VARIANT and ITEMID=@ITEMID";

            using (SqliteCommand cmd = connection.CreateCommand(sql))
            {
                cmd.Parameters.Add(new SqliteParameter("@VARIANT", SqliteType.Text) { Value = variantId });
                cmd.Parameters.Add(new SqliteParameter("@ITEMID", SqliteType.Text) { Value = itemId });
                // FirstOrDefault returns null when the pair is absent and the first row when
                // several rows match.
                VariantRegistration variant = GetList<VariantRegistration>(connection, cmd, VariantRegistraionPopulator).FirstOrDefault();
                return variant;
            }
        }

        public List<VariantRegistration> VariantsGetByItemId(Connection connection, string itemId)
        {
            string sql = "Select * From ITEMVARIANTREGISTRATIONTABLE where ITEMID=@ITEMID";

            using (SqliteCommand cmd = connection.CreateCommand(sql))
            {
                cmd.Parameters.Add(new SqliteParameter("@ITEMID", SqliteType.Text) { Value = itemId });
                List<VariantRegistration> variants = GetList<VariantRegistration>(connection, cmd, VariantRegistraionPopulator);
                return variants;
            }
        }

        /// <summary>
        /// Runs count(*) directly with ExecuteScalar instead of GetList, so it never builds
        /// VariantRegistration objects.
        /// </summary>
        public int VariantCountGetByItemId(Connection connection, string itemId)
        {
            int i = 0;
            string sql = "Select count(*) From ITEMVARIANTREGISTRATIONTABLE where ITEMID=@ITEMID";

            using (SqliteCommand cmd = connection.CreateCommand(sql))
            {
                cmd.Parameters.Add(new SqliteParameter("@ITEMID", SqliteType.Text) { Value = itemId });
                // SQLite returns the count as a 64-bit integer, and Convert.ToInt32 narrows it. An
                // item with no variants yields 0.
                i = Convert.ToInt32(cmd.ExecuteScalar());
                return i;
            }
        }
        #endregion
    }
}
