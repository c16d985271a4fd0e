/*
 * Reads inventory items from ITEMTABLE and maps each row to an InventoryItem with one populator,
 * which GetById, ItemsGetAll and both ItemsGetByCriteria overloads share. The populator fills
 * units of measure and the tracking code with placeholders that hold only codes. When loadDetails
 * is set, GetById and ItemsGetAll replace those placeholders through UnitOfMeasureProvider and
 * ItemTrackingCodeProvider, and ask VariantProvider for a variant count. Every command runs on the
 * caller's Connection inside a using block. ItemsGetNumberOf counts rows with a scalar query
 * instead of the populator.
 */
using MelriVik.Omni.Domain.DataModel.Base.Retail.SpecialCase;
using MelriVik.Omni.Domain.DataModel.Inventory.Items;
using MelriVik.Omni.Domain.DataModel.Inventory.Items.SpecialCase;
using MelriVik.Omni.Domain.DataModel.Inventory.QueryModel;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;
using Microsoft.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Items
{
    class ItemProvider : DataProvider
    {
        #region Property Populator

        /// <summary>
        /// Unit and tracking fields hold only codes wrapped in placeholder objects; GetById and
        /// ItemsGetAll with loadDetails swap them for full records.
        /// </summary>
        public static InventoryItem InventoryItemPopulator(IDataReader reader)
        {
            // The id read here is also passed into each unit placeholder below, so it must be set
            // before them.
            InventoryItem item = new InventoryItem(reader["ITEMID"].ToString());
            item.Description = reader["DESCRIPTION"].ToString();
            // Flags are read as text and turned into booleans by SqlMobileHelper.ToBool, as in the
            // tracking code populator.
            item.ScaleItem = SqlMobileHelper.ToBool(reader["SCALEITEM"].ToString());

            item.Blocked = SqlMobileHelper.ToBool(reader["BLOCKED"].ToString());
            item.BlockNegativeAdjustment = SqlMobileHelper.ToBool(reader["BLOCKEDNEGADJ"].ToString());
            item.BlockPositiveAdjustment = SqlMobileHelper.ToBool(reader["BLOCKEDPOSADJ"].ToString());
            item.BlockPurchaseReturn = SqlMobileHelper.ToBool(reader["BLOCKEDPURCHASERETURN"].ToString());
            item.VendorId = reader["VENDORID"].ToString();
            item.VendorItemId = reader["VENDORITEMID"].ToString();

            item.ProductGroupCode = reader["PRODUCTGROUPCODE"].ToString();

            // The code goes into the placeholder's Id, and the detail lookups read it back as
            // BaseUOM.Id, PurchaseUOM.Id and SalesUOM.Id.
            item.BaseUOM = new UnknownUnitOfMeasure(reader["BASEUNITOFMEASURE"].ToString(), item.Id);
            item.PurchaseUOM = new UnknownUnitOfMeasure(reader["PURCHASEUNITOFMEASURE"].ToString(), item.Id);
            item.SalesUOM = new UnknownUnitOfMeasure(reader["SALESUNITOFMEASURE"].ToString(), item.Id);

            // The tracking column is read by a mixed-case name. Its code is later passed to
            // ItemTrackingCodeProvider.GetByCode.
            item.ItemTrackingCode = new UnknownItemTrackingCode(reader["ItemTrackingCode"].ToString());

            return item;
        }

        #endregion

        #region Commands
        public InventoryItem GetById(Connection connection, bool loadDetails, string itemId)
        {
            InventoryItem item = null;
            string sql = "Select * From ITEMTABLE where ITEMID=@ITEMID";

            using (SqliteCommand cmd = connection.CreateCommand(sql))
            {
                cmd.Parameters.Add(new SqliteParameter("@ITEMID", SqliteType.Text) { Value = itemId });
                // If several rows share the id, the first row the query returns is used.
                item = GetList<InventoryItem>(connection, cmd, InventoryItemPopulator).FirstOrDefault();
                if (item == null)
                {
                    // A missing item yields a placeholder with an empty id rather than null, so
                    // callers never receive null from this method.
                    return new UnknownInventoryItem("");
                }
                // The detail lookup may return null when the item's unit or tracking code has no
                // row in its table, so these properties can become null here.
                if (loadDetails)
                {
                    // These providers are created for each call and hold no state between calls.
                    UnitOfMeasureProvider uomProvider = new UnitOfMeasureProvider();
                    ItemTrackingCodeProvider itemTrackingCodeProvider = new ItemTrackingCodeProvider();

                    // Each right-hand side reads the placeholder's code before the property is
                    // replaced, so the code and its full record never disagree within one
                    // assignment.
                    item.BaseUOM = uomProvider.UOMGetByItemId(connection, item.Id, item.BaseUOM.Id);
                    item.PurchaseUOM = uomProvider.UOMGetByItemId(connection, item.Id, item.PurchaseUOM.Id);
                    item.SalesUOM = uomProvider.UOMGetByItemId(connection, item.Id, item.SalesUOM.Id);
                    item.ItemTrackingCode = itemTrackingCodeProvider.GetByCode(connection, item.ItemTrackingCode.Code);

                    VariantProvider variantProvider = new VariantProvider();
                    // HasVariants is set only when a count is positive; it is never reset to false
                    // here.
                    int iNoVariants = variantProvider.VariantCountGetByItemId(connection, item.Id);
                    if (iNoVariants > 0)
                    {
                        item.HasVariants = true;
                    }
                }
                return item;
            }
        }

        /// <summary>
        /// The first 100 items by description, at most.
        /// </summary>
        public List<InventoryItem> ItemsGetAll(Connection connection, bool loadDetails)
        {
            string sql = "Select * From ITEMTABLE Order by DESCRIPTION asc limit 100";

            using (SqliteCommand cmd = connection.CreateCommand(sql))
            {
                // An empty table gives an empty list, and the detail loop then does nothing.
                List<InventoryItem> items = GetList<InventoryItem>(connection, cmd, InventoryItemPopulator);
                if (loadDetails)
                {
                    UnitOfMeasureProvider uomProvider = new UnitOfMeasureProvider();
                    ItemTrackingCodeProvider itemTrackingCodeProvider = new ItemTrackingCodeProvider();

                    // Each item costs four lookups plus a count query, so loading details
                    // multiplies the round trips by the list length.
                    foreach (InventoryItem item in items)
                    {
                        // The same swap as in GetById. A failed lookup leaves null here, and only
                        // for that item.
                        item.BaseUOM = uomProvider.UOMGetByItemId(connection, item.Id, item.BaseUOM.Id);
                        item.PurchaseUOM = uomProvider.UOMGetByItemId(connection, item.Id, item.PurchaseUOM.Id);
                        item.SalesUOM = uomProvider.UOMGetByItemId(connection, item.Id, item.SalesUOM.Id);
                        item.ItemTrackingCode = itemTrackingCodeProvider.GetByCode(connection, item.ItemTrackingCode.Code);

                        // A new VariantProvider is built on every pass, unlike the two providers
                        // made before the loop.
                        VariantProvider variantProvider = new VariantProvider();
                        int iNoVariants = variantProvider.VariantCountGetByItemId(connection, item.Id);
                        if (iNoVariants > 0)
                        {
                            item.HasVariants = true;
                        }
                    }
                }

                return items;
            }
        }

        /// <summary>
        /// Builds one WHERE clause from the query's criteria. Only the value of each criterion is
        /// bound as a parameter. The column name and the operator text are taken from the criterion
        /// as they stand.
        /// </summary>
        public List<InventoryItem> ItemsGetByCriteria(Connection connection, Query query)
        {
            StringBuilder sql = new StringBuilder("Select * From ITEMTABLE");
            List<SqliteParameter> parameters = new List<SqliteParameter>();
            // With no criteria there is no WHERE clause, so this returns the first 100 rows by
            // description.
            if (query.Criteria.Count > 0)
            {
                foreach (var criterion in query.Criteria)
                {
                    // Names and joins come from the number of parameters added so far, not from
                    // the criterion's position. For example, a Contains criterion on DESCRIPTION
                    // followed by an EqualTo on VENDORID gives "Where DESCRIPTION … '%' || @P0 ||
                    // '%' And VENDORID … @P1". A criterion with any other operator adds nothing,
                    // so the numbering stays contiguous.
                    string paramName = "@P" + parameters.Count;
                    string clause = parameters.Count == 0 ? " Where " : " And ";
                    if (criterion.Operator == CriteriaOperator.Contains)
                    {
                        sql.Append(clause + criterion.PropertyName + " " + criterion.OperatorSql + " '%' || " + paramName + " || '%'");
                        // A null value binds as an empty string, so Contains then matches every
                        // row with a non-null column.
                        parameters.Add(new SqliteParameter(paramName, SqliteType.Text) { Value = Convert.ToString(criterion.Value) ?? string.Empty });
                    }
                    else if (criterion.Operator == CriteriaOperator.EqualTo)
                    {
                        // The value is bound as text through Convert.ToString, so a numeric value
                        // is compared by its string form.
                        sql.Append(clause + criterion.PropertyName + " " + criterion.OperatorSql + " " + paramName);
                        parameters.Add(new SqliteParameter(paramName, SqliteType.Text) { Value = Convert.ToString(criterion.Value) ?? string.Empty });
                    }
                }
            }
            // Capped at 100 rows whatever the criteria.
            sql.Append(" Order by DESCRIPTION limit 100");

            using (SqliteCommand cmd = connection.CreateCommand(sql.ToString()))
            {
                // Parameters are attached only after the SQL text is final, because the command is
                // created from the finished string.
                foreach (SqliteParameter parameter in parameters)
                {
                    cmd.Parameters.Add(parameter);
                }
                return GetList<InventoryItem>(connection, cmd, InventoryItemPopulator);
            }
        }

        internal List<InventoryItem> ItemsGetByCriteria(Connection connection, string searchString, int page, int pageSize)
        {
            StringBuilder sql = new StringBuilder("Select * From ITEMTABLE");
            // The search string is matched anywhere inside SEARCHTEXT, not only at its start.
            sql.Append(" Where SEARCHTEXT LIKE '%' || @SEARCHTEXT || '%'");
            sql.Append(" Order by DESCRIPTION");
            // Page is zero-based: page 2 with pageSize 20 gives limit 20 offset 40. Both numbers
            // are ints formatted straight into the SQL.
            sql.Append(string.Format(" limit {0} offset {1}", pageSize, page * pageSize));

            using (SqliteCommand cmd = connection.CreateCommand(sql.ToString()))
            {
                // A null search string becomes empty, which matches every row whose SEARCHTEXT is
                // not null.
                cmd.Parameters.Add(new SqliteParameter("@SEARCHTEXT", SqliteType.Text) { Value = searchString ?? string.Empty });
                return GetList<InventoryItem>(connection, cmd, InventoryItemPopulator);
            }
        }

        /// <summary>
        /// Counts every row in the table, unlike the queries above, which stop at 100 or at one
        /// page.
        /// </summary>
        public int ItemsGetNumberOf(Connection connection)
        {
            String sql = "select count(*) from ITEMTABLE";
            using (SqliteCommand cmd = connection.CreateCommand(sql))
            {
                // SQLite returns count(*) as a 64-bit integer. Convert.ToInt32 narrows it and
                // throws if the count exceeds int.MaxValue.
                int i = Convert.ToInt32(cmd.ExecuteScalar());
                return i;
            }
        }

        #endregion
    }
}
