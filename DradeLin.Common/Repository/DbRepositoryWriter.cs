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
            using (TransactionManager manager = new TransactionManager(dbConnect))
            {
                manager.Begin();
                DbConnect db = manager.DbConnect;
                foreach (ReportRepository report in data.ReportRepositoryList)
                {
                    RepositoryTable.Write(db, RepoKind.Excel, report.Basical[0].ReportId, report);
                }
                foreach (KeyValuePair<string, CommonQuery> pair in data.QueryDic)
                {
                    RepositoryTable.Write(db, RepoKind.Query, pair.Key, pair.Value);
                }
                foreach (KeyValuePair<string, CommonCsv> pair in data.CsvDic)
                {
                    RepositoryTable.Write(db, RepoKind.Csv, pair.Key, pair.Value);
                }
                foreach (KeyValuePair<string, CommonObject> pair in data.ObjectDic)
                {
                    RepositoryTable.Write(db, RepoKind.Object, pair.Key, pair.Value);
                }
                foreach (KeyValuePair<string, CommonParameter> pair in data.ParameterDic)
                {
                    RepositoryTable.Write(db, RepoKind.Parameter, pair.Key, pair.Value);
                }
                manager.Commit();
            }
        }
    }
}
