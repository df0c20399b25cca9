using System.Collections.Generic;
using DradeLin.Common.Consts.Enums;
using DradeLin.Common.Data;
using DradeLin.Common.DataModel;
using DradeLin.Common.Db;

namespace DradeLin.Common.Repository
{
    /// <summary>
    /// Stores definitions in LB_REPOSITORY_DATA.
    /// </summary>
    public class DbRepositoryWriter : IRepositoryWriter
    {
        /// <summary>
        /// Stores the definitions in the given connection's transaction, or in one of its own.
        /// </summary>
        public void Write(RepositoryData data, DbConnect dbConnect)
        {
            // Commit runs only if every write succeeds; an exception leaves the using block
            // without reaching it.
            using (TransactionManager manager = new TransactionManager(dbConnect))
            {
                manager.Begin();
                // The table uses the manager's connection, not the one passed in, so all writes
                // share one transaction.
                RepositoryTable table = new RepositoryTable(manager.DbConnect);
                foreach (ReportRepository report in data.ReportRepositoryList)
                {
                    // A report is stored under the ReportId of its first Basical entry, so each
                    // report needs at least one.
                    table.Write(RepoKind.Excel, report.Basical[0].ReportId, report);
                }
                // For the other kinds, the dictionary key becomes the stored ID.
                foreach (KeyValuePair<string, CommonQuery> pair in data.QueryDic)
                {
                    table.Write(RepoKind.Query, pair.Key, pair.Value);
                }
                foreach (KeyValuePair<string, CommonCsv> pair in data.CsvDic)
                {
                    table.Write(RepoKind.Csv, pair.Key, pair.Value);
                }
                foreach (KeyValuePair<string, CommonObject> pair in data.ObjectDic)
                {
                    table.Write(RepoKind.Object, pair.Key, pair.Value);
                }
                foreach (KeyValuePair<string, CommonParameter> pair in data.ParameterDic)
                {
                    table.Write(RepoKind.Parameter, pair.Key, pair.Value);
                }
                manager.Commit();
            }
        }
    }
}
