using System;
using System.Collections.Generic;
using GL = DradeLin.Common.Consts.Enums;

namespace DradeLin.Runtime.Cybelor.Model.Input
{
    /// <summary>
    /// Marked serializable so that a search filter can be copied or passed by binary serialization;
    /// new fields need serializable types.
    /// </summary>
    [SerializableAttribute()]
    public class ListOutputDataCondition
    {
        /// <summary>
        /// プリントリクエストID
        /// </summary>
        /// <returns></returns>
        /// <history>Ver1.0.0:2017/08/01</history>
        public string RequestId { get; set; }

        /// <summary>
        /// プリンタID
        /// </summary>
        /// <returns></returns>
        /// <history>Ver1.0.0:2015/11/04</history>
        public string PrinterId { get; set; }

        /// <summary>
        /// 帳票出力区分
        /// </summary>
        /// <returns></returns>
        /// <history>Ver1.0.0:2016/03/03</history>
        public GL.PrintDiv? PrintDiv { get; set; }

        /// <summary>
        /// 帳票ID
        /// </summary>
        /// <returns></returns>
        /// <history>Ver1.0.0:2015/11/04</history>
        public string ReportId { get; set; }

        ///<summary>
        ///帳票データ状態
        ///</summary>
        ///<returns></returns>
        ///<history>Ver2.0.0:2016/03/18</history>
        public GL.ListOutputDataState? State { get; set; }

        ///<summary>
        ///帳票状態
        ///</summary>
        ///<returns></returns>
        ///<history>Ver2.0.0:2016/03/18</history>
        public bool? ReportState { get; set; }

        ///<summary>
        ///作成日時（開始日）
        ///</summary>
        ///<returns></returns>
        ///<history>Ver1.0.0:2015/11/04</history>
        public string FromDate { get; set; }

        ///<summary>
        ///作成日時（終了日）
        ///</summary>
        ///<returns></returns>
        ///<history>Ver1.0.0:2015/11/04</history>
        public string ToDate { get; set; }

        ///<summary>
        ///分類
        ///</summary>
        ///<returns></returns>
        ///<history>Ver1.0.0:2015/11/04</history>
        public List<string> CategoryList { get; set; }

        ///<summary>
        ///削除フラグ
        ///</summary>
        ///<returns></returns>
        ///<history>Ver1.0.0:2015/11/04</history>
        public bool DeleteFlg { get; set; }

        ///<summary>
        ///ロックフラグ
        ///</summary>
        ///<returns></returns>
        ///<history>Ver1.0.0:2015/11/04</history>
        public bool LockFlg { get; set; }
    }
}
