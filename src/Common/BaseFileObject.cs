using DradeLin.Runtime.Cybelor.Edit.Ex.ReportBuilder;

namespace DradeLin.Runtime.Cybelor.Common
{
    /// <summary>
    /// ファイルオブジェクトのスーパークラス
    /// </summary>
    public abstract class BaseFileObject
    {
        #region [プロパティ]

        /// <summary>
        /// ファイルパス
        /// </summary>
        public string FilePath { get; set; }

        #endregion

				#region [メソッド]
				/// <summary>
				/// ファイルオブジェクトのオープン
				/// </summary>
				public abstract void Open();

				/// <summary>
				/// ファイルオブジェクトのクローズ
				/// </summary>
				/// <param name="editErrorOccurred">編集エラー発生フラグ</param>
				public abstract void Close(bool editErrorOccurred = false);

				#endregion
		}
}
