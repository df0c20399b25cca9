using DradeLin.Common.Consts.Enums;
using DradeLin.Common.Exceptions;
using DradeLin.Runtime.Cybelor.DataAccess.Sql.Generator.Lib.Operator;

namespace DradeLin.Runtime.Cybelor.DataAccess.Sql.Generator.Lib
{
    /// <summary>
    /// 定数リストより比較演算子を生成する
    /// </summary>
    internal static class OperatorFactory
    {
        /// <summary>
        /// 抽出条件の比較演算子を取得する。
        /// </summary>
        /// <param name="database"></param>
        /// <param name="compareOperator"></param>
        /// <returns></returns>
        public static BaseOperator GetCompareOperator(Database database, CompareOperator compareOperator)
        {
            switch (compareOperator)
            {
                case CompareOperator.EQ:
                    return new OperatorEqual(database);
                case CompareOperator.GT:
                    return new OperatorGreatorThan(database);
                case CompareOperator.GE:
                    return new OperatorGreatorEqual(database);
                case CompareOperator.LT:
                    return new OperatorLessThan(database);
                case CompareOperator.LE:
                    return new OperatorLessEqual(database);
                case CompareOperator.NE:
                    return new OperatorNotEqual(database);
                case CompareOperator.IS_NULL:
                    return new OperatorIsNull(database);
                case CompareOperator.IS_NOT_NULL :
                    return new OperatorIsNotNull(database);
                case CompareOperator.LIKE_FRONT:
                    return new OperatorLikeFront(database);
                case CompareOperator.LIKE_REAR:
                    return new OperatorLikeRear(database);
                case CompareOperator.LIKE_PART:
                    return new OperatorLikePart(database);
                case CompareOperator.IN:
                    return new OperatorIn(database);
                case CompareOperator.NOT_IN:
                    return new OperatorNotIn(database);
                case CompareOperator.BETWEEN:
                    return new OperatorBetween(database);
                case CompareOperator.NOT_BETWEEN:
                    return new OperatorNotBetween(database);
                default:
                    // Any CompareOperator value without a case here ends in a system exception.
                    // Adding an enum member needs a matching case.
                    throw new ListSystemException("E99096");
            }
        }
    }
}
