using System;
using System.Data;
using System.Globalization;
using System.Text;
using DradeLin.Common.Configuration;
using DradeLin.Common.Consts.Enums;
using DradeLin.Common.Dao;
using DradeLin.Common.Db;

namespace DradeLin.Common.Repository
{
    /// <summary>
    /// The definitions of LB_REPOSITORY_DATA: each row of a definition's DataSet is one table row
    /// (PROJECT_ID, REPO_KIND = the RepoKind number, REPO_ID = the definition ID, DATATABLE_ID =
    /// the DataTable name, ROW_NO), its column i (by ordinal) in VAL(i+1) as invariant text;
    /// booleans are '1' or '0', enums their number.
    /// </summary>
    internal class RepositoryTable : BaseDao
    {
        /// <summary>Number of VALn columns.</summary>
        internal const int VALUE_COUNT = 40;

        /// <summary>
        /// DAO on the given open connection, in the project's database.
        /// </summary>
        internal RepositoryTable(DbConnect db) : base(ProjectConfigManager.GetProjectInfo().Database, db)
        {
        }

        /// <summary>
        /// Reads one definition's rows into the DataSet; false when there are none.
        /// </summary>
        internal bool Read(RepoKind kind, string id, DataSet dataSet)
        {
            StringBuilder sql = new StringBuilder("SELECT DATATABLE_ID");
            for (int i = 1; i <= VALUE_COUNT; i++)
            {
                sql.Append(", VAL" + i);
            }
            sql.Append(" FROM LB_REPOSITORY_DATA WHERE PROJECT_ID = {0}PROJECT_ID AND REPO_KIND = {0}REPO_KIND AND REPO_ID = {0}REPO_ID ORDER BY DATATABLE_ID, ROW_NO");
            bool found = false;
            using (IDbCommand cmd = CreateCommand(sql.ToString(), kind, id))
            using (IDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    found = true;
                    DataTable table = dataSet.Tables[reader.GetString(0)];
                    DataRow row = table.NewRow();
                    for (int i = 0; i < table.Columns.Count; i++)
                    {
                        row[i] = reader.IsDBNull(i + 1) ? DBNull.Value : FromText(reader.GetString(i + 1), table.Columns[i].DataType);
                    }
                    table.Rows.Add(row);
                }
            }
            return found;
        }

        /// <summary>
        /// Replaces one definition's rows with the DataSet's.
        /// </summary>
        internal void Write(RepoKind kind, string id, DataSet dataSet)
        {
            Delete(kind, id);
            foreach (DataTable table in dataSet.Tables)
            {
                StringBuilder columns = new StringBuilder();
                StringBuilder values = new StringBuilder();
                for (int i = 1; i <= table.Columns.Count; i++)
                {
                    columns.Append(", VAL" + i);
                    values.Append(", {0}VAL" + i);
                }
                string sql = "INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO" + columns
                    + ") VALUES ({0}PROJECT_ID, {0}REPO_KIND, {0}REPO_ID, {0}DATATABLE_ID, {0}ROW_NO" + values + ")";
                for (int r = 0; r < table.Rows.Count; r++)
                {
                    using (IDbCommand cmd = CreateCommand(sql, kind, id))
                    {
                        BindParameter(cmd, "DATATABLE_ID", table.TableName);
                        BindParameter(cmd, "ROW_NO", r);
                        for (int i = 0; i < table.Columns.Count; i++)
                        {
                            BindParameter(cmd, "VAL" + (i + 1), ToText(table.Rows[r][i]));
                        }
                        cmd.ExecuteNonQuery();
                    }
                }
            }
        }

        /// <summary>
        /// Deletes one definition's rows.
        /// </summary>
        internal void Delete(RepoKind kind, string id)
        {
            string sql = "DELETE FROM LB_REPOSITORY_DATA WHERE PROJECT_ID = {0}PROJECT_ID AND REPO_KIND = {0}REPO_KIND AND REPO_ID = {0}REPO_ID";
            using (IDbCommand cmd = CreateCommand(sql, kind, id))
            {
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// A command on the connection and its transaction, with the project bound; kind and id
        /// are bound when kind is given. {0} in the SQL is the bind prefix.
        /// </summary>
        internal IDbCommand CreateCommand(string sql, RepoKind? kind, string id)
        {
            IDbCommand cmd = DbConnect.Connection.CreateCommand();
            InitDbCommand(cmd, string.Format(sql, bindChar), baseLogger);
            BindParameter(cmd, "PROJECT_ID", ProjectConfigManager.ProjectId);
            if (kind.HasValue)
            {
                BindParameter(cmd, "REPO_KIND", ((int)kind.Value).ToString(CultureInfo.InvariantCulture));
                BindParameter(cmd, "REPO_ID", id);
            }
            return cmd;
        }

        private static object ToText(object value)
        {
            if (value == DBNull.Value)
            {
                return value;
            }
            if (value is bool)
            {
                return (bool)value ? "1" : "0";
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        private static object FromText(string text, Type type)
        {
            if (type == typeof(bool))
            {
                return text == "1";
            }
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }
}
