using DradeLin.Common.Exceptions;

namespace DradeLin.Runtime.Cybelor.Exceptions
{
	/// <summary>
	/// 最大件数超過例外クラスです。
	/// </summary>
	public class MaxRecordException : ListApplicationException
	{
		#region プロパティ

		/// <summary>
		/// 件数
		/// </summary>
		public int Count { get; set; }

		#endregion

		#region コンストラクタ

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public MaxRecordException()
		{
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="code">メッセージコード</param>
		/// <param name="parameter">メッセージパラメータ</param>
		public MaxRecordException(string code, params string[] parameter)
			: base(code, parameter)
		{
		}

		#endregion
	}
}
