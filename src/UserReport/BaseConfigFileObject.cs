using DradeLin.Runtime.Cybelor.Model.Input;
using DradeLin.Runtime.Cybelor.Common;

namespace DradeLin.Runtime.Cybelor.UserReport
{
    /// <summary>
    /// 帳票設定ファイルのスーパークラス
    /// </summary>
    public abstract class BaseConfigFileObject : BaseFileObject
    {
				#region [メソッド]

				/// <summary>
				/// 新規作成メソッド
				/// </summary>
				public abstract void New();

				#endregion

				#region [プロパティ]
				/// <summary>
				/// 帳票設定IF
				/// </summary>
				public UserReportInfo UserReportInfo { get; set; }
				#endregion
		}
}
