using GL = DradeLin.Common.DataModel;
namespace DradeLin.Runtime.Cybelor.Model.Output
{


    /// <summary>
    /// レポート情報クラス。
    /// </summary>
    /// <remarks></remarks>
    /// <history>Ver1.0.0:2014/12/16</history>
    public class DataInfo
    {
        /// <summary>データソース情報。</summary>
        public GL.ReportRepository.DataSourceRow DataSource { get; set; }

        /// <summary>帳票イベント情報。</summary>
        public GL.ReportRepository.ReportEventRow ReportEvent { get; set; }

        /// <summary>
        /// 帳票情報
        /// </summary>
        /// <returns></returns>
        /// <history>Ver2.1.0:2018/09/27</history>
        public GL.ReportRepository Report { get; set; }


        /// <summary>
        /// 帳票ID
        /// </summary>
        /// <returns></returns>
        /// <history>Ver2.3.0:2018/08/15</history>
        public string ReportId {
            // Reads the first Basical row of Report, so Report must be set and hold at least one
            // Basical row before this is read, or the access throws.
            get { return this.Report.Basical[0].ReportId; }
        }

        /// <summary>
        /// データソースID
        /// </summary>
        /// <returns></returns>
        /// <history>Ver1.0.0:2016/01/12</history>
        public string DataSourceId {
            // DataSource must be set before this is read; a null DataSource throws
            // NullReferenceException.
            get { return this.DataSource.DataSourceId; }
        }

        /// <summary>
        /// キャッシュ情報を保持しているか
        /// </summary>
        /// <returns></returns>
        /// <history>Ver1.0.0:2016/01/12</history>
        public bool IsCache()
        {
            // The cache decision follows CacheFlg on the data source row, so DataSource must be
            // set before this is called.
            return this.DataSource.CacheFlg;
        }
    }
}
