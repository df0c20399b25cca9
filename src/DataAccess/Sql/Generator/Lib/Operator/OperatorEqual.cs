/*
 * Supplies the "=" symbol and target database to the base operator, and sets its OuterJoin flag on
 * construction.
 */
using DradeLin.Runtime.Cybelor.DataAccess.Sql.Generator.Lib;
using DradeLin.Runtime.Cybelor.DataAccess.Sql.Generator.Lib.Operator;
using DradeLin.Common.Consts.Enums;


namespace DradeLin.Runtime.Cybelor.DataAccess.Sql.Generator.Lib.Operator
{
    class OperatorEqual : BaseOperator
    {
        private static readonly string OPERATOR = "=";

        public OperatorEqual(DradeLin.Common.Consts.Enums.Database database)
            : base(OPERATOR, database)
        {
            this.OuterJoin = true;
        }
    }
}
