/*
 * Gives callers one entry point for repository data: the printer master lookup, the list output
 * data search, and list output data deletion. One of the SetDbConnect/SetDbconnect overloads must
 * first store a connection in the shared dbConnect field. Every data method then builds a new
 * RepositoryAccessFacade over that field, so a later setter call changes what the following calls
 * use. Each data method logs start, then end or abort. Exceptions already derived from
 * BaseListException pass through unchanged, while any other exception is wrapped in
 * ListSystemException with code E99006. The narrower SearchListOutputData overloads only build a
 * ListOutputDataCondition and forward it to the condition overload.
 */
using System;
using System.Collections.Generic;
using System.Data;
using DradeLin.Common;
using DradeLin.Common.Consts.Enums;
using DradeLin.Common.Db;
using DradeLin.Common.Exceptions;
using DradeLin.Common.Model;
using DradeLin.Common.Resources;
using DradeLin.Runtime.Cybelor.Controller.Facade;
using DradeLin.Runtime.Cybelor.Model.Input;
using DradeLin.Runtime.Cybelor.Model.Output;
using DradeLin.Runtime.Cybelor.Util;

namespace DradeLin.Runtime.Cybelor.Controller {

    /// <summary>リポジトリアクセスコントローラクラス</summary>
    public class RepositoryAccessController : BaseController {

        // Db接続クラス
        private DbConnect dbConnect;

        #region publicメソッド

        /// <summary>
        /// DB接続情報設定
        /// </summary>
        /// <param name="connection">コネクション</param>
        public void SetDbConnect(IDbConnection connection) {
            // Passes a null transaction, so the connection is used without a caller transaction; a
            // null connection is still rejected by the overload it calls.
            this.SetDbConnect(null, connection);
        }

        /// <summary>
        /// DB接続情報設定
        /// </summary>
        /// <param name="dataProvider">外部データプロバイダ</param>
        /// <param name="connectionString">コネクションストリング</param>
        public void SetDbConnect(DataProvider dataProvider, string connectionString) {
            // Unlike the connection overloads, neither argument is checked here, and both go to
            // DbConnect as given.
            dbConnect = new DbConnect(dataProvider, connectionString);
        }

        /// <summary>
        /// DB接続情報設定
        /// </summary>
        /// <param name="transaction">トランザクション</param>
        /// <param name="connection">コネクション</param>
        public void SetDbConnect(IDbTransaction transaction, IDbConnection connection) {
            // The check runs before dbConnect is replaced, so a refused call leaves any earlier
            // setting in place.
            if (connection == null) {
                throw new ArgumentException(MessageManager.GetMessage("E20036", Word.Connection));
            }
            dbConnect = new DbConnect(transaction, connection);
        }

        /// <summary>
        /// DBコネクト設定
        /// </summary>
        /// <param name="dbConnect">DBコネクト</param>
        public void SetDbconnect(DbConnect dbConnect) {
            // Stores the given object with no null check, so a null here reaches the facades built
            // by later data calls.
            this.dbConnect = dbConnect;
        }

        /// <summary>
        /// プリンターマスタ取得処理
        /// </summary>
        /// <param name="reportId">レポートID</param>
        /// <param name="printDiv">印刷区分</param>
        /// <returns>
        /// 処理結果<br />
        /// プリンタマスタの値（取得件数が0件の場合、空のリストを返す）
        /// </returns>
        /// <exception cref="System.ArgumentException">パラメータがは入力値に異常があります</exception>
        /// <exception cref="DradeLin.Common.Exceptions.ListSystemException">システムエラー</exception>
        public List<PrinterMasterData> GetPrinterMaster(string reportId, PrintDiv? printDiv = null) {

            logger.Info("RepositoryAccessController#GetPrinterMaster start");

            // This check sits outside the try block, so the ArgumentException reaches the caller
            // unwrapped rather than becoming E99006; a null printDiv is passed on unchanged.
            if (string.IsNullOrEmpty(reportId)) {
                throw new ArgumentException(MessageManager.GetMessage("E20036", Word.ReportId));
            }

            List<PrinterMasterData> result;
            try {

                // A new facade per call always reads the current dbConnect, so a SetDbConnect made
                // between calls takes effect on the next one.
                RepositoryAccessFacade facade = new RepositoryAccessFacade(dbConnect);
                result = facade.GetPrinterMaster(reportId, printDiv);

            } catch (Exception e) {
                logger.Info("RepositoryAccessController#GetPrinterMaster abort");
                logger.Log(e);
                // Errors the library already classifies pass through; anything else, such as a raw
                // database error, is replaced by ListSystemException E99006 built from the
                // original exception.
                if (!(e is BaseListException)) {
                    throw new ListSystemException(e, "E99006");
                }
                // A bare throw keeps the original stack trace of the BaseListException.
                throw;
            }

            logger.Info("RepositoryAccessController#GetPrinterMaster end");
            return result;
        }

        /// <summary>
        /// リストアウトプットデータ取得処理
        /// </summary>
        /// <param name="requestId">リクエストID</param>
        /// <param name="printerId">プリンタID</param>
        /// <returns>
        /// 処理結果<br />
        /// リストアウトプットデータマスタの値（取得件数が0件の場合、空のリストを返す）
        /// </returns>
        /// <exception cref="System.ArgumentException">パラメータがは入力値に異常があります</exception>
        /// <exception cref="DradeLin.Common.Exceptions.ListSystemException">システムエラー</exception>
        public List<ListOutputData> SearchListOutputData(string requestId, string printerId) {

            // Only RequestId and PrinterId are set; every other condition field keeps its default
            // value.
            return this.SearchListOutputData(new ListOutputDataCondition {
                RequestId = requestId, PrinterId = printerId
            });
        }

        /// <summary>
        /// リストアウトプットデータ取得処理
        /// </summary>
        /// <param name="requestId">リクエストID</param>
        /// <param name="printDiv">印刷区分</param>
        /// <returns>
        /// 処理結果<br />
        /// リストアウトプットデータマスタの値（取得件数が0件の場合、空のリストを返す）
        /// </returns>
        /// <exception cref="System.ArgumentException">パラメータがは入力値に異常があります</exception>
        /// <exception cref="DradeLin.Common.Exceptions.ListSystemException">システムエラー</exception>
        public List<ListOutputData> SearchListOutputData(string requestId, PrintDiv printDiv) {

            // Here printDiv is required, unlike the optional printDiv of GetPrinterMaster, and no
            // printer ID is set.
            return this.SearchListOutputData(new ListOutputDataCondition {
                RequestId = requestId, PrintDiv = printDiv
            });
        }

        /// <summary>
        /// リストアウトプットデータ取得処理
        /// </summary>
        /// <param name="requestId">リクエストID</param>
        /// <returns>
        /// 処理結果<br />
        /// リストアウトプットデータマスタの値（取得件数が0件の場合、空のリストを返す）
        /// </returns>
        /// <exception cref="System.ArgumentException">パラメータがは入力値に異常があります</exception>
        /// <exception cref="DradeLin.Common.Exceptions.ListSystemException">システムエラー</exception>
        public List<ListOutputData> SearchListOutputData(string requestId) {

            // Only RequestId is set, leaving PrinterId and PrintDiv at their defaults in the
            // condition.
            return this.SearchListOutputData(new ListOutputDataCondition {
                RequestId = requestId
            });
        }

        /// <summary>
        /// リストアウトプットデータ取得処理
        /// </summary>
        /// <param name="condition">レポート検索条件</param>
        /// <returns>
        /// 処理結果<br />
        /// リストアウトプットデータマスタの値（取得件数が0件の場合、空のリストを返す）
        /// </returns>
        /// <exception cref="System.ArgumentException">パラメータがは入力値に異常があります</exception>
        /// <exception cref="DradeLin.Common.Exceptions.ListSystemException">システムエラー</exception>
        public List<ListOutputData> SearchListOutputData(ListOutputDataCondition condition) {

            // The controller makes no argument check here, so the condition, even null, goes to
            // the facade as given; failures are mapped as in GetPrinterMaster.
            logger.Info("RepositoryAccessController#SearchListOutputData start");

            List<ListOutputData> result;
            try {

                RepositoryAccessFacade facade = new RepositoryAccessFacade(dbConnect);
                result = facade.GetListOutputData(condition);

            } catch (Exception e) {
                logger.Info("RepositoryAccessController#SearchListOutputData abort");
                logger.Log(e);
                if (!(e is BaseListException)) {
                    throw new ListSystemException(e, "E99006");
                }
                throw;
            }

            logger.Info("RepositoryAccessController#SearchListOutputData end");
            return result;
        }

        /// <summary>
        /// リストアウトプットデータ削除
        /// </summary>
        /// <param name="condition">レポート検索条件</param>
        /// <param name="physical">物理削除（false:論理削除、true:物理削除）</param>
        /// <returns>処理件数</returns>
        public int DeleteListOutputData(ListOutputDataCondition condition, bool physical = true) {

            logger.Info("RepositoryAccessController#DeleteListOutputData start");

            int result = 0;
            try {

                RepositoryAccessFacade facade = new RepositoryAccessFacade(dbConnect);
                // physical defaults to true, so a caller that omits it gets a physical delete, and
                // false asks for a logical one; the returned count is whatever the facade reports.
                result = facade.DeleteListOutputData(condition, physical);

            } catch (Exception e) {
                logger.Info("RepositoryAccessController#DeleteListOutputData abort");
                logger.Log(e);
                // Same mapping as the read methods: only non-BaseListException failures become
                // E99006, so callers can catch one family of exceptions for all three operations.
                if (!(e is BaseListException)) {
                    throw new ListSystemException(e, "E99006");
                }
                throw;
            }

            logger.Info("RepositoryAccessController#DeleteListOutputData end");
            return result;
        }
        #endregion publicメソッド
    }
}
