using DradeLin.Common.Consts.Enums;
using DradeLin.Common.Db;

namespace DradeLin.Runtime.Cybelor.Dao.SqlServer {

    /// <summary>
    /// リストアウトプットデータ管理テーブルクラス
    /// Microsoft SQL Server用
    /// </summary>
    public class ListOutputDataDaoSqlServer : BaseListOutputDataDao {

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="database">データベース</param>
        /// <param name="dbConnect">DBコネクト</param>
        public ListOutputDataDaoSqlServer(Database database, DbConnect dbConnect) : base(database, dbConnect) { }
    }
}
