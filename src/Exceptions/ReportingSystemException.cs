namespace DradeLin.Runtime.Cybelor.Exceptions
{
    using System;
    using DradeLin.Common.Consts.Enums;
    using DradeLin.Common.Exceptions;

    /// <summary>
    /// 帳票システム例外クラス。
    /// </summary>
    /// <remarks></remarks>
    /// <history>
    /// Ver1.0.0:2015/01/07
    /// Ver2.0.0:2017/01/27 実行モード・エラーコード・詳細エラーメッセージの追加
    /// </history>
    public class ReportingSystemException : ListSystemException
    {
        /// <summary>
        /// 実行モード
        /// </summary>
        /// <returns></returns>
        /// <history>Ver2.0.0:2017/03/01</history>
        public RuntimeMode RuntimeMode { get; set; }

        /// <summary>
        /// エラーコード
        /// </summary>
        /// <returns></returns>
        /// <history>Ver2.0.0:2017/01/27</history>
        public string ErrorCode { get; set; }

        /// <summary>
        /// 詳細エラーメッセージ
        /// </summary>
        /// <returns></returns>
        /// <history>Ver2.0.0:2017/01/27</history>
        public string DetailErrorMessage { get; set; }

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <remarks></remarks>
        /// <history>Ver1.0.0:2015/01/07</history>
        public ReportingSystemException() : base() { }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        /// <history>Ver1.0.0:2016/11/21 新規作成</history>
        public ReportingSystemException(string code) : base(code) { }


        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="code"></param>
        /// <param name="parameter"></param>
        /// <returns></returns>
        /// <history>Ver1.0.0:2016/11/21 新規作成</history>
        public ReportingSystemException(string code, params string[] parameter) : base(code, parameter) { }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="code"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        /// <history>Ver1.0.0:2016/11/21 新規作成</history>
        public ReportingSystemException(Exception e, string code) : base(e, code) { }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="code"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        /// <history>Ver1.0.0:2016/11/21 新規作成</history>
        public ReportingSystemException(Exception e, string code, params string[] parameter) : base(e, code, parameter) { }
    }
}
