/*
 * Chooses the output-data DAO implementation from the database type of the project's first
 * ProjectInfo entry, passing that type and the caller's connection into the new DAO.
 */
using DradeLin.Runtime.Cybelor.Dao;
using DradeLin.Common.DataModel;
using DradeLin.Common.Db;
using DradeLin.Common.Consts.Enums;
using DradeLin.Runtime.Cybelor.Dao.Oracle;
using DradeLin.Runtime.Cybelor.Dao.Symfoware;

namespace DradeLin.Runtime.Cybelor.Dao
{
    /// <summary>
    /// ファクトリパターン
    /// </summary>
    public class RuntimeDaoFactory
    {

        /// <summary>
        /// データベース種別に応じた出力データDAOを生成する
        /// </summary>
        /// <param name="project">プロジェクト定義</param>
        /// <param name="dbConnect">DBコネクト</param>
        /// <returns>出力データDAO</returns>
        public static BaseListOutputDataDao GetListOutputDataDao(ProjectConfig project, DbConnect dbConnect)
        {
            // Only ProjectInfo[0] is consulted; Oracle and Symfoware each get their own DAO class.
            if (project.ProjectInfo[0].Database == Database.Oracle)
            {
                return new ListOutputDataDaoOracle(project.ProjectInfo[0].Database, dbConnect);
            }
            else if (project.ProjectInfo[0].Database == Database.Symfoware)
            {
                return new ListOutputDataDaoSymfoware(project.ProjectInfo[0].Database, dbConnect);
            }
            else
            {
                // Every other Database value, not just SQL Server, falls through to the SQL Server
                // DAO.
                return new DradeLin.Runtime.Cybelor.Dao.SqlServer.ListOutputDataDaoSqlServer(project.ProjectInfo[0].Database, dbConnect);
            }
        }

    }
}
