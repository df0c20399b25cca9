using System;
using System.Data;
using DradeLin.Common.Consts.Enums;
using DradeLin.Common.Data;
using DradeLin.Common.Db;

namespace DradeLin.Common.Repository
{
    /// <summary>
    /// Loads definitions from LB_REPOSITORY_DATA.
    /// </summary>
    public class DbRepositoryLoader : BaseRepositoryLoader
    {
        /// <summary>
        /// Runs the load on the given open connection, or on one opened for it.
        /// </summary>
        protected override RepositoryData Run(DbConnect dbConnect, Func<DbConnect, RepositoryData> load)
        {
            using (ConnectionManager manager = new ConnectionManager(dbConnect))
            {
                manager.Begin();
                return load(manager.DbConnect);
            }
        }

        protected internal override bool Read(RepoKind kind, string id, DataSet dataSet, DbConnect dbConnect)
        {
            return new RepositoryTable(dbConnect).Read(kind, id, dataSet);
        }
    }
}
