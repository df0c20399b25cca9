/*
 * Base for classes that write a data-source definition file, mirroring the reader: the caller sets
 * FileObject and RepoData, then calls Write, which subclasses implement. ErrorList starts out null
 * until it is assigned.
 */
using System.Collections.Generic;
using System.Data.Common;
using DradeLin.Common.Data;
using DradeLin.Common.Resources;

namespace DradeLin.Runtime.Cybelor.UserReport
{
    /// <summary>
    /// データソース書込み用基底クラス
    /// </summary>
    public abstract class BaseReportConfigWriter
    {
        /// <summary>
        /// The fields are exposed through plain get/set properties that do no validation.
        /// </summary>
        private BaseConfigFileObject fileObject;
        private RepositoryData repositoryData;

        /// <summary>
        /// ファイル出力を行います。
        /// </summary>
        public abstract void Write();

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
    }
}
