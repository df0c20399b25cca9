using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DradeLin.Common.Consts.Enums;

namespace DradeLin.Runtime.Cybelor.DataAccess.Sql.Generator.Lib.Operator
{
	/// <summary>
	/// NOT IN演算子クラス
	/// </summary>
	internal class OperatorNotIn : BaseOperator
	{
	  #region [フィールド]
	  /// <summary>
	  /// 演算子
	  /// </summary>
	  private static readonly string OPERATOR = "NOT IN";
	  #endregion

	  /// <summary>
	  /// コンストラクタ
	  /// </summary>
	  /// <param name="database">テーブルIDに対応した接続先DB区分</param>
    public OperatorNotIn(Database database)
      : base(OPERATOR, database) {
	    // NOT IN conditions are built without an outer-join marker.
	    OuterJoin = false;
	  }

	  #region [パブリックメソッド]
	  #region 条件を作成

	  /// <summary>
		/// 固定値を条件に含めたSQLを作成
		/// <para>検索条件の書式に依存しているので、業務ロジック作成時はこちらが正しいとは限らない</para>
		/// </summary>
		/// <param name="rightBuf">SQL格納場所</param>
		/// <param name="value">固定値</param>
		public override void CreatePhraseByFixedValue(StringBuilder rightBuf, string value)
		{
			rightBuf.Append("(");

			// 固定値の場合、カンマで区切る
			IEnumerator itor = value.Split(',').GetEnumerator();
			bool first = true;
			while (itor.MoveNext())
			{
				// 区切り文字出力
				if (first)
				{
					first = false;
				}
				else
				{
					rightBuf.Append(", ");
				}
				// Single quotes are doubled so a quote inside the value stays part of the SQL
				// literal.
				rightBuf.Append("'").Append(((string)itor.Current).Replace("'", "''")).Append("'");
			}
			rightBuf.Append(")");
		}

		/// <summary>
		/// パラメーター名を条件に含めたSQLを作成
		/// </summary>
		/// <param name="rightBuf">SQL格納場所</param>
		/// <param name="parameterId">パラメータID</param>
		/// <param name="parameterList">パラメータリスト</param>
		public override void CreatePhraseByParameter(StringBuilder rightBuf, string parameterId, List<object> parameterList)
		{
			rightBuf.Append("(");
			// 個数指定されているリストを展開
			for (int cnt = 0; cnt < parameterList.Count; cnt++)
			{
				if (cnt != 0)
				{
					rightBuf.Append(", ");
				}
				// A positional language uses "?" markers, one per list item; otherwise names are
				// parameterId + "in" + a 1-based index, e.g. for id "X" with bind prefix ":" it
				// gives :Xin1, :Xin2. An empty list yields "()".
				rightBuf.Append((lang != Lang.Default) ? "?" : bindChar + parameterId + "in" + (cnt + 1));
			}
			rightBuf.Append(")");
		}
	  #endregion

	  #endregion

	}
}
