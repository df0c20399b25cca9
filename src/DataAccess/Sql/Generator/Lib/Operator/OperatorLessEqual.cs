using DradeLin.Common.Consts.Enums;
using DradeLin.Runtime.Cybelor.DataAccess.Sql.Generator.Lib;

namespace DradeLin.Runtime.Cybelor.DataAccess.Sql.Generator.Lib.Operator
{
    /// <summary>
    /// 比較演算子「<=」を処理する。
    /// </summary>
    internal class OperatorLessEqual : BaseOperator
    {
        /// <summary>
        /// 比較演算子
        /// </summary>
        private static readonly string OPERATOR =  "<=";

        /// <summary>
        /// 比較演算子「<=」を処理するクラスのインスタンスを構築する。
        /// </summary>
        public OperatorLessEqual(Database database) : base(OPERATOR, database)
        {
            // OuterJoin is set true for this operator; the setter is protected, so only subclasses
            // can change it.
            OuterJoin = true;
        }

    }
}
