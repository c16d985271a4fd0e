/*
 * Reads vendors from VENDORTABLE as Vendor objects that hold only an id and a name. The filtered
 * search builds its SQL from a Query and lets through only whitelisted comparison and logical
 * operators and identifier-shaped column names. Every criterion value is passed as a numbered
 * parameter. An invalid name or operator throws ArgumentException before any command is created.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using MelriVik.Omni.Domain.DataModel.Inventory.Items;
using MelriVik.Omni.Domain.DataModel.Inventory.QueryModel;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;
using Microsoft.Data.Sqlite;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Items
{
    class VendorProvider : DataProvider
    {
        /// <summary>
        /// Lists the operators a criterion may use. Matching is case-insensitive after inner
        /// whitespace is collapsed.
        /// </summary>
        private static readonly string[] ComparisonOperators =
        {
            "=", "==", "!=", "<>", "<", "<=", ">", ">=", "LIKE", "NOT LIKE", "GLOB", "NOT GLOB", "IS", "IS NOT"
        };

        private static readonly string[] LogicalOperators = { "AND", "OR" };

        /// <summary>
        /// Accepts a name only if it is a bare identifier of letters, digits and underscores that
        /// does not start with a digit. For example, "VENDOR ID" fails because of its space and
        /// throws.
        /// </summary>
        private static string SqlColumn(object propertyName)
        {
            var name = propertyName?.ToString().Trim();
            if (name == null || !Regex.IsMatch(name, "^[A-Za-z_][A-Za-z0-9_]*$"))
                throw new ArgumentException("Invalid property name: " + name);
            return name;
        }

        /// <summary>
        /// Trims the text and collapses inner whitespace, so "not   like" becomes "not like" and
        /// matches NOT LIKE. The text is returned in the caller's casing.
        /// </summary>
        private static string SqlOperator(object op, string[] allowed)
        {
            var text = op?.ToString().Trim();
            if (text != null)
                text = Regex.Replace(text, @"\s+", " ");
            if (text == null || !allowed.Contains(text, StringComparer.OrdinalIgnoreCase))
                throw new ArgumentException("Invalid operator: " + text);
            return text;
        }

        public static Vendor VendorPopulator(IDataReader reader)
        {
            var vendor = new Vendor(reader["VENDORID"].ToString())
            {
                Name = reader["NAME"].ToString(),
            };

            return vendor;
        }

        public Vendor VendorGetById(Connection connection, string vendorId)
        {
            // The leading space is needed because the query is built as "Select * From" +
            // TableName.
            const string TableName = " VENDORTABLE";

            using (var cmd = connection.CreateCommand("Select * From" + TableName + " where VENDORID=@VENDORID"))
            {
                cmd.Parameters.Add(new SqliteParameter("@VENDORID", SqliteType.Text) { Value = vendorId });

                return GetList(connection, cmd, VendorPopulator).FirstOrDefault();
            }
        }

        public List<Vendor> VendorsGetAll(Connection connection)
        {
            const string TableName = " VENDORTABLE";

            // Returns at most 100 vendors, ordered by name.
            using (var cmd = connection.CreateCommand("Select * From" + TableName + " Order by NAME asc limit 100"))
            {
                var result = GetList(connection, cmd, VendorPopulator);

                return result;
            }
        }

        public List<Vendor> VendorsGetByCriteria(Connection connection, Query query)
        {
            const string TableName = " VENDORTABLE";
            var stmt = new System.Text.StringBuilder("Select * From" + TableName + " ");
            var parameters = new List<SqliteParameter>();
            if (query.Criteria.Count > 0)
            {
                bool isFirstCriteria = true;
                foreach (var criterion in query.Criteria)
                {
                    // Parameters are named @VALUE0, @VALUE1 and so on, because the count is read
                    // before this criterion's parameter is added.
                    string parameterName = "@VALUE" + parameters.Count;
                    // Only LIKE and NOT LIKE values are wrapped in %. A LIKE with "abc"
                    // therefore becomes a contains-match on "%abc%".
                    var isLike = SqlOperator(criterion.OperatorSql, ComparisonOperators).EndsWith("LIKE", StringComparison.OrdinalIgnoreCase);
                    // For LIKE, a null value interpolates to "%%". For other operators a null
                    // value is bound as DBNull.
                    parameters.Add(new SqliteParameter(parameterName, SqliteType.Text) { Value = isLike ? $"%{criterion.Value}%" : (object)criterion.Value?.ToString() ?? DBNull.Value });
                    if (isFirstCriteria)
                    {
                        stmt.Append($" Where {SqlColumn(criterion.PropertyName)} {SqlOperator(criterion.OperatorSql, ComparisonOperators)} {parameterName}");
                        isFirstCriteria = false;
                    }
                    else
                    {
                        // Every criterion after the first is joined with the same query.Operator
                        // and no parentheses. With OR and three criteria, the SQL reads A OR B OR
                        // C.
                        stmt.Append($" {SqlOperator(query.Operator, LogicalOperators)} {SqlColumn(criterion.PropertyName)} {SqlOperator(criterion.OperatorSql, ComparisonOperators)} {parameterName}");
                    }
                }
            }
            // The limit applies with or without criteria. An empty Criteria list yields up to 100
            // rows with no ORDER BY.
            stmt.Append(" limit 100 ");

            using (var cmd = connection.CreateCommand(stmt.ToString()))
            {
                foreach (var parameter in parameters)
                    cmd.Parameters.Add(parameter);

                var result = GetList(connection, cmd, VendorPopulator);

                return result;
            }
        }
    }
}
