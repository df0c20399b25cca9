using System.Text;
using DradeLin.Common.Consts.Enums;
using DradeLin.Common.Exceptions;


namespace DradeLin.Runtime.Cybelor.DataAccess.Sql.Generator.Lib.Operator
{
    /// <summary>
    /// NOT BETWEEN 演算子
    /// </summary>
    internal class OperatorNotBetween : BaseOperator
    {
        /// <summary>
        /// 引数付きコンストラクタ
        /// </summary>
        /// <param name="database">データベース名</param>
        public OperatorNotBetween(Database database)
            : base(OPERATOR, database)
        {
            // NOT BETWEEN never takes part in an outer join.
            OuterJoin = false;
        }

        /// <summary>
        /// 定義値からSQLを取得
        /// </summary>
        /// <param name="rightBuf">右辺SQL</param>
        /// <param name="value">定義値</param>
        public override void CreatePhraseByFixedValue(StringBuilder rightBuf, string value)
		{
			// カンマ区切りで取得
            string[] values = value.Split(',');
		    // Needs at least two comma-separated values; any values past the second are ignored.
		    // Values containing commas cannot be expressed.
		    if (values.Length < 2)
			{
                throw new ListSystemException("E92081");
			}

            // Single quotes are doubled so that each bound is kept as a SQL string literal, for
            // example O'K becomes 'O''K'.
            rightBuf.Append("'").Append(values[0].Replace("'", "''")).Append("' ");
            rightBuf.Append("AND ");
            rightBuf.Append("'").Append(values[1].Replace("'", "''")).Append("'");
        }
        /// <summary>
        /// 変数からSQLを取得
        /// </summary>
        /// <param name="rightBuf">右辺SQL</param>
        /// <param name="parameterId">変数ID</param>
        /// <param name="list">変数リスト</param>
        public override void CreatePhraseByParameter(StringBuilder rightBuf, string parameterId, System.Collections.Generic.List<object> list)
		{
            // The suffix used in the two bind names differs for Oracle (and PostgreSQL).
            string suffix = (database == Database.Oracle || database == Database.PostgreSQL) ? "bt" : "#";
            // A positional language uses two positional placeholders; the default gets two named
            // binds built from the parameter ID with suffixes A and B, one for each bound.
            string phrase = (lang != Lang.Default)
                ? "? AND ?"
                : string.Format("{0}{1}{4}A AND {2}{3}{4}B", this.bindChar, parameterId, this.bindChar, parameterId, suffix);

            rightBuf.Append(phrase);
		}

        #region 定数

        /// <summary>
        /// NOT BETWEEN演算子
        /// </summary>
        private static readonly string OPERATOR = "NOT BETWEEN";

        #endregion
    }
}
