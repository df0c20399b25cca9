using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using DradeLin.Common;
using DradeLin.Common.Consts.Enums;
using DradeLin.Common.Db;
using DradeLin.Common.Exceptions;
using DradeLin.Common.Resources;
using DradeLin.Runtime.Cybelor.Model.Input;

namespace DradeLin.Runtime.Cybelor.DataAccess.Sql.Generator.Lib.Operator
{
    /// <summary>
    /// BETWEEN演算子クラス
    /// </summary>
    internal class OperatorBetween : BaseOperator {

        /// <summary>
        /// オペレータ定数
        /// </summary>
        private static readonly string OPERATOR = "BETWEEN";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="database">データベース</param>
        public OperatorBetween(Database database) : base(OPERATOR, database) {
            // A BETWEEN condition is never emitted as an outer-join condition, whatever the base
            // class default is.
            OuterJoin = false;
        }

        /// <summary>
        /// OPERATOR部文字列作成
        /// （固定値用）<br />
        /// ・オペレータ演算子で、カンマ区切りの値が必要な演算子用<br />
        /// </summary>
        /// <param name="rightBuf">op_right文字列バッファ</param>
        /// <param name="value">検索値</param>
        public override void CreatePhraseByFixedValue(StringBuilder rightBuf, string value) {

            // ※パラメータは、「値1,値2」という構成

            var datas = value.Split(',');

            // Values past the second are ignored, so "1,5,9" gives '1' AND '5'; a value with no
            // comma throws E92081.
            if (datas.Length < 2) {
                // 2つの値がセットされてないならエラー
                throw new ListSystemException("E92081");
            }
            // Each bound is quoted as a string literal with single quotes doubled, so O'Neil
            // becomes 'O''Neil'.
            rightBuf.Append("'").Append(datas[0].Replace("'", "''")).Append("' ");
            rightBuf.Append("AND ");
            rightBuf.Append("'").Append(datas[1].Replace("'", "''")).Append("'");
        }

        /// <summary>
        /// OPERATOR部文字列作成
        /// （引数用）<br />
        /// ・オペレータ演算子で、カンマ区切りの値が必要な演算子用<br />
        /// </summary>
        /// <param name="rightBuf">op_right文字列バッファ</param>
        /// <param name="parameterId">引数ID</param>
        /// <param name="list">プレースフォルダにセットするための値リスト</param>
        public override void CreatePhraseByParameter(StringBuilder rightBuf, string parameterId, List<object> list) {

            // Oracle (and PostgreSQL, whose bind names end at "#") gets a letter suffix while other
            // databases get "#", so with bind char ":" and id P1 Oracle yields ":P1btA AND :P1btB".
            string suffix = database == Database.Oracle || database == Database.PostgreSQL ? "bt" : "#";
            // A positional language takes "?" markers, as the other operators write them, so two
            // are written for the lower and upper bound.
            string phrase = lang != Lang.Default ? "? AND ?"
                : string.Format("{0}{1}{4}A AND {2}{3}{4}B", bindChar, parameterId, bindChar, parameterId, suffix);

            rightBuf.Append(phrase);
        }
    }
}
