using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DradeLin.Common.Consts.Enums;

namespace DradeLin.Runtime.Cybelor.DataAccess.Sql.Generator.Lib.Operator
{
  /// <summary>
  /// 前方一致演算子クラス
  /// </summary>
  internal class OperatorLikeFront : BaseOperator
  {
    #region [フィールド]
    /// <summary>
    /// 演算子
    /// </summary>
    private static readonly string OPERATOR = "LIKE";
    #endregion

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="database">テーブルIDに対応した接続先DB区分</param>
    public OperatorLikeFront(Database database)
      : base(OPERATOR, database) {
      // Front-match LIKE conditions are built without an outer-join marker.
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
			// The % goes only at the end, giving a starts-with match; quotes are doubled, but %
			// and _ in the value are not escaped, so they still act as wildcards. A null value
			// yields just '%'.
			rightBuf.Append("'" + (value == null ? value : value.Replace("'", "''")) + "%'");
    }

    /// <summary>
    /// パラメーター名を条件に含めたSQLを作成
    /// </summary>
    /// <param name="rightBuf">SQL格納場所</param>
    /// <param name="parameterId">パラメータID</param>
    /// <param name="list">パラメータリスト</param>
    public override void CreatePhraseByParameter(StringBuilder rightBuf, string parameterId, List<object> list)
    {
			// For a positional language the % is appended in SQL through combineStr after the "?"
			// marker; otherwise only the bound name is written, so the bound value must carry its own %.
			rightBuf.Append((lang != Lang.Default) ? "?" + combineStr + "'%'" : bindChar + parameterId);
    }

    /// <summary>
    /// テーブル結合を条件に含めたSQLを作成
    /// </summary>
    /// <param name="rightBuf">SQL格納場所</param>
    /// <param name="tableId">テーブルID</param>
    /// <param name="columnId">カラムID</param>
    public override void CreatePhraseByJoinValue(StringBuilder rightBuf, string tableId, string columnId)
    {
			// The % is joined onto the other column's value through combineStr, so the match is on
			// rows starting with that column's value.
			rightBuf.Append(tableId + "." + columnId + combineStr + "'%'");
    }
    #endregion

    #endregion

  }
}
