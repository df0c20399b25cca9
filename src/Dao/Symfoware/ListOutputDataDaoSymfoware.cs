using DradeLin.Common.Consts.Enums;
using DradeLin.Common.Db;
namespace DradeLin.Runtime.Cybelor.Dao.Symfoware
{
    /// <summary>
    /// 帳票出力情報DaoSymfoware
    /// </summary>
    internal class ListOutputDataDaoSymfoware : BaseListOutputDataDao
    {
        #region constructor
        /// <summary>
        ///  データベース種別
        ///  データベース接続
        /// </summary>
        /// <param name="database">データベース</param>
        /// <param name="dbConnect">OWFデータベースコネクション</param>
        public ListOutputDataDaoSymfoware(Database database, DbConnect dbConnect)
            : base(database, dbConnect)
        {
        }
        #endregion constructor
    }
}
