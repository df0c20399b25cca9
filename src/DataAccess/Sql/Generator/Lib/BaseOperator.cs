using System.Collections.Generic;
using System.Text;
using DradeLin.Common.Configuration;
using DradeLin.Common.Consts.Enums;
using DradeLin.Common.Util.Db;

namespace DradeLin.Runtime.Cybelor.DataAccess.Sql.Generator.Lib
{
    /// <summary>
    /// 比較演算子抽象クラス
    /// </summary>
    public abstract class BaseOperator
    {
        /// <summary>
        /// 比較演算子
        /// </summary>
        private string compareOperator;

        /// <summary>
        /// バインド文字
        /// </summary>
        protected string bindChar;

        /// <summary>
        /// 文字連結記号
        /// </summary>
        protected string combineStr;

        /// <summary>
        /// データベース
        /// </summary>
        protected Database database;

        /// <summary>
        /// 多言語
        /// </summary>
        protected Lang lang;

        /// <summary>
        /// JoinタグのOuterJoin属性
        /// </summary>
        public bool OuterJoin { get; protected set; }

        protected BaseOperator()
        {
            
        }

        /// <summary>
        /// 比較演算子名を指定してインスタンスを構築する。
        /// </summary>
        /// <param name="compareOperator">演算子名</param>
        /// <param name="database">データベース</param>
        protected BaseOperator(string compareOperator, Database database)
        {
            this.compareOperator = compareOperator;
            this.database = database;
            // The bind character and concatenation string depend on the database and are fixed
            // when the operator is constructed.
            bindChar = DbUtil.GetBindChar(database);
            combineStr = DbUtil.GetCombineStr(database);
            lang = ProjectConfigManager.GetProjectInfo().Lang;
        }

        /// <summary>
        /// 定数値からSQLを組み立てる
        /// </summary>
        /// <param name="rightBuf"></param>
        /// <param name="value"></param>
        public virtual void CreatePhraseByFixedValue(StringBuilder rightBuf, string value)
        {
            if (value != null)
            {
                // Single quotes are doubled so the literal stays one SQL string: O'Hara becomes
                // 'O''Hara'. A null value appends nothing.
                rightBuf.Append("'").Append(value.Replace("'", "''")).Append("'");
            }
        }

        /// <summary>
        /// パラメータ情報からSQLを組み立てる
        /// </summary>
        /// <param name="rightBuf"></param>
        /// <param name="parameterId"></param>
        /// <param name="list"></param>
        public virtual void CreatePhraseByParameter(StringBuilder rightBuf, string parameterId, List<object> list)
        {
            // For a language that binds by position (any but Lang.Default) a positional "?" is
            // emitted; otherwise a named parameter is written as the bind character plus the ID.
            rightBuf.Append(lang != Lang.Default ? "?" : bindChar + parameterId);
        }

        /// <summary>
        /// テーブルカラム情報からSQLを組み立てる
        /// </summary>
        /// <param name="rightBuf"></param>
        /// <param name="tableId"></param>
        /// <param name="columnId"></param>
        public virtual void CreatePhraseByJoinValue(StringBuilder rightBuf, string tableId, string columnId)
        {
            rightBuf.Append(tableId).Append(".").Append(columnId);
        }

        public override string ToString()
        {
            // The operator symbol passed to the constructor is returned. It is null for instances
            // built with the parameterless constructor.
            return compareOperator;
        }
    }
}
