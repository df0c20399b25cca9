using DradeLin.Common.Configuration;
using DradeLin.Common.Exceptions;
using DradeLin.Common.Resources;
using DradeLin.Common.Util;
using DradeLin.Common.Consts;
using DradeLin.Runtime.Cybelor.Common;

namespace DradeLin.Runtime.Cybelor.Edit
{
    /// <summary>
    /// ファイルオブジェクトの抽象クラス
    /// </summary>
    public abstract class BaseReportFileObject : BaseFileObject
    {
        /// <summary>
        /// ファイル出力パス
        /// </summary>
        public string FilePath2 { get; set; }

        /// <summary>
        /// 共通ランタイムデータ
        /// </summary>
        public Cybelor.Model.CommonRuntimeData CommonData { get; set; }
    }
}
