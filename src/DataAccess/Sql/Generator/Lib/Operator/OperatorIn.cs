/*
 * Renders the right-hand side of an SQL IN condition as a parenthesised list. The list comes
 * either from a comma-separated literal or as one bind placeholder per parameter value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using DradeLin.Common.Consts.Enums;
using DradeLin.Common.DataModel;
using DradeLin.Common.Exceptions;
using DradeLin.Common.Resources;
using DradeLin.Common.Util;

namespace DradeLin.Runtime.Cybelor.DataAccess.Sql.Generator.Lib.Operator
{
    /// <summary>演算子 IN</summary>
    public class OperatorIn : BaseOperator
    {
        /// <summary>演算子名 "IN"。IN として出力する。</summary>
        private static readonly string OPERATOR = "IN";

        /// <summary>デフォルトコンストラクタ</summary>
        /// <param name="database">データベース種別</param>
        public OperatorIn(Database database)
            : base(OPERATOR, database)
        {
            // OuterJoin is turned off for this operator.
            OuterJoin = false;
        }

        /// <summary>文字列をSQLの文字列に変換する</summary>
        /// <param name="rightBuf">whereフレーズ構築用文字列バッファ</param>
        /// <param name="value">検索条件値</param>
        public override void CreatePhraseByFixedValue(StringBuilder rightBuf, string value)
        {
            // Each comma-separated piece becomes a string literal with single quotes doubled.
            // Spaces are kept, so "a, b'c" becomes ('a', ' b''c'), and an empty value gives ('').
            rightBuf.Append("(");
            bool first = true;
            foreach (var item in value.Split(','))
            {
                if (!first)
                {
                    rightBuf.Append(", ");
                }
                else
                {
                    first = false;
                }
                rightBuf.Append("'").Append(item.Replace("'", "''")).Append("'");
            }
            rightBuf.Append(")");
        }

        /// <summary>パラメータをSQLの文字列に変換する</summary>
        /// <param name="rightBuf">whereフレーズ構築用文字列バッファ</param>
        /// <param name="parameterId">パラメータID</param>
        /// <param name="parameterList">パラメータ情報</param>
        public override void CreatePhraseByParameter(StringBuilder rightBuf, string parameterId, List<object> parameterList)
        {
            // One placeholder is written per list entry. With a non-default lang each placeholder
            // is ?; otherwise it is bindChar, the parameter ID, "in" and a 1-based index.
            // Parameter p with three values and a bind character of ':' yields (:pin1, :pin2,
            // :pin3), and an empty list yields ().
            rightBuf.Append("(");
            for (int i = 0; i < parameterList.Count; i++)
			{
                if (i != 0)
                {
                    rightBuf.Append(", ");
                }
                // パラメータ名置換内容
                rightBuf.Append(this.lang != Lang.Default ? "?" : this.bindChar + parameterId + "in" + (i + 1));
            }
            rightBuf.Append(")");
        }
    }
}
