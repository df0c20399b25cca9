using GL = DradeLin.Common.Consts.Enums;
namespace DradeLin.Runtime.Cybelor.DataAccess.Sql.Generator.Lib.Operator
{

    /// <summary>
    /// クラス。
    /// </summary>
    /// <remarks>
    /// 演算子：IS NULL
    /// </remarks>
    /// <history>Ver1.0.0:2015/05/11</history>
    internal class OperatorIsNull : BaseOperator
    {

        // ================ 定数・列挙
        private static readonly string OPERATOR = "IS NULL";
        // ================ 公開メソッド

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="database"></param>
        /// <history>Ver1.0.0:2015/05/11</history>
        public OperatorIsNull(GL.Database database) : base(OPERATOR, database)
        {
            // OuterJoin is turned off for this operator, so the base class is not asked to build
            // an outer-join form of the IS NULL condition.
            this.OuterJoin = false;
        }
    }
}
