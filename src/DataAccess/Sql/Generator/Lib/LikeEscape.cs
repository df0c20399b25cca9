/*
 * Adds SQL LIKE wildcards to a bound value based on the operator subclass: "abc" becomes "abc%"
 * for OperatorLikeFront, "%abc%" for OperatorLikePart, and "%abc" for OperatorLikeRear.
 */
using DradeLin.Common.Consts.Enums;
using DradeLin.Runtime.Cybelor.DataAccess.Sql.Generator.Lib.Operator;

namespace DradeLin.Runtime.Cybelor.DataAccess.Sql.Generator.Lib
{
public class LikeEscape
    {
        public static string Escape(Database database, BaseOperator likeOperator, string param)
        {
            if (likeOperator is OperatorLikeFront) param = param + "%";
            else if (likeOperator is OperatorLikePart) param = "%" + param + "%";
            else if (likeOperator is OperatorLikeRear) param = "%" + param;
            // Any other operator returns the value unchanged.
            return param;
        }
    }
}
