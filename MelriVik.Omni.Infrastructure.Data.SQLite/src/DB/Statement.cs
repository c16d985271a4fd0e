/*
 * Collects column values and equality conditions for one table, then turns them into parameterised
 * SQL and a SqliteCommand on a given Connection. Fields and conditions are numbered in the order
 * they are added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Data.Sqlite;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.DB
{
    /// <summary>
    /// An insert, update or delete on one table, built from fields and conditions that travel as
    /// parameters. Conditions are joined with AND; a delete without conditions removes every row.
    /// </summary>
    public class Statement
    {
        public enum StatementType
        {
            Insert,
            Update,
            Delete
        }

        public enum ConditionType
        {
            Equal
        }

        private readonly string tableName;
        private readonly StatementType statementType;
        private readonly List<SqliteParameter> fields = new List<SqliteParameter>();
        private readonly List<SqliteParameter> conditions = new List<SqliteParameter>();

        public Transaction Transaction { get; set; }

        public Statement(string tableName, StatementType statementType)
        {
            this.tableName = tableName;
            this.statementType = statementType;
        }

        public void AddField(string name, object value, SqliteType type)
        {
            // Parameter names follow the count: the first field is @F0, the second @F1. A null
            // value becomes DBNull, so it is stored as NULL.
            fields.Add(new SqliteParameter("@F" + fields.Count, type) { SourceColumn = name, Value = value ?? DBNull.Value });
        }

        public void AddCondition(string name, object value, SqliteType type, ConditionType conditionType = ConditionType.Equal)
        {
            // Conditions are named @C0, @C1 in order, and each compares with = whatever
            // conditionType is passed.
            conditions.Add(new SqliteParameter("@C" + conditions.Count, type) { SourceColumn = name, Value = value ?? DBNull.Value });
        }

        internal SqliteCommand CreateCommand(Connection connection)
        {
            string sql;
            // For example, an Update on T with fields A and B and condition ID gives "UPDATE T SET
            // A=@F0,B=@F1 WHERE ID=@C0". An Insert uses only the fields; a Delete uses only the
            // conditions.
            if (statementType == StatementType.Insert)
                sql = "INSERT INTO " + tableName + " (" + string.Join(",", fields.Select(f => f.SourceColumn)) +
                      ") VALUES (" + string.Join(",", fields.Select(f => f.ParameterName)) + ")";
            else if (statementType == StatementType.Update)
                sql = "UPDATE " + tableName + " SET " + string.Join(",", fields.Select(f => f.SourceColumn + "=" + f.ParameterName));
            else
                sql = "DELETE FROM " + tableName;

            // An insert never gets a WHERE clause, so conditions added to it are not part of the
            // SQL.
            if (statementType != StatementType.Insert && conditions.Count > 0)
                sql += " WHERE " + string.Join(" AND ", conditions.Select(c => c.SourceColumn + "=" + c.ParameterName));

            SqliteCommand command = connection.CreateCommand(sql);
            // Each command gets new parameter objects copied from the stored name, type and value.
            foreach (SqliteParameter parameter in fields.Concat(conditions))
                command.Parameters.Add(new SqliteParameter(parameter.ParameterName, parameter.SqliteType) { Value = parameter.Value });
            return command;
        }
    }
}
