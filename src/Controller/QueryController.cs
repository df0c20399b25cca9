/*
 * Runs list queries for callers outside Windows and keeps the resulting runtime state until the
 * caller commits, rolls back or disposes. Each of the three public Execute methods validates the
 * input and then either sets or clears the per-query count flags. Each then goes through the
 * private Execute, which builds a fresh CommonRuntimeData, hands it to DradeLinFacade and returns
 * the container held by that object. The object is kept in the inherited common field, and Commit,
 * Rollback and Dispose act on it: they close its data object container before finishing or
 * releasing its transaction manager. Each Execute replaces common, so those later calls reach only
 * the state of the most recent run.
 */
using System;
using System.ComponentModel;
using DradeLin.Common.Log;
using DradeLin.Common.Consts.Enums;
using DradeLin.Runtime.Cybelor.Model;
using DradeLin.Runtime.Cybelor.Model.Input;
using DradeLin.Runtime.Cybelor.Model.Output;
using DradeLin.Runtime.Cybelor.Controller.Facade;
using DradeLin.Common.Exceptions;
using DradeLin.Runtime.Cybelor.Util;

namespace DradeLin.Runtime.Cybelor.Controller
{
    /// <summary>
    /// リスト呼出実行コントローラ(非Windows)
    /// </summary>
    public class QueryController : BaseController, IDisposable
    {
        /// <summary>
        /// 2重処理防止フラグ
        /// </summary>
        protected bool disposed = false;

        /// <summary>
        /// リストを呼出す
        ///  入力パラメータで指定されたリストを呼出す
        ///  プラグインの呼出しが必要な場合は自動的に呼出す
        /// </summary>
        /// <param name="inputData">リスト呼出用入力パラメータ</param>
        /// <returns>データ件数</returns>
        public int ExecuteCountQuery(InputData inputData)
        {
            logger.Info("DradeLinController#ExecuteCountQuery start");

            // リスト呼出時の共通処理
            // パラメータの不備をチェックし、デフォルト値をセット
            Validate(inputData, RuntimeExecuteType.PrintQuery, true);

            // 件数取得フラグをセット（次のExecute時に使用）
            inputData.SetQueryCount(inputData.QueryIdList[0], true);

            // リストの呼出
            DataObjectContainer objectContainer = Execute(inputData, true);

            logger.Info("DradeLinController#ExecuteCountQuery end");

            // 件数を返却
            // 件数取得は必ず単一のクエリなのでQueryIdListの先頭を参照
            object value = objectContainer.GetDataObject(inputData.QueryIdList[0]).GetData(0, 0);
            // The count comes back as whatever type the data provider boxed into cell (0,0), so it
            // is narrowed per type. For example, 42m becomes 42 through Decimal.ToInt32, which
            // drops any fraction and throws OverflowException outside the int range.
            if (value is Decimal)
            {
                return Decimal.ToInt32((Decimal)value);
            }
            else if (value is Int64)
            {
                // The checked cast throws OverflowException for counts above int.MaxValue, such as
                // 3000000000L, instead of wrapping to a negative number.
                return checked((int)(Int64)value);
            }
            else
            {
                // Any other boxed type is unboxed directly as int, so a value boxed as a different
                // type, such as Int16 or Double, throws InvalidCastException here.
                return (int)value;
            }
        }

        /// <summary>
        /// リストを呼出す
        /// 入力パラメータで指定されたリストを呼出す
        /// プラグインの呼出しが必要な場合は自動的に呼出す
        /// </summary>
        /// <param name="inputData">リスト呼出用入力パラメータ</param>
        /// <param name="cache">キャッシュパラメータ</param>
        /// <returns>データオブジェクト</returns>
        public DataObject ExecuteQuery(InputData inputData, bool cache = true)
        {
            logger.Info("DradeLinController#ExecuteQuery start");

            // リスト呼出時の共通処理
            // パラメータの不備をチェックし、デフォルト値をセット
            Validate(inputData, RuntimeExecuteType.PrintQuery, true);

            // 件数取得フラグをクリア（先頭要素である検索を対象としているため）
            ClearCountQuery(inputData);
            
            // リストの呼出
            DataObjectContainer objectContainer = Execute(inputData, cache);

            // Only the data object of the first ID in QueryIdList is returned, even when the list
            // holds more; ExecuteQueries returns the whole container instead.
            logger.Info("DradeLinController#ExecuteQuery end");

            // データオブジェクトを返却
            return objectContainer.GetDataObject(inputData.QueryIdList[0]);
        }

        /// <summary>
        /// リストを呼出す
        /// 入力パラメータで指定されたリストを呼出す
        /// プラグインの呼出しが必要な場合は自動的に呼出す
        /// </summary>
        /// <param name="inputData">リスト呼出用入力パラメータ</param>
        /// <param name="cache">キャッシュパラメータ</param>
        /// <returns>データオブジェクトコンテナ</returns>
        public DataObjectContainer ExecuteQueries(InputData inputData, bool cache = true)
        {
            // Same flow as ExecuteQuery, except that Validate receives false and the caller gets
            // the full container rather than a single data object.
            logger.Info("DradeLinController#ExecuteQuerys start");

            // リスト呼出時の共通処理
            // パラメータの不備をチェックし、デフォルト値をセット
            Validate(inputData, RuntimeExecuteType.PrintQuery, false);

            // 件数取得フラグをクリア
            ClearCountQuery(inputData);
            
            // リストの呼出
            DataObjectContainer objectContainer = Execute(inputData, cache);
            
            logger.Info("DradeLinController#ExecuteQuerys end");
            
            // データオブジェクトコンテナを返却
            return objectContainer;
        }

        /// <summary>
        /// 件数取得フラグをクリア
        /// </summary>
        /// <param name="inputData">リスト呼出用入力パラメータ</param>
        private void ClearCountQuery(InputData inputData)
        {
            // 件数取得フラグをクリア
            foreach (string queryId in inputData.QueryIdList)
            {
                // IDs in QueryIdList that have no entry in QueryInfoDic are skipped silently
                // rather than raising an error.
                if (inputData.QueryInfoDic.ContainsKey(queryId))
                {
                    QueryInfo queryInfo = inputData.QueryInfoDic[queryId];
                    // ExecuteCountQuery sets this flag on the same InputData object, so reusing
                    // that object for a normal query would carry the count flag into the next
                    // Execute without this reset.
                    queryInfo.CountQuery = false;
                }
            }
        }
 
        /// <summary>
        /// リストを呼出す
        /// 入力パラメータで指定されたリストを呼出す
        /// プラグインの呼出しが必要な場合は自動的に呼出す
        /// </summary>
        /// <param name="inputData">リスト呼出用入力パラメータ</param>
        /// <param name="cache">キャッシュパラメータ</param>
        /// <returns>データオブジェクトコンテナ</returns>
        private DataObjectContainer Execute(InputData inputData, bool cache)
        {
            // リスト呼出用共有データ構造を生成
            this.common = new CommonRuntimeData(inputData);

            // リスト呼出
            try
            {
                // リストファサードを生成
                DradeLinFacade facade = new DradeLinFacade(this.common);

                // クエリー持込実行
                facade.ExecuteQuery(inputData, cache);
            }
            catch (Exception e)
            {
                // Every failure is logged first. Only exceptions outside the BaseListException and
                // LicenseException types are then wrapped as ListSystemException with code E99006,
                // built from the original exception.
                logger.Info("QueryController#Execute abort");

                // System要因はリソース作成して、システム例外として送出
                logger.Log(e);
                if (!(e is BaseListException) && !(e is LicenseException))
                {
                    throw new ListSystemException(e, "E99006");
                }
                // throw; rethrows list and license exceptions unchanged and keeps their original
                // stack trace.
                throw;
            }

            // The result is read from the same CommonRuntimeData the facade was constructed with,
            // not from the facade itself.
            return common.DataObjectContainer;
        }

        /// <summary>
        /// コミット処理
        /// </summary>
        public void Commit()
        {
            // データオブジェクトコンテナのクローズ
            if (common.DataObjectContainer != null)
            {
                // The container is closed before the commit. Each step is skipped when its object
                // is null, so a run without a transaction manager still closes its container.
                common.DataObjectContainer.Close();
            }

            // トランザクションを管理しているマネージャーにコミット処理委譲
            if (common.QueryTranscationManager != null)
            {
                // The commit covers every connection kind through DbConnectKind.All, not only the
                // data connection.
                common.QueryTranscationManager.Commit(DbConnectKind.All);
            }
        }

        /// <summary>
        /// ロールバック処理
        /// </summary>
        public void Rollback()
        {
            // データオブジェクトコンテナのクローズ
            if (common.DataObjectContainer != null)
            {
                // Same order as Commit: close the container first, then end the transaction.
                common.DataObjectContainer.Close();
            }

            // トランザクションを管理しているマネージャーにロールバック処理委譲
            if (common.QueryTranscationManager != null)
            {
                // Rolls back every connection kind through DbConnectKind.All.
                common.QueryTranscationManager.Rollback(DbConnectKind.All);
            }
        }

        /// <summary>
        /// 開放処理
        /// </summary>
        public void Dispose()
        {
            // 非WindowsのリストコントローラはIDisposableのインターフェースをこのDisposeメソッド
            // で実装する。この処理は手動でユーザコードから確実にクローズしてもらうためのもの。
            this.Dispose(true);
            // ファイナライザの呼出しを抑止
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// 親クラスでの開放処理
        /// </summary>
        /// <param name="disposing">処理中のフラグ</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                // Managed objects are touched only when disposing is true. The finalizer passes
                // false because by then the container and manager may already have been finalized
                // themselves.
                if (disposing)
                {
                    if (common != null)
                    {
                        // データオブジェクトコンテナのクローズ
                        if (common.DataObjectContainer != null)
                        {
                            // The container is closed here as well, so a caller that disposes
                            // without committing or rolling back still releases it.
                            common.DataObjectContainer.Close();
                        }

                        // トランザクションを管理しているマネージャー開放
                        // IDisposableで多重開放状態にならないよう、トランザクションを管理する
                        // ランタイム共通トランザクションマネージャでは、2重Disposeを防止する仕組みをもっているので使われるアプリ用側では考慮する必要はない。
                        if (common.QueryTranscationManager != null)
                        {
                            common.QueryTranscationManager.Dispose();
                        }
                    }
                }
            }
            // The flag is set even on the finalizer path, so any later Dispose() call does
            // nothing.
            this.disposed = true;
        }

        /// <summary>
        /// ファイナライザ
        /// </summary>
        ~QueryController()
        {
            // Runs only if Dispose() was never called, because that call suppresses finalization;
            // with false it releases no managed objects.
            this.Dispose(false);
        }
    }
}
