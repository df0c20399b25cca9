/*
 * Holds per-query options for stored-procedure execution: the lock kind, a count-only flag, the
 * procedure and ref-cursor names, and the parameter IDs. It also holds a sort update pattern that
 * only accepts "1" through "5" and defaults to "1". ToString writes every field inside brackets.
 */
using System;
using System.Collections.Generic;
using System.Text;
using DradeLin.Common.Consts.Enums;
using DradeLin.Common.Model;
using DradeLin.Common.Resources;
using DradeLin.Common.Util;

namespace DradeLin.Runtime.Cybelor.Model.Input
{
	/// <summary>
	/// クエリ情報クラス
	/// </summary>
	[Serializable]
	public class QueryInfo
	{
		/// <summary>
		/// 排他種別
		/// </summary>
		public QueryLockKind? LockKind { get; set; }

		/// <summary>
		/// 件数取得フラグ
		/// </summary>
		public bool? CountQuery { get; set; }

		/// <summary>
		/// ストアド名
		/// </summary>
		public string StoredName { get; set; }

		/// <summary>
		/// ストアド（refカーソル）名
		/// </summary>
		public string StoredRefCursorName { get; set; }

		/// <summary>
		/// ストアドのパラメータID
		/// </summary>
		internal List<string> StoredParameterIdList { get; set; }

		#region SortUpdatePattern

		/// <summary>
		/// ソート更新パターン
		/// </summary>
		public string SortPattern
		{
			get { return this.sortPattern; }
			set
			{
				// Only the exact strings "1" to "5" pass this check. Null, "0", "6" or " 1" throw,
				// and on failure the previous value is kept.
				if (value != "1" &&
				    value != "2" &&
				    value != "3" &&
				    value != "4" &&
				    value != "5")
				{
					// The rejected value is passed as the single parameter of message E92085.
					throw new ArgumentException(MessageManager.GetMessage("E92085", new[] {value}));
				}
				else
				{
					this.sortPattern = value;
				}
			}
		}
		/// <summary>
		/// ソート更新パターン
		/// </summary>
		private string sortPattern = "1";

		#endregion

		#region コンストラクタ

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public QueryInfo()
		{
			// The list is created here, so a new instance starts with an empty parameter list
			// rather than null.
			this.StoredParameterIdList = new List<string>();
		}

		#endregion

		/// <summary>
		/// クエリ情報を文字列にして返します。
		/// </summary>
		public override string ToString()
		{
			// プロパティを列挙
			StringBuilder builder = new StringBuilder();
			builder.Append("[");
			ToStrUtil.ForObject(builder, this.LockKind, "LockKind", false);
			ToStrUtil.ForBool(builder, this.CountQuery, "CountQuery", false);
			ToStrUtil.ForStr(builder, this.StoredName, "StoredName", false);
			ToStrUtil.ForStr(builder, this.StoredRefCursorName, "StoredRefCursorName", false);
			ToStrUtil.ForList(builder, this.StoredParameterIdList, "StoredParameterIdList", false);
			// Reads the backing field directly. It holds either the default "1" or a value that
			// passed the setter's check.
			ToStrUtil.ForStr(builder, this.sortPattern, "sortPattern", false);
			builder.Append("]");
			return builder.ToString();
		}
	}
}
