namespace DradeLin.Runtime.Cybelor.DataAccess.Sql.Generator.Lib.Operator
{

    using System.Text;
    using GL = DradeLin.Common.Consts.Enums;


    /// <summary>
    /// クラス。
    /// </summary>
    /// <remarks>
    /// 演算子：LIKE部分一致
    /// </remarks>
    /// <history>Ver1.0.0:2015/05/11</history>
    internal class OperatorLikePart : BaseOperator
    {

        // ================ 定数・列挙
        private static readonly string OPERATOR = "LIKE";

        // ================ 公開メソッド

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="database"></param>
        /// <history>Ver1.0.0:2015/05/11</history>
        public OperatorLikePart(GL.Database database)
            : base(OPERATOR, database)
        {
            // As with the other LIKE operators, OuterJoin stays off for this match.
            this.OuterJoin = false;
        }

        /// <summary>
        /// 条件生成(リテラルの場合）
        /// </summary>
        /// <param name="rightBuf"></param>
        /// <param name="value"></param>
        /// <history>Ver1.0.0:2015/05/11</history>
        public override void CreatePhraseByFixedValue(StringBuilder rightBuf, string value)
        {
            // Wraps the escaped value in % on both sides, so ab becomes '%ab%'. A null value gives
            // '%%', which matches any non-null text.
            rightBuf.Append(@"'%" + (value ?? string.Empty).Replace("'", "''") + "%'");
        }

        /// <summary>
        /// 条件生成(パラメータの場合）
        /// </summary>
        /// <param name="rightBuf"></param>
        /// <param name="parameterId"></param>
        /// <history>Ver1.0.0:2015/05/21</history>
        public override void CreatePhraseByParameter(StringBuilder rightBuf, string parameterId, System.Collections.Generic.List<object> list)
        {
            // For a positional language, % is joined on both sides of the ? placeholder. In
            // named-parameter form the bound value must carry both wildcards itself.
            rightBuf.Append(this.lang != GL.Lang.Default
                ? @"'%'" + this.combineStr + "?" + this.combineStr + @"'%'"
                : this.bindChar + parameterId);
        }

        /// <summary>
        /// 条件生成(結合先テーブルの場合）
        /// </summary>
        /// <param name="rightBuf"></param>
        /// <param name="tableId"></param>
        /// <param name="columnId"></param>
        /// <history>Ver1.0.0:2015/11/12</history>
        public override void CreatePhraseByJoinValue(StringBuilder rightBuf, string tableId, string columnId)
        {
            // Wraps the joined column in % with combineStr on both sides, so the condition is true
            // when this column contains the other column's text.
            rightBuf.Append(@"'%'" + this.combineStr + tableId + "." + columnId + this.combineStr + @"'%'");
        }
    }
}
