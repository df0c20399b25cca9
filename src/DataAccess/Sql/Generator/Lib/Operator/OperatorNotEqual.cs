/*
 * Defines the "!=" operator for the given database by passing its symbol to BaseOperator, and sets
 * OuterJoin to true.
 */
using DradeLin.Common.Consts.Enums;

namespace DradeLin.Runtime.Cybelor.DataAccess.Sql.Generator.Lib.Operator
{
    /// <summary>
    /// NOT EQUALオペレータを表します。
    /// </summary>
    class OperatorNotEqual : BaseOperator
    {
        private static readonly string OPERATOR = "!=";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="database"></param>
        public OperatorNotEqual(Database database)
            : base(OPERATOR, database)
        {
            // Same OuterJoin setting as ">="; IS NOT NULL sets it to false.
            this.OuterJoin = true;
        }
    }
}
