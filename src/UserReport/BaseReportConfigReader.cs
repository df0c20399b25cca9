/*
 * Base for classes that read a data-source definition file. Before Read is called, the caller sets
 * FileObject, the file to read, and RepoData, the repository holder; subclasses implement the
 * actual parsing. ErrorList is meant to collect repository IDs that failed and starts out null
 * until someone assigns it. ReportConfigFormatException is nested and protected, so only this
 * class and its subclasses can name it to throw it or catch it by type.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using DradeLin.Common.Consts;
using DradeLin.Common.Data;
using DradeLin.Common.Log;
using DradeLin.Common.Resources;

namespace DradeLin.Runtime.Cybelor.UserReport
{
    /// <summary>
    /// データソース読込み用基底クラス
    /// </summary>
    public abstract class BaseReportConfigReader
    {
        /// <summary>
        /// The two fields back FileObject and RepoData; the property accessors only store and
        /// return them, with no null check or validation.
        /// </summary>
        private BaseConfigFileObject fileObject;
        private RepositoryData repositoryData;

        /// <summary>
        /// ファイルの読み込みを行います。
        /// </summary>
        /// <exception cref="ReportConfigFormatException">
        /// データソース定義ファイルの書式が不正である場合に発生します。
        /// </exception>
        public abstract void Read();

        #region プロパティ

        /// <summary>
        /// 入出力対象ファイルオブジェクト
        /// </summary>
        public BaseConfigFileObject FileObject
        {
            get { return fileObject; }
            set { fileObject = value; }
        }

        /// <summary>
        /// 入出力対象レポジトリ保持クラスオブジェクト
        /// </summary>
        public RepositoryData RepoData
        {
            get { return repositoryData; }
            set { repositoryData = value; }
        }

        /// <summary>
        /// 入出力時にエラーとなったレポジトリIDのリスト
        /// </summary>
        public List<string> ErrorList { get; set; }

        #endregion

        #region ユーザ帳票クエリ定義ファイル読み込み用サブクラス

        /// <summary>
        /// 帳票定義ファイル処理用例外クラス
        /// </summary>
        protected class ReportConfigFormatException : Exception
        {
            /// <summary>
            /// コンストラクタ
            /// </summary>
            public ReportConfigFormatException()
            {
            }

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="message">メッセージ文字列</param>
            public ReportConfigFormatException(string message)
                : base(message)
            {
            }

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="message">メッセージ文字列</param>
            /// <param name="innerException">例外</param>
            public ReportConfigFormatException(string message, Exception innerException)
                : base(message, innerException)
            {
            }
        }
        #endregion
    }
}
