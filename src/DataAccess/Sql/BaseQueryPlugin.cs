using DradeLin.Runtime.Cybelor.Common.Db;

namespace DradeLin.Runtime.Cybelor.DataAccess.Sql
{
    /// <summary>
    /// ポスト検索実行プラグイン
    /// </summary>
    public abstract class BaseQueryPlugin : BaseQueryAccessPlugin, IDataReaderPlugin
    {
        /// <summary>
        /// 検索情報を取得する
        /// </summary>
        /// <param name="queryId">クエリID</param>
        public abstract Model.Output.DataObject Execute(string queryId);
    }
}
