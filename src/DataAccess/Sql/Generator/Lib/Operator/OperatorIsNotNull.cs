/*
 * Defines the "IS NOT NULL" operator for the given database by passing its text to BaseOperator,
 * and sets OuterJoin to false.
 */
using DradeLin.Common.Consts.Enums;

namespace DradeLin.Runtime.Cybelor.DataAccess.Sql.Generator.Lib.Operator
{
    /// <summary>
    /// IS NOT NULLオペレータを表します。
    /// </summary>
    class OperatorIsNotNull : BaseOperator
    {
        private static readonly string OPERATOR = "IS NOT NULL";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="database"></param>
        public OperatorIsNotNull(Database database)
            : base(OPERATOR, database)
        {
            // Unlike the ">=" and "!=" operators, this one sets OuterJoin to false.
            this.OuterJoin = false;
        }

    }
}
