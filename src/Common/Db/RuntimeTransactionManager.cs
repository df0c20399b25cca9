/*
 * Manages the two database connections used at runtime, one for the report repository and one for
 * report data, each held in its own ConnectionManager slot. The constructor picks the connection
 * settings from the input data. Begin then creates or reuses a manager for one kind, and Commit,
 * Rollback and Dispose act on one or both slots. When IsSameDbConnect finds that both kinds point
 * at the same database, the second Begin copies the first slot's manager into its own slot, so
 * both fields reference one object. Begin must run before Commit, Rollback or the getters do
 * anything, since both slots start null.
 */
using System;
using System.Linq;

using DradeLin.Common.Resources;
using DradeLin.Common.Configuration;
using DradeLin.Common.Consts;
using DradeLin.Common.Consts.Enums;
using DradeLin.Common.Db;
using DradeLin.Common.Exceptions;
using DradeLin.Common.Util.Db;
using DradeLin.Runtime.Cybelor.Model;

namespace DradeLin.Runtime.Cybelor.Common.Db
{
    /// <summary>
    /// ※ 専門用語つき
    ///   書き出し接続
    ///     帳票リポジトリ書き出し
    ///     データ書き出し
    /// </summary>
    public class RuntimeTransactionManager : IDisposable
    {

        /// <summary>
        /// 帳票リポジトリ用接続管理情報
        /// </summary>
        private ConnectionManager RepositoryTransaction = null;

        /// <summary>
        /// データ用接続管理情報
        /// </summary>
        private ConnectionManager DataTransaction = null;

        /// <summary>
        /// リポジトリ用DBトランザクション外部指定フラグ
        /// </summary>
        public bool UseRepositoryDb { get; set; }

        //基本情報
        private CommonRuntimeData common;

        //DB接続管理
        private DbConnect repositoryDbConnect;

        //データ用DB接続管理
        private DbConnect dataDbConnect;

        /// <summary>
        /// ロガー
        /// </summary>
        private DradeLin.Common.Log.ILogger logger = DradeLin.Common.Log.LoggerFactory.GetLogger(typeof(RuntimeTransactionManager).FullName,false);


        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="common"></param>
        /// <param name="execDb">接続実行有無(実行：true、実行しない：false、デフォルト：実行)</param>
        public RuntimeTransactionManager(CommonRuntimeData common, bool execDb = true)
        {
            // A null input connection leaves the field null. GetDbConnect and IsSameDbConnect then
            // take the settings from a connection ID or from the project configuration instead.
            if (common.InputData.RepositoryDbConnect != null)
            {
                // With execDb false, the NoConnectDbConnect variant of the input settings is kept
                // instead of the settings themselves.
                repositoryDbConnect = execDb ? common.InputData.RepositoryDbConnect : common.InputData.RepositoryDbConnect.NoConnectDbConnect;
            }

            if (common.InputData.DataDbConnect != null)
            {
                dataDbConnect = execDb ? common.InputData.DataDbConnect : common.InputData.DataDbConnect.NoConnectDbConnect;
            }
            // The runtime data is kept because later methods read the report repository list and
            // the IsGenerateReport flag from it.
            this.common = common;
            
        }

        /// <summary>
        /// 接続開始
        /// </summary>
        /// <param name="dbKind"></param>
        public void Begin(DbConnectKind dbKind)
        {

            // Only ListApplicationException is wrapped, as a system error with code E40001; any
            // other exception passes through unchanged.
            try
            {
                // 帳票リポジトリのデータベースコネクション使用
                if (DbConnectKind.Repository == dbKind)
                {
                    //データソースクエリ用の接続があり、接続先が帳票リポジトリと同じ場合、同じ接続を利用して処理を終了する
                    if (null != DataTransaction && IsSameDbConnect())
                    {
                        // Sharing the instance means no second connection or transaction is
                        // opened. Commit, Rollback and Dispose detect the sharing by reference
                        // equality between the two slots.
                        RepositoryTransaction = DataTransaction;
                        this.logger.Debug(MessageManager.GetMessage("I00203"));
                        return;
                    }

                    //リポジトリ接続生成
                    RepositoryTransaction = this.CreateRepositoryTransactionManager();
                    // The factory returns null for a shared repository that is not used; the slot
                    // then stays null and Begin does nothing more.
                    if (null != RepositoryTransaction)
                    {
                        RepositoryTransaction.Begin();
                    }
                }
                else
                {
                    //リポジトリ用の接続があり、接続先がデータと同じ場合、同じ接続を利用して処理を終了する
                    if (null != RepositoryTransaction && IsSameDbConnect())
                    {
                        // Mirror of the repository case: the data slot reuses the repository
                        // manager instead of opening a second connection.
                        DataTransaction = RepositoryTransaction;
                        this.logger.Debug(MessageManager.GetMessage("I00204"));
                        return;
                    }

                    // データソースのデータベースコネクション使用
                    DataTransaction = this.CreateDataTransactionManager();
                    // Null here means a report is being generated with no update flag and no
                    // database data source, so no data connection is opened.
                    if (null != DataTransaction)
                    {
                        DataTransaction.Begin();
                    }
                }

            }
            catch(ListApplicationException ex)
            {
                throw new ListSystemException(ex, "E40001");
            }

        }


        /// <summary>
        /// Builds the repository manager from the repository settings alone, with no report
        /// definition connection ID to fall back on. It returns null only when UseRepositoryDb is
        /// false and the first project entry in the project configuration has the Shared repository
        /// management type.
        /// </summary>
        private ConnectionManager CreateRepositoryTransactionManager()
        {
            // 使用しない場合は、共有の場合は、nullを返す
            if (!this.UseRepositoryDb && ProjectConfigManager.GetProjectConfig().ProjectInfo[0].RepositoryManageType == RepositoryManageType.Shared)
            {
                return null;
            }
            ConnectionManager conn = this.GetDbConnect(repositoryDbConnect,null);
            // The label records which kind of connection this manager serves.
            conn.InfoStr = Word.Repository;
            return conn;
        }

        /// <summary>
        /// Builds the data manager, falling back to the connection ID of the first report
        /// definition when no data connection settings were given.
        /// </summary>
        private ConnectionManager CreateDataTransactionManager()
        {
            // 帳票生成時にクエリを発行する予定が無い場合は、トランザクションを生成しない
            if (common.IsGenerateReport && !GetQueryUse()) return null;

            // 帳票定義のDB接続IDも渡して接続を取得する
            var conn = this.GetDbConnect(dataDbConnect,GetReportDefDbConnectId());
            conn.InfoStr = Word.Data;
            return conn;
        }

        /// <summary>
        /// Reads the connection ID from the first basic row of the first report in the repository
        /// list. It returns null when the list is empty or that ID is null or empty.
        /// </summary>
        private string GetReportDefDbConnectId()
        {
            if (common.RepositoryData.ReportRepositoryList.Count > 0 
                && !string.IsNullOrEmpty(common.RepositoryData.ReportRepositoryList[0].Basical[0].DBConnectId))
            {
                return common.RepositoryData.ReportRepositoryList[0].Basical[0].DBConnectId;
            }
            return null;
        }

        /// <summary>
        /// Commits the chosen kind; the default None commits both. Only TransactionManager
        /// instances are committed, because a plain ConnectionManager wraps an external connection
        /// without an internal transaction. When both slots hold the same object, the repository
        /// commit returns early, so the shared transaction is committed once.
        /// Commit(DbConnectKind.Data) skips the repository block and commits the data slot even
        /// when it is shared.
        /// </summary>
        public void Commit(DbConnectKind kind = DbConnectKind.None)
        {
            try
            {
                if (kind != DbConnectKind.Data)
                {
                    //リポジトリ用DB接続処理
                    if (null != RepositoryTransaction && RepositoryTransaction is TransactionManager)
                    {
                        ((TransactionManager)RepositoryTransaction).Commit();

                        //リポジトリ用DB接続がデータ用DB接続と同じ場合
                        if (RepositoryTransaction == DataTransaction)
                        {
                            return;
                        }
                    }
                }

                //データ用DB接続処理
                if (kind != DbConnectKind.Repository)
                {
                    if (null != DataTransaction && DataTransaction is TransactionManager)
                    {
                        ((TransactionManager)DataTransaction).Commit();
                    }
                }
            }
            catch (ListApplicationException ex)
            {
                // Commit failures are wrapped with code E40003.
                throw new ListSystemException(ex, "E40003");
            }
        }

        /// <summary>
        /// Rolls back the same way Commit commits: same kind selection, same TransactionManager
        /// check and same early return for a shared manager. Failures become code E40004.
        /// </summary>
        public void Rollback(DbConnectKind kind = DbConnectKind.None)
        {
            try
            {
                if (kind != DbConnectKind.Data)
                {
                    //リポジトリ用DB接続処理
                    if (null != RepositoryTransaction && RepositoryTransaction is TransactionManager)
                    {
                        ((TransactionManager)RepositoryTransaction).Rollback();

                        //リポジトリ用DB接続がデータ用DB接続と同じ場合
                        if (RepositoryTransaction == DataTransaction)
                        {
                            return;
                        }
                    }
                }

                //データ用DB接続処理
                if (kind != DbConnectKind.Repository)
                {
                    if (null != DataTransaction && DataTransaction is TransactionManager)
                    {
                        ((TransactionManager)DataTransaction).Rollback();
                    }
                }
            }
            catch (ListApplicationException ex)
            {
                throw new ListSystemException(ex, "E40004");
            }
        }

        /// <summary>
        /// 帳票リポジトリの更新フラグ、またはクエリのデータソースがあるかを判定する
        /// ※データ用接続を生成するかどうかの判定に使用する
        /// </summary>
        /// <returns></returns>
        private bool GetQueryUse()
        {
            // Returns true at the first report that has the update flag set in its first basic
            // row, or that has any data source of type Database; an empty list yields false.
            // Example: with two reports, where the first has no flag and no database source and
            // the second has a Database source, the method returns true on the second iteration.
            foreach (var reportRepo in this.common.RepositoryData.ReportRepositoryList)
            {
                if (reportRepo.Basical[0].FlgUpdateFlg)
                {
                    return true;
                }
                var data = reportRepo.DataSource.FirstOrDefault(r => r.DataSourceType == DataSourceType.Database);
                if (data != null)
                {
                    return true;
                }
            }
            

            return false;
        }

        /// <summary>
        /// DB接続を取得する
        /// </summary>
        /// <param name="dbConnect"></param>
        /// <param name="dbConnectId"></param>
        /// <returns></returns>
        private ConnectionManager GetDbConnect(DbConnect dbConnect,string dbConnectId)
        {
            // Resolution order: injected settings come first, replaced by a runtime lookup when
            // they carry a connection ID. Otherwise the given ID is looked up. If neither applies,
            // connInfo stays null.
            DbConnect connInfo = null;

            if (dbConnect != null)
            {
                // DB接続管理が注入済みの場合はそちらを優先
                connInfo = dbConnect;
                if (!string.IsNullOrEmpty(connInfo.DbConnectId))
                {
                    // DB接続IDがセットされている場合はその接続IDから情報を取得する
                    connInfo = DbUtil.GetDbConnectForRuntime(connInfo.DbConnectId);
                }
            }
            else if (!string.IsNullOrEmpty(dbConnectId))
            {
                // DB接続IDがセットされている場合はその接続IDから情報を取得する
                connInfo = DbUtil.GetDbConnectForRuntime(dbConnectId);
            }

            // An external connection without an external transaction gets a plain
            // ConnectionManager, which Commit and Rollback skip. Every other case, including null
            // settings or settings that already carry a transaction, gets a TransactionManager.
            if (connInfo != null
                && connInfo.Connection != null
                && connInfo.Transaction == null)
            {
                //外部接続が設定され外部トランザクションが設定されていない場合
                return new ConnectionManager(connInfo);

            }
            else
            {

                //その他の場合は内部でトランザクションを生成する
                return new TransactionManager(connInfo);
            }
        }



        /// <summary>
        /// 帳票リポジトリ用データベース接続情報と、データ用データベース接続情報が
        /// 同一であるかを判定する
        /// </summary>
        /// <returns></returns>
        public bool IsSameDbConnect()
        {
            // The checks run in order and the first one that decides wins: both sides unset, same
            // connection object, same connection string, connection IDs, then the project's
            // default connection ID.
            string reportDefConnId = GetReportDefDbConnectId();

            // どちらもnullの場合には同一とする
            // 帳票リポジトリとデータがnullの場合は、プロジェクト設定から取得することを想定
            if (this.repositoryDbConnect == null && this.dataDbConnect == null && string.IsNullOrEmpty(reportDefConnId))
            {
                // No repository settings, no data settings and no report definition ID means both
                // sides fall back to the same project settings.
                return true;
            }

            //外部接続情報がどちらもあり、かつ接続先のコネクションが同一の場合は同一とする
            if (this.repositoryDbConnect != null 
                && this.dataDbConnect != null 
                && repositoryDbConnect.Connection != null 
                && dataDbConnect.Connection != null 
                && repositoryDbConnect.Connection == dataDbConnect.Connection)
            {
                return true;
            }

            //外部接続情報がどちらもあり、かつ接続文字列が同一の場合は同一とする
            if (this.repositoryDbConnect != null 
                && this.dataDbConnect != null 
                && !string.IsNullOrEmpty(this.repositoryDbConnect.ConnectionString) 
                && !string.IsNullOrEmpty(this.dataDbConnect.ConnectionString)
                && this.repositoryDbConnect.ConnectionString == this.dataDbConnect.ConnectionString)
            {
                return true;
            }

            #region 接続ID判定

            //リポジトリ側に接続IDがあれば接続ID判定を行う
            string repositoryDbConnectId = (this.repositoryDbConnect != null) ? this.repositoryDbConnect.DbConnectId : null;

            // Example: repository ID "A" with data ID "B" returns false at once, without reaching
            // the default check. Repository ID "A" with no data ID and report definition ID "A"
            // returns true. If neither of the other IDs is present, evaluation continues to the
            // default connection.
            if (!string.IsNullOrEmpty(repositoryDbConnectId))
            {
                //データ接続文字列が設定されていて、、、
                if (dataDbConnect != null && !string.IsNullOrEmpty(dataDbConnect.DbConnectId))
                {
                    //接続IDが同じか
                    return repositoryDbConnectId == dataDbConnect.DbConnectId;
                }
                else if (!string.IsNullOrEmpty(reportDefConnId))
                {
                    //外部接続情報が設定されていない、かつ帳票定義に接続IDがある
                    //定義側に指定があるならリポジトリ側と比較
                    return repositoryDbConnectId == reportDefConnId;
                }
            }
            #endregion

            //リポジトリの接続文字列は設定されていないケースで、
            //プロジェクト設定上のデフォルトの接続文字列にデータ接続文字列と同じ接続IDが存在しているか判定した場合には同一とする
            DradeLin.Common.DataModel.ProjectConfig.DbConnectInfoRow defDbConnInfo = ProjectConfigManager.GetDefaultDbConnectionInfo();

            // Past this point, only a non-empty default connection ID from the project
            // configuration can make the two sides equal.
            if (defDbConnInfo != null && !string.IsNullOrEmpty(defDbConnInfo.DbConnectId))
            {
                //帳票リポジトリの接続文字列が未設定、かつプロジェクト設定から取得した接続情報がデータ接続文字列と一致するとき
                if(this.repositoryDbConnect == null)
                {
                    if (dataDbConnect != null && !string.IsNullOrEmpty(dataDbConnect.DbConnectId))
                    { 
                        return defDbConnInfo.DbConnectId == dataDbConnect.DbConnectId;
                    }
                    else if (!string.IsNullOrEmpty(reportDefConnId))
                    {
                        //定義側に指定があるならリポジトリ側と比較
                        return defDbConnInfo.DbConnectId == reportDefConnId;
                    }
                }

                //データ接続文字列が未設定、かつ帳票定義に接続IDが未設定、かつ、プロジェクト設定から取得した接続情報がリポジトリ接続文字列と一致するとき
                if (null == this.dataDbConnect && string.IsNullOrEmpty(reportDefConnId) && this.repositoryDbConnect != null)
                {
                    // Repository settings are given while data settings and the report definition
                    // ID are absent, so the data side uses the default. Equality then depends on
                    // the repository ID matching the default ID.
                    return defDbConnInfo.DbConnectId == this.repositoryDbConnect.DbConnectId;
                }
            }

            // Any combination not matched above, such as differing connection strings with no IDs,
            // counts as two different connections.
            return false;
        }


        /// <summary>
        /// Disposes the chosen kind. When both slots share one manager, a call that includes
        /// Repository returns after disposing it through the repository slot. The slots are not
        /// cleared afterwards.
        /// </summary>
        public void Dispose(DbConnectKind kind)
        {
            if (kind != DbConnectKind.Data)
            {
                if (null != RepositoryTransaction)
                {
                    RepositoryTransaction.Dispose();

                    //リポジトリ用DB接続がデータ用DB接続と同じ場合
                    if (RepositoryTransaction == DataTransaction)
                    {
                        return;
                    }
                }

            }

            //データ用DB接続処理
            if (kind != DbConnectKind.Repository)
            {
                if (null != DataTransaction)
                {
                    DataTransaction.Dispose();
                }

            }
        }
        /// <summary>
        /// Makes one call per kind, so the early return inside the repository call does not stop
        /// the data call from running.
        /// </summary>
        public void Dispose()
        {
            Dispose(DbConnectKind.Repository);
            Dispose(DbConnectKind.Data);
        }

        /// <summary>
        /// リポジトリ用トランザクション情報が外部指定のトランザクション情報かどうか判定する
        /// </summary>
        /// <returns></returns>
        public bool IsOuterRepositoryTransaction()
        {
            // True only after Begin has created a repository manager whose OuterConnectionFlg is
            // set.
            return RepositoryTransaction != null && RepositoryTransaction.OuterConnectionFlg;
        }

        /// <summary>
        /// Returns the connection settings of the current repository manager, or null before Begin
        /// or when no manager was created.
        /// </summary>
        public DbConnect GetRepositoryTransaction()
        {
            if (RepositoryTransaction == null) return null;
            return RepositoryTransaction.DbConnect;
        }

        /// <summary>
        /// Same as the repository getter, for the data slot; a shared manager yields the same
        /// settings from both getters.
        /// </summary>
        public DbConnect GetDataTransaction()
        {
            if (DataTransaction == null) return null;

            return DataTransaction.DbConnect;
        }
    }
}
