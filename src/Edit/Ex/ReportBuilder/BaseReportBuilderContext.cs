namespace DradeLin.Runtime.Cybelor.Edit.Ex.ReportBuilder
{
    using DradeLin.Common.Consts.Enums;

    /// <summary>
    /// 帳票作成コンテキスト
    /// </summary>
    /// <returns></returns>
    /// <history>Ver2.0.0:2018/06/18</history>
    public abstract class BaseReportBuilderContext
    {
        /// <summary>
        /// 現在のページのインデックス
        /// </summary>
        /// <returns></returns>
        /// <history>Ver2.0.0:2017/11/14 新規作成</history>
        public int PageIndex { get; set; }

        /// <summary>
        /// ページ合計数
        /// </summary>
        /// <returns></returns>
        /// <history>Ver2.0.0:2017/11/14 新規作成</history>
        public virtual int PageCount { get; set; }

        /// <summary>
        /// 現在の行のインデックス
        /// </summary>
        /// <returns></returns>
        /// <history>Ver2.0.0:2017/11/09 新規作成</history>
        public int RowIndex { get; set; }

        /// <summary>
        /// 行数
        /// </summary>
        /// <returns></returns>
        /// <history>Ver2.0.0:2018/06/18 追加</history>
        public int RowCount { get; set; }

        /// <summary>
        /// 現在の列のインデックス
        /// </summary>
        /// <returns></returns>
        /// <history>Ver2.0.0:2017/11/09 新規作成</history>
        public int ColumnIndex { get; set; }

        /// <summary>
        /// 列数
        /// </summary>
        /// <returns></returns>
        /// <history>Ver2.0.0:2018/08/30 追加</history>
        public int ColumnCount { get; set; }

        /// <summary>
        /// 直近にふらえた前部帳票セクションID
        /// </summary>
        /// <returns></returns>
        /// <history>Ver2.0.0:2017/11/09 新規作成</history>
        public string PrevSectionId { get; set; }

        /// <summary>
        /// 直近にふらえた項目の高さ
        /// </summary>
        /// <returns></returns>
        /// <history>Ver2.0.0:2017/06/13</history>
        public int PrevHeight { get; set; }


        /// <summary>
        /// 直近にふらえた項目の幅
        /// </summary>
        /// <returns></returns>
        /// <history>Ver2.0.0:2017/06/13</history>
        public int PrevWidth { get; set; }

        /// <summary>
        /// 現在の行が奇数行か？
        /// </summary>
        /// <returns></returns>
        /// <history>Ver2.0.0:2017/12/16</history>
        public virtual bool IsOddRow { get; set; }

        /// <summary>
        /// 最初のイベントか？
        /// </summary>
        /// <returns></returns>
        /// <history>Ver2.0.0:2017/11/27</history>
        public bool IsFirstEvent { get; set; }

        /// <summary>
        /// 最後のイベントか？
        /// </summary>
        /// <returns></returns>
        /// <history>Ver2.0.0:2017/11/27</history>
        public bool IsLastEvent { get; set; }

        /// <summary>
        /// ページイベントか？
        /// </summary>
        /// <returns></returns>
        /// <history>Ver2.0.0:2017/11/27</history>
        public bool IsPageEvent { get; set; }

        /// <summary>
        /// 帳票コンテナ初回印字か？
        /// </summary>
        /// <returns></returns>
        /// <history>Ver2.1.0:2018/01/09</history>
        public bool IsFirstPrint { get; set; }

        /// <summary>
        /// 新しい改ページか？
        /// </summary>
        /// <returns></returns>
        /// <history>Ver2.1.0:2018/08/29</history>
        public bool IsNewPageForMulti { get; set; }

        /// <summary>
        /// データ位置タイプ
        /// </summary>
        /// <returns></returns>
        /// <history>Ver1.0.0:2017/02/20</history>
        public DetailStartPosType DetailStartPosType { get; set; }

        /// <summary>
        /// 開始位置の行
        /// </summary>
        /// <returns></returns>
        /// <history>Ver2.0.0:2017/03/01</history>
        public int DetailStartPosRow { get; set; }

        /// <summary>
        /// 開始位置の列
        /// </summary>
        /// <returns></returns>
        /// <history>Ver2.0.0:2017/03/01</history>
        public int DetailStartPosCol { get; set; }


        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <returns></returns>
        /// <history>Ver2.0.0:2018/06/26</history>
        public BaseReportBuilderContext()
        {
            // Row counting starts on an odd row, so the first row counts as odd before any row has
            // been laid out.
            this.IsOddRow = true;
        }
    }
}
