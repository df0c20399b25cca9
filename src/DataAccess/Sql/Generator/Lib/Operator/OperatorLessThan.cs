/*
 * Defines the less-than operator: passes "<" and the target database to the base operator and
 * switches its OuterJoin property on at construction.
 */
using DradeLin.Common.Consts.Enums;

namespace DradeLin.Runtime.Cybelor.DataAccess.Sql.Generator.Lib.Operator
{
    /// <summary>
    /// 演算子であるLessThanクラスです。
    /// </summary>
    internal class OperatorLessThan : BaseOperator
    {
        /// <summary>演算子</summary>
        private static readonly string OPERATOR = "<";

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public OperatorLessThan(Database database)
            : base(OPERATOR, database)
        {
            this.OuterJoin = true;
        }
    }
}
