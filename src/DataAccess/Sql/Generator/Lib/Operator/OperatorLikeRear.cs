namespace DradeLin.Runtime.Cybelor.DataAccess.Sql.Generator.Lib.Operator
{

    using System.Text;
    using GL = DradeLin.Common.Consts.Enums;


    /// <summary>
    /// クラス。
    /// </summary>
    /// <remarks>
    /// 演算子：LIKE後方一致
    /// </remarks>
    /// <history>Ver1.0.0:2015/05/11</history>
    internal class OperatorLikeRear : BaseOperator
    {

        // ================ 定数・列挙
        private static readonly string OPERATOR = "LIKE";

        // ================ 公開メソッド

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="database"></param>
        /// <history>Ver1.0.0:2015/05/11</history>
        public OperatorLikeRear(GL.Database database) : base(OPERATOR, database)
        {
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
            // Builds a rear-match literal. Single quotes are doubled for SQL, so ab'c becomes
            // '%ab''c'. A null value gives '%', which matches any non-null text.
            rightBuf.Append(@"'%" + (value ?? string.Empty).Replace("'", "''") + "'");
        }

        /// <summary>
        /// 条件生成(パラメータの場合）
        /// </summary>
        /// <param name="rightBuf"></param>
        /// <param name="parameterId"></param>
        /// <history>Ver1.0.0:2015/05/21</history>
        public override void CreatePhraseByParameter(StringBuilder rightBuf, string parameterId, System.Collections.Generic.List<object> list)
        {
            // For a positional language the leading % is joined in SQL with combineStr and a ?
            // placeholder. For the default only the named bind parameter is written, so the %
            // wildcard must already be in the bound value, as LikeEscape adds it.
            rightBuf.Append(this.lang != GL.Lang.Default
                ? @"'%'" + this.combineStr + "?"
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
            // The joined column is prefixed with % by the database's concatenation operator, so
            // the condition matches rows whose text ends with that column's value.
            rightBuf.Append(@"'%'" + this.combineStr + tableId + "." + columnId);
        }
    }
}
