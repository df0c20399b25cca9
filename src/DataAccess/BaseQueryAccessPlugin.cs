/*
 * Base class for plugins that build one database command at a time and run it against the
 * repository or data connection held by a RuntimeTransactionManager. The expected order is:
 * SetDbConnect picks the connection, SetParameterizedQuery or SetStoredQuery creates the command,
 * SetParameter or BindParameter fills the bind variables, and then ExecuteQuery or ExecuteUpdate
 * runs the command. CloseResource disposes the command afterwards. Query generation and bind names
 * depend on the database kind. Driver errors are logged and rethrown as ListSystemException, and
 * lock or cancel errors from Oracle and Symfoware get their own message IDs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using DradeLin.Common.Configuration.Server;
using DradeLin.Common.Data;
using DradeLin.Common.Db;
using DradeLin.Common.DataModel;
using DradeLin.Common.Exceptions;
using DradeLin.Common.Log;
using DradeLin.Common.Resources;
using DradeLin.Common.Util.Db;
using DradeLin.Runtime.Cybelor.Common.Db;
using DradeLin.Runtime.Cybelor.DataAccess.Sql;
using DradeLin.Runtime.Cybelor.DataAccess.Sql.Generator;
using DradeLin.Runtime.Cybelor.DataAccess.Sql.Generator.Lib;
using DradeLin.Runtime.Cybelor.DataAccess.Sql.Generator.Lib.Operator;
using DradeLin.Runtime.Cybelor.Edit;
using DradeLin.Runtime.Cybelor.Model;
using DradeLin.Runtime.Cybelor.Model.Input;
using DradeLin.Runtime.Cybelor.Model.Output;
using DradeLin.Common.Consts;
using DradeLin.Common.Consts.Enums;

namespace DradeLin.Runtime.Cybelor.DataAccess
{
    /// <summary>
    /// クエリ実行アクセスプラグイン
    /// </summary>
    public abstract class BaseQueryAccessPlugin : BaseDataAccessorPlugin
    {

        #region ユーティリティインターフェース

        /// <summary>
        /// Each instance gets its own logger, created under this base class's name, so log lines
        /// from every subclass appear under the same name.
        /// </summary>
        private ILogger logger =
            LoggerFactory.GetLogger(typeof(BaseQueryAccessPlugin).FullName, false);

        #region Oracle固有エラーコード
        /// <summary>
        /// タイムアウト無しを設定した行ロックのORA-00054
        /// </summary>
        protected const int ERROR_CODE_NOWAIT = 54;
        /// <summary>
        /// タイムアウト有を設定した行ロックのORA-30006
        /// </summary>
        protected const int ERROR_CODE_WAIT = 30006;
        #endregion

        #region Symfoware固有エラーコード
        /// <summary>
        /// SQLSTATE:55P03 ロック不可エラー
        /// </summary>
        protected const string SQL_STATE_LOCK_NOT_AVAILABLE = "55P03";
        /// <summary>
        /// SQLSTATE:57014 クエリキャンセルエラー
        /// </summary>
        protected const string SQL_STATE_QUERY_CANCELED = "57014";
        #endregion

        #endregion

        #region プロパティ

        /// <summary>
        /// トランザクションマネージャ
        /// </summary>
        public RuntimeTransactionManager Manager { get; set; }

        /// <summary>
        /// DB接続情報
        /// </summary>
        public DbConnect DbConnect { protected get; set; }

        /// <summary>
        /// クエリID
        /// </summary>
        public string QueryId { get; set; }

        /// <summary>
        /// 共通クエリ
        /// </summary>
        public CommonQuery CommonQuery { get; set; }

        /// <summary>
        /// クエリ入力データ
        /// </summary>
        public QueryInfo QueryInfo { get; set; }

        /// <summary>
        /// キャッシュフラグ
        /// </summary>
        public bool CacheFlg { get; set; }

        /// <summary>
        /// 実行コマンド
        /// </summary>
        protected IDbCommand command;

        /// <summary>
        /// SQL文字列
        /// </summary>
        protected string sql;

        /// <summary>
        /// クエリの種類
        /// </summary>
        protected QueryType QueryType
        {
            // Only the first entry of CommonQuery.Query decides the type, so CommonQuery must be
            // set and hold at least one query before this is read.
            get { return CommonQuery.Query[0].QueryType; }
        }

        /// <summary>
        /// バインド記号
        /// </summary>
        protected string bindChar;
        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BaseQueryAccessPlugin()
        {
            // The bind prefix is fixed once here, in the constructor. Every parameter name built
            // in BindParameter starts with it.
            bindChar = DbUtil.GetBindChar(GetDatabaseKind());
        }

        #region メッソド

        /// <summary>
        /// クエリの実行文字列を組み立てる
        /// </summary>
        /// <returns>生成クエリ自動生成オブジェクト</returns>
        protected BaseQueryGenerator GetQueryGenerator()
        {
            // The input for this query is resolved again from QueryId and CommonQuery. The
            // QueryInfo property is not used here.
            QueryInfo qInputInfo = InputData.GetQueryInfo(QueryId, CommonQuery);

            if (GetDatabaseKind() == Database.Oracle)
            {
                return new Sql.Generator.Oracle.OracleQueryGenerator(CommonData.RepositoryData.QueryDic, CommonQuery, qInputInfo, InputData);
            }
            else if (GetDatabaseKind() == Database.Symfoware)
            {
                return new Sql.Generator.Symfoware.SymfowareQueryGenerator(CommonData.RepositoryData.QueryDic, CommonQuery, qInputInfo, InputData);
            }
            else
            {
                // Every database kind other than Oracle and Symfoware falls through to the SQL
                // Server generator.
                return new Sql.Generator.SqlServer.SqlServerQueryGenerator(CommonData.RepositoryData.QueryDic, CommonQuery, qInputInfo, InputData);
            }
        }

        /// <summary>
        /// クエリを実行
        /// </summary>
        /// <returns>実行結果</returns>
        protected DataObject ExecuteQuery(bool? cache = null)
        {
            // Guards against running before SetParameterizedQuery or SetStoredQuery has created a
            // command.
            if (command == null)
            {
                logger.Fatal(MessageManager.GetMessage("E40012"));
                throw new ListSystemException("E40012");
            }
            logger.Sql("sql=" + sql);

            try
            {
                // A non-null argument overrides CacheFlg for this call only. For example,
                // ExecuteQuery(false) reads directly even when CacheFlg is true.
                if (cache ?? CacheFlg)
                {
                    DataTable result = new DataTable();
                    // On the cache path all rows are copied into a DataTable before returning, so
                    // the result does not depend on the command or connection staying open.
                    using (System.Data.Common.DbDataAdapter da = GetDbProviderFactory().CreateDataAdapter())
                    {
                        da.SelectCommand = (DbCommand)command;
                        da.Fill(result);
                        return CreateDataObject(QueryId, result, DataSourceType.Cache);
                    }
                }
                else
                {
                    // On the direct path the reader is not closed here. It is handed to
                    // CreateDataObject, so rows are read from the live command.
                    IDataReader reader = command.ExecuteReader();
                    return CreateDataObject(QueryId, (DbDataReader)reader);
                }
            }
            catch (DbException e)
            {
                // Oracle独自エラーメッセージ対応
                if (GetDatabaseKind() == Database.Oracle)
                {
                    // Oracle error 54 and error 30006 get their own messages. Any other Oracle
                    // code leaves the switch and reaches the generic E40010 below.
                    int errorCode = DbUtil.GetOracleErrorCode(command, e);
                    switch (errorCode)
                    {
                        case ERROR_CODE_NOWAIT:
                            logger.Fatal(e, MessageManager.GetMessage("E40013"));
                            throw new ListSystemException(e, "E40013");
                        case ERROR_CODE_WAIT:
                            logger.Fatal(e, MessageManager.GetMessage("E40014"));
                            throw new ListSystemException(e, "E40014");
                    }

                }

                // Symfoware独自エラーメッセージ対応
                else if (GetDatabaseKind() == Database.Symfoware)
                {
                    // Symfoware SQLSTATE values are mapped to the same two message IDs as the
                    // Oracle lock errors. Any other state falls through to the generic error.
                    string sqlState = DbUtil.GetSymfowareSQLState(e);
                    switch (sqlState)
                    {
                        case SQL_STATE_LOCK_NOT_AVAILABLE:
                            logger.Fatal(e, MessageManager.GetMessage("E40013"));
                            throw new ListSystemException(e, "E40013");
                        case SQL_STATE_QUERY_CANCELED:
                            logger.Fatal(e, MessageManager.GetMessage("E40014"));
                            throw new ListSystemException(e, "E40014");
                    }
                }

                // Reached for every database kind when no vendor-specific code matched, so every
                // DbException leaves this method as a ListSystemException.
                logger.Fatal(e, MessageManager.GetMessage("E40010", Word.Query, Word.Execute));
                throw new ListSystemException(e, "E40010", Word.Query, Word.Execute);
            }
        }

        /// <summary>
        /// 更新クエリを実行
        /// </summary>
        /// <returns>更新件数</returns>
        protected int ExecuteUpdate()
        {
            if (command == null)
            {
                logger.Fatal(MessageManager.GetMessage("E40012"));
                throw new ListSystemException("E40012");
            }
            logger.Sql("sql=" + sql);

            int result = 0;
            try
            {
                // The affected-row count is logged under QueryId before it is returned. Only
                // DbException is translated; other exceptions pass through unchanged.
                result = command.ExecuteNonQuery();
                logger.Info(string.Format("{0}:{1} {2}{3}", Word.UpdateCount, QueryId, result, Word.Count));
            }
            catch (DbException e)
            {
                logger.Fatal(e, MessageManager.GetMessage("E40010", Word.UpdateQuery, Word.Execute));
                throw new ListSystemException(e, "E40010", Word.UpdateQuery, Word.Execute);
            }
            return result;
        }

        /// <summary>
        /// バインド変数を使用する通常のクエリを設定<br />
        /// ここで設定したSQLは、呼出元でClose()される
        /// </summary>
        /// <param name="sql">バインド変数を使用するようなSQL文</param>
        protected void SetParameterizedQuery(string sql)
        {
            // The previous command is disposed first, so the plugin only ever holds one live
            // command.
            this.CloseResource();
            this.sql = sql;
            // DbConnect must already be set through SetDbConnect, or this dereference fails. The
            // command joins the connection's current transaction so that it sees uncommitted work
            // in that transaction.
            this.command = DbConnect.Connection.CreateCommand();
            command.Transaction = DbConnect.Transaction;
            command.CommandText = sql;
            // The timeout comes from server configuration and is the same for every query.
            command.CommandTimeout = ServerLibConfig.Database.CommandTimeout;
            DbUtil.SetBindMethod(command, DbConnect);
        }

        /// <summary>
        /// ストアドプロシージャー型のクエリを設定
        /// ここで設定したSQLは、呼出元でClose()される
        /// </summary>
        /// <param name="storedName">ストアドプロシージャー名</param>
        protected void SetStoredQuery(string storedName)
        {
            this.CloseResource();
            this.sql = storedName;
            this.command = DbConnect.Connection.CreateCommand();
            command.Transaction = DbConnect.Transaction;
            command.CommandText = storedName;
            // Unlike SetParameterizedQuery, the command text here is a procedure name. A result
            // cursor is then bound with SetStoredRefCursorName.
            command.CommandType = CommandType.StoredProcedure;
            command.CommandTimeout = ServerLibConfig.Database.CommandTimeout;
            DbUtil.SetBindMethod(command, DbConnect);
        }


        /// <summary>
        /// 入力情報に一致するパラメータを注入する
        /// </summary>
        /// <param name="inputData">入力データ</param>
        /// <param name="parameterOperatorList">演算子付きパラメータのリスト</param>
        protected void BindParameter(InputData inputData, List<ParameterOperator> parameterOperatorList)
        {
            List<string> usedParam = new List<string>();
            foreach (ParameterOperator pOpe in parameterOperatorList)
            {
                // Each parameter ID is bound once. When the list repeats an ID, the first operator
                // for it decides how the values are bound.
                if (usedParam.Contains(pOpe.ParameterId))
                {
                    continue;
                }
                usedParam.Add(pOpe.ParameterId);
                // If the input holds no values for this ID, the loop below never runs and no
                // parameter is bound for it.
                List<object> values = inputData.GetParameterList(pOpe.ParameterId);

                for (int i = 0; i < values.Count; i++)
                {
                    object value = values[i];

                    // 演算子に依存する値注入処理
                    // 値のあるINと値のないINを区別して値を注入する
                    if (pOpe.Operator is OperatorIn || pOpe.Operator is OperatorNotIn)
                    {
                        // Every value gets a numbered name. For example, ID "dept" with values
                        // [10, 20] binds bindChar+"deptin1" and bindChar+"deptin2", which must
                        // match the placeholders the generator wrote.
                        SetParameter(bindChar + pOpe.ParameterId + "in" + (i + 1), value);
                        continue;
                    }
                    // BETWEENには値が2つ必要ないとパラメータ生成できない
                    // BETWEENの場合はA,Bを付加して値を注入する
                    else if (pOpe.Operator is OperatorBetween || pOpe.Operator is OperatorNotBetween)
                    {
                        // The check runs for each value, so a single value throws E92080 before
                        // anything is bound for this ID.
                        if (values.Count < 2)
                        {
                            throw new ListSystemException("E92080");
                        }

                        // Oracle and PostgreSQL use "bt" as the suffix and other kinds use "#".
                        // For example, on Oracle, ID "d" yields bindChar+"dbtA" for the first
                        // value.
                        string suffix = (GetDatabaseKind() == Database.Oracle || GetDatabaseKind() == Database.PostgreSQL) ? "bt" : "#";
                        // Only index 0 gets the A name. Every later value is bound under the B
                        // name.
                        SetParameter(bindChar + pOpe.ParameterId + ((i == 0) ? suffix + "A" : suffix + "B"), value);
                        continue;
                    }

                    else if (pOpe.Operator is OperatorLikeFront
                        || pOpe.Operator is OperatorLikePart
                        || pOpe.Operator is OperatorLikeRear)
                    {
                        // The cast requires a string, so LIKE parameters must be given string
                        // values or an InvalidCastException is thrown.
                        value = LikeEscape.Escape(GetDatabaseKind(), pOpe.Operator, (string)value);
                    }

                    // All other operators, including LIKE, bind only the first value under the
                    // bare ID. The break then leaves the loop, so extra values are ignored.
                    SetParameter(bindChar + pOpe.ParameterId, value);
                    break;
                }
            }
        }

        /// <summary>
        /// パラメータを注入
        /// </summary>
        /// <param name="parameterName">パラメータ名</param>
        /// <param name="value">値</param>
        protected void SetParameter(string parameterName, object value)
        {
            SetParameter(parameterName, null, value);
        }

        /// <summary>
        /// パラメータ値の型を指定してパラメータを注入
        /// </summary>
        /// <param name="parameterName">パラメータ名</param>
        /// <param name="type">値の型</param>
        /// <param name="value">値</param>
        protected void SetParameter(string parameterName, DbType? type, object value)
        {
            if (command == null)
            {
                logger.Fatal(MessageManager.GetMessage("E40012"));
                throw new ListSystemException("E40012");
            }
            // Passing a null type leaves the choice of parameter type to DbUtil.BindParameter.
            DbUtil.BindParameter(command, type, parameterName, value, logger);
        }

        /// <summary>
        /// ストアドプロシージャーに戻り値用のREF型カーソルの名前を指定する
        /// </summary>
        /// <param name="storedRefCursorName">戻り値用のカーソル名</param>
        protected void SetStoredRefCursorName(string storedRefCursorName)
        {
            if (command == null)
            {
                logger.Fatal(MessageManager.GetMessage("E40012"));
                throw new ListSystemException("E40012");
            }
            DbUtil.BindRefCursorParameter(command, storedRefCursorName, logger);
        }

        protected DbProviderFactory GetDbProviderFactory()
        {
            string registProviderName = DbUtil.GetProviderName(DbConnect.DataProvider);
            try
            {
                // DbProviderFactories.GetFactory throws ArgumentException when the provider name
                // is not registered. That exception is wrapped as an application error with the
                // provider name.
                return DbProviderFactories.GetFactory(registProviderName);
            }
            catch (ArgumentException arge)
            {
                logger.Error(MessageManager.GetMessage("E40002", registProviderName));
                throw new ListApplicationException(arge, "E40002", registProviderName);
            }
        }

        /// <summary>
        /// 実行時接続を取得
        /// </summary>
        public void SetDbConnect(DbConnectKind kind)
        {
            // Manager must be set before this is called. Any kind other than Repository or Data
            // leaves DbConnect unchanged.
            switch (kind)
            {
                case DbConnectKind.Repository:
                    this.DbConnect = Manager.GetRepositoryTransaction();
                    break;
                case DbConnectKind.Data:
                    this.DbConnect = Manager.GetDataTransaction();
                    break;
            }
        }

        /// <summary>
        /// 実行に使用したDbリソースを解放
        /// </summary>
        public override void CloseResource()
        {
            if (command != null)
            {
                // Only the command is disposed here. The connection and transaction belong to the
                // transaction manager.
                command.Dispose();
            }
        }

        /// <summary>
        /// ログ用キャッシュ文字列
        /// </summary>
        protected string GetCacheStr()
        {
            // Produces the cache state in parentheses for log lines, for example "(" + Word.Cache
            // + ")" when CacheFlg is true.
            return string.Format("({0})", CacheFlg ? Word.Cache : Word.NotCache);
        }
        #endregion
    }
}
