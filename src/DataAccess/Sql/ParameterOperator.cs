/*
 * Pairs a parameter ID with the operator it is compared through. Both values are set only in the
 * constructor and cannot be changed later. Generators gather these pairs in ParameterOperatorList.
 */
using DradeLin.Runtime.Cybelor.DataAccess.Sql.Generator.Lib;

namespace DradeLin.Runtime.Cybelor.DataAccess.Sql
{
    /// <summary>
    /// パラメータと演算子の保持を保持するクラスを表します。
    /// </summary>
    public class ParameterOperator
    {
        /// <summary>パラメータID</summary>
        public string ParameterId { get; private set; }

        /// <summary>演算子</summary>
        public BaseOperator Operator { get; private set; }

        /// <summary>
        /// パラメータと演算子をパラメータで初期化する
        /// </summary>
        /// <param name="parameterId">パラメータ名</param>
        /// <param name="op">演算子の種類</param>
        public ParameterOperator(string parameterId, BaseOperator op)
        {
            // Null arguments are stored as they are; no check is made.
            this.ParameterId = parameterId;
            this.Operator = op;
        }
    }
}
