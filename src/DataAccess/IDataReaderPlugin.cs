using DradeLin.Runtime.Cybelor.Model.Output;

namespace DradeLin.Runtime.Cybelor.DataAccess {

    /// <summary>
    /// リポジトリからデータ取得
    /// </summary>
    public interface IDataReaderPlugin {

        /// <summary>
        /// リポジトリからデータ取得
        /// </summary>
        /// <param name="dataSourceId">データソースID</param>
        /// <returns>出力データ</returns>
        DataObject Execute(string dataSourceId);
    }
}
