using DradeLin.Common.Consts.Enums;
using DradeLin.Common.Db;

namespace DradeLin.Runtime.Cybelor.Dao.Oracle {

    /// <summary>
    /// リストアウトプットデータ管理テーブルクラス<br />
    /// Oracle専用
    /// </summary>
    public class ListOutputDataDaoOracle : BaseListOutputDataDao {

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="database">データベース</param>
        /// <param name="dbConnect">DBコネクト</param>
        public ListOutputDataDaoOracle(Database database, DbConnect dbConnect) : base(database, dbConnect) { }
    }
}
