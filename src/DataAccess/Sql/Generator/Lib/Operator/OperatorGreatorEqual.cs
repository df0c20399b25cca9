/*
 * Defines the ">=" operator for the given database by passing its symbol to BaseOperator, and sets
 * OuterJoin to true.
 */
using DradeLin.Common.Consts.Enums;

namespace DradeLin.Runtime.Cybelor.DataAccess.Sql.Generator.Lib.Operator
{
    /// <summary>
    /// GREATER EQUALオペレータを表します。
    /// </summary>
    class OperatorGreatorEqual : BaseOperator
    {
        private static readonly string OPERATOR = ">=";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="database"></param>
        public OperatorGreatorEqual(Database database)
            : base(OPERATOR, database)
        {
            // Same OuterJoin setting as NOT EQUAL; IS NOT NULL sets it to false.
            this.OuterJoin = true;
        }
    }
}
