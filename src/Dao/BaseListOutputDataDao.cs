/*
 * Reads and writes rows of LB_LIST_OUTPUT_DATA, one row per print entry of a request, keyed by
 * project, request ID and sequence number. Each public operation builds its SQL through a virtual
 * Get-Sql method whose {0} placeholders String.Format turns into bindChar, binds named values that
 * must match those placeholders, and runs the command on the DbConnect connection. InsertUpdate
 * pairs each PrintInfo with its OutputData, folds the pair into a ResultInfo and then inserts or
 * updates one row. The configured category columns are placed by position, so the select order and
 * the read order of CreateListOutputData must stay in step.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text;
using DradeLin.Common.Consts.Enums;
using DradeLin.Common.Data;
using DradeLin.Common.Db;
using DradeLin.Common.Exceptions;
using DradeLin.Common.Configuration;
using DradeLin.Common.Configuration.Server;
using DradeLin.Common.Resources;
using DradeLin.Common.Dao;
using DradeLin.Common.Util.Db;
using DradeLin.Common.Log;
using DradeLin.Runtime.Cybelor.Model;
using DradeLin.Runtime.Cybelor.Model.Input;
using DradeLin.Runtime.Cybelor.Model.Output;
using DradeLin.Runtime.Cybelor.Util;

namespace DradeLin.Runtime.Cybelor.Dao
{
    /// <summary>
    /// 帳票出力情報Daoの抽象クラスです。
    /// </summary>
    public abstract class BaseListOutputDataDao : BaseDao
    {
        #region protected

        /// <summary>
        /// 分類のカラムIDリスト
        /// </summary>
        protected List<string> categoryColumnIdList;

        #endregion protected

        #region private

        /// <summary>ロガー</summary>
        private ILogger logger = LoggerFactory.GetLogger(typeof(BaseListOutputDataDao).FullName);

        #endregion private

        #region constructor

        /// <summary>
        /// データベース
        /// データベースコネクション
        /// OWFデータベースコネクションを指定して、BaseListOutputDataDaoを初期化します。
        /// </summary>
        /// <param name="database">データベース種別</param>
        /// <param name="dbConnect">データベースコネクション</param>
        public BaseListOutputDataDao(Database database, DbConnect dbConnect) : base(database, dbConnect)
        {
            baseLogger = logger;
            // The SQL builders index this list at 0 to 3 directly, so the configured list must
            // hold at least four column names; the select, insert and row reader use only those
            // four, while the insert binding walks the whole list.
            categoryColumnIdList = ServerLibConfig.ListOutputData.ColumnNameList;
        }

        #region public

        /// <summary>
        /// 条件で帳票出力情報データを検索します。
        /// パラメータ条件に対応するデータがない場合は、空件のリストが返却されます.
        /// </summary>
        /// <param name="condition">帳票出力情報条件</param>
        /// <returns>帳票出力情報データリスト</returns>
        /// <exception cref="ListApplicationException">アプリケーション共通の例外</exception>
        public List<ListOutputData> FindByParameter(ListOutputDataCondition condition)
        {
            // Only DbException is caught below; any other failure, including one raised while this
            // SQL is built, reaches the caller unchanged.
            string sql = GetSqlFindByParameter(condition);

            try
            {
                using (IDbCommand cmd = this.DbConnect.Connection.CreateCommand())
                {
                    InitDbCommand(cmd, sql, logger);
                    // The WHERE clause uses PROJECT_ID and the repository join uses
                    // PROJECT_ID_REPO, so the same project ID is bound under both names, one for
                    // each placeholder.
                    BindParameter(cmd, "PROJECT_ID", ProjectConfigManager.ProjectId);
                    BindParameter(cmd, "PROJECT_ID_REPO", ProjectConfigManager.ProjectId);

                    // Binds one value for each optional filter that GetSqlCondition appended,
                    // using the same tests, so every placeholder in the text has a matching
                    // parameter.
                    SetFindByParameterBindPrarameter(cmd, condition);

                    using (var reader = cmd.ExecuteReader())
                    {
                        try
                        {
                            // When no row matches, the caller gets an empty list, not null.
                            List<ListOutputData> retList = new List<ListOutputData>();
                            while (reader.Read())
                            {
                                retList.Add(CreateListOutputData(reader));
                            }
                            return retList;
                        }
                        finally
                        {
                            if (reader != null)
                            {
                                reader.Close();
                            }
                        }
                    }
                }
            }
            catch (DbException ex)
            {
                // Only database errors are wrapped here; message E40010 is filled with the table
                // word and the operation word, here Get.
                logger.Fatal(ex, MessageManager.GetMessage("E40010", Word.ListOutputData, Word.Get));
                throw new ListApplicationException(ex, "E40010", Word.ListOutputData, Word.Get);
            }
        }

        /// <summary>
        /// 登録更新処理
        /// </summary>
        /// <param name="inputData">入力データ</param>
        /// <param name="resultData">結果データ</param>
        /// <param name="insert">登録フラグ</param>
        public void InsertUpdate(InputData inputData, ResultData resultData, bool insert)
        {
            // The loop runs once for each PrintInfo, and each insert or update runs as its own
            // command, so one entry's row is written at a time.
            foreach (PrintInfo printInfo in inputData.PrintInfoList)
            {
                OutputData outputData = null;
                // With no resultData, outputData stays null; Insert then writes an IN_PROGRESS
                // row, but the update path reads both outputData and resultData, so updating needs
                // a result.
                if (resultData != null)
                {
                    outputData = resultData.GetOutputData(printInfo.No);
                    if (outputData == null)
                    {
                        // An entry with no output of its own gets a new OutputData that carries
                        // the request-level exception, so its row still records the failure.
                        outputData = new OutputData()
                        {
                            PrintInfo = printInfo,
                            Exception = resultData.Exception,
                        };
                    }
                    // A request-level exception fills a missing per-entry one: if the whole
                    // request failed but entry 2 reported no error, entry 2 is still stored with
                    // the request's exception.
                    if (outputData.Exception == null && resultData.Exception != null)
                    {
                        outputData.Exception = resultData.Exception;
                    }
                }
                if (insert)
                {
                    Insert(inputData, resultData, printInfo, outputData);
                }
                else
                {
                    Update(inputData, resultData, outputData);
                }
            }
        }

        /// <summary>
        /// 条件で帳票出力情報データを削除します。
        /// </summary>
        /// <param name="condition">帳票出力情報条件</param>
        /// <param name="physical">物理削除するかどうか</param>
        /// <returns>影響を受けた件数</returns>
        /// <exception cref="ListApplicationException">アプリケーション共通の例外</exception>
        public int Delete(ListOutputDataCondition condition, bool physical)
        {
            string sql = GetSqlDelete(condition, physical);

            try
            {
                using (IDbCommand cmd = this.DbConnect.Connection.CreateCommand())
                {
                    InitDbCommand(cmd, sql, logger);
                    BindParameter(cmd, "PROJECT_ID", ProjectConfigManager.ProjectId);

                    // The find bindings are reused because the delete WHERE clause comes from the
                    // same GetSqlCondition; with no repository join, PROJECT_ID_REPO is not bound
                    // here.
                    SetFindByParameterBindPrarameter(cmd, condition);

                    // The count covers rows removed or flagged as deleted; it is zero when no row
                    // matches.
                    int deleteCount = cmd.ExecuteNonQuery();
                    logger.Info(Word.DeleteCount + "=" + deleteCount);
                    return deleteCount;
                }
            }
            catch (DbException ex)
            {
                logger.Fatal(ex, MessageManager.GetMessage("E40010", Word.ListOutputData, Word.Delete));
                throw new ListApplicationException(ex, "E40010", Word.ListOutputData, Word.Delete);
            }
        }

        #region private

        /// <summary>
        ///  登録処理
        /// </summary>
        /// <param name="inputData">入力データ</param>
        /// <param name="resultData">結果データ</param>
        /// <param name="printInfo">出力情報</param>
        /// <param name="outputData">出力データ</param>
        private void Insert(InputData inputData, ResultData resultData, PrintInfo printInfo, OutputData outputData)
        {
            string sql = GetSqlInsert();
            try
            {
                using (IDbCommand cmd = this.DbConnect.Connection.CreateCommand())
                {

                    InitDbCommand(cmd, sql, logger);
                    // Without resultData the new row holds only the IN_PROGRESS state, with every
                    // other result field left at its default; with a result, GetResultInfo
                    // supplies the stored outcome.
                    SetInsertBindPrarameter(cmd, inputData, printInfo, resultData == null ? new ResultInfo() { State = ListOutputDataState.IN_PROGRESS } : GetResultInfo(resultData, outputData));

                    cmd.ExecuteNonQuery();
                }
            }
            catch (DbException ex)
            {
                logger.Fatal(ex, MessageManager.GetMessage("E40010", Word.ListOutputData, Word.Regist));
                throw new ListApplicationException(ex, "E40010", Word.ListOutputData, Word.Regist);
            }
        }

        /// <summary>
        /// 更新処理
        /// </summary>
        /// <param name="inputData">入力データ</param>
        /// <param name="resultData">結果データ</param>
        /// <param name="outputData">出力データ</param>
        /// <returns>影響を受けた件数</returns>
        private int Update(InputData inputData, ResultData resultData, OutputData outputData)
        {
            string sql = GetSqlUpdate();

            try
            {
                using (IDbCommand cmd = this.DbConnect.Connection.CreateCommand())
                {

                    InitDbCommand(cmd, sql, logger);
                    // The six result columns are bound first; PROJECT_ID, REQUEST_ID and NO then
                    // pick the row to change.
                    SetResultBindPrarameter(cmd, GetResultInfo(resultData, outputData));

                    BindParameter(cmd, "PROJECT_ID", ProjectConfigManager.ProjectId);
                    BindParameter(cmd, "REQUEST_ID", inputData.RequestId);
                    // The sequence number comes from outputData.PrintInfo, which InsertUpdate sets
                    // when it builds the OutputData itself.
                    BindParameter(cmd, "NO", outputData.PrintInfo.No);

                    int updateCount = cmd.ExecuteNonQuery();
                    logger.Info(string.Format("{0}: {1}{2}", Word.UpdateCount, updateCount, Word.Count));
                    return updateCount;
                }
            }
            catch (DbException ex)
            {
                logger.Fatal(ex, MessageManager.GetMessage("E40010", Word.ListOutputData, Word.Update));
                throw new ListApplicationException(ex, "E40010", Word.ListOutputData, Word.Update);
            }
        }

        #endregion private

        #region protected SQL

        /// <summary>
        /// Selectのみ
        /// </summary>
        /// <param name="condition">検索条件</param>
        /// <returns></returns>
        protected virtual string GetSqlSelect(ListOutputDataCondition condition)
        {
            StringBuilder buf = new StringBuilder();

            // This column order fixes the read order in CreateListOutputData: twelve fixed
            // columns, the four category columns, DELETE_FLG, then REPO.VAL2. Reordering one side
            // without the other reads values into the wrong fields.
            buf.Append("SELECT");
            buf.Append(" LD.REQUEST_ID,");
            buf.Append(" LD.NO,");
            buf.Append(" LD.PRINT_DIV,");
            buf.Append(" LD.PRINTER_ID,");
            buf.Append(" LD.REPORT_ID,");
            buf.Append(" LD.STATE,");
            buf.Append(" LD.REPORT_STATE,");
            buf.Append(" LD.ERROR_MESSAGE,");
            buf.Append(" LD.DETAIL_MESSAGE,");
            buf.Append(" LD.CSV_FILE_PATH,");
            buf.Append(" LD.REPORT_FILE_PATH,");
            buf.Append(" LD.REGIST_DATE,");
            buf.Append(" LD." + this.categoryColumnIdList[0] + ",");
            buf.Append(" LD." + this.categoryColumnIdList[1] + ",");
            buf.Append(" LD." + this.categoryColumnIdList[2] + ",");
            buf.Append(" LD." + this.categoryColumnIdList[3] + ",");
            buf.Append(" LD.DELETE_FLG,");
            buf.Append(" REPO.VAL2 ");
            buf.Append("FROM LB_LIST_OUTPUT_DATA LD ");

            // For a locking search, AddWith writes its clause right after the table alias and
            // before the join.
            if (condition.LockFlg)
            {
                AddWith(buf);
            }

            // The left outer join keeps output rows that have no matching repository entry; VAL2
            // is then null.
            buf.Append("LEFT OUTER JOIN LB_REPOSITORY_DATA REPO");
            buf.Append(" ON LD.REPORT_ID = REPO.VAL1");
            buf.Append(" AND REPO.REPO_KIND = '0'");
            buf.Append(" AND REPO.DATATABLE_ID = 'Basical'");
            // The placeholder is left unformatted; the caller's String.Format replaces every {0}
            // with bindChar, so this text is usable only through a method that formats it.
            buf.Append(" AND REPO.PROJECT_ID = {0}PROJECT_ID_REPO ");

            return buf.ToString();
        }

        /// <summary>
        /// 条件で帳票出力情報データを検索するSQLを取得します。
        /// </summary>
        /// <param name="condition">帳票出力情報条件</param>
        /// <returns>帳票出力情報データを検索するSQL</returns>
        protected virtual string GetSqlFindByParameter(ListOutputDataCondition condition)
        {
            StringBuilder buf = new StringBuilder();

            buf.Append(GetSqlSelect(condition));

            // The project test always comes first, so each optional filter from GetSqlCondition
            // can begin with AND.
            buf.Append("WHERE");
            buf.Append(" LD.PROJECT_ID = {0}PROJECT_ID ");

            GetSqlCondition(condition, buf);

            buf.Append("ORDER BY");
            buf.Append(" LD.PROJECT_ID,");
            buf.Append(" LD.REQUEST_ID,");
            buf.Append(" LD.NO ");

            // The lock clause follows ORDER BY; Symfoware gets OF LD.REQUEST_ID NOWAIT, PostgreSQL
            // gets OF LD NOWAIT, and any other database gets nothing after AddForUpdate.
            if (condition.LockFlg)
            {
                AddForUpdate(buf);
                if (database == Database.Symfoware)
                {
                    buf.Append("OF LD.REQUEST_ID NOWAIT ");
                }
                else if (database == Database.PostgreSQL)
                {
                    buf.Append("OF LD NOWAIT ");
                }
            }

            // If bindChar were ':', the text LD.PROJECT_ID = {0}PROJECT_ID would become
            // LD.PROJECT_ID = :PROJECT_ID.
            return String.Format(buf.ToString(), bindChar);
        }

        /// <summary>
        /// 帳票出力情報データを登録するSQLを取得します。
        /// </summary>
        /// <returns>帳票出力情報データを登録するSQL</returns>
        protected virtual string GetSqlInsert()
        {
            StringBuilder buf = new StringBuilder();

            // The column list and the value list hold 18 entries each and must keep the same
            // order; each {0}NAME needs a binding of the same name in SetInsertBindPrarameter.
            buf.Append("INSERT INTO LB_LIST_OUTPUT_DATA");
            buf.Append("(PROJECT_ID,");
            buf.Append(" REQUEST_ID,");
            buf.Append(" NO,");
            buf.Append(" PRINT_DIV,");
            buf.Append(" PRINTER_ID,");
            buf.Append(" REPORT_ID,");
            buf.Append(" STATE,");
            buf.Append(" REPORT_STATE,");
            buf.Append(" ERROR_MESSAGE,");
            buf.Append(" DETAIL_MESSAGE,");
            buf.Append(" CSV_FILE_PATH,");
            buf.Append(" REPORT_FILE_PATH,");
            buf.Append(" REGIST_DATE,");
            buf.Append(" " + this.categoryColumnIdList[0] + ",");
            buf.Append(" " + this.categoryColumnIdList[1] + ",");
            buf.Append(" " + this.categoryColumnIdList[2] + ",");
            buf.Append(" " + this.categoryColumnIdList[3] + ",");
            buf.Append(" DELETE_FLG) ");
            buf.Append("VALUES");
            buf.Append("({0}PROJECT_ID,");
            buf.Append(" {0}REQUEST_ID,");
            buf.Append(" {0}NO,");
            buf.Append(" {0}PRINT_DIV,");
            buf.Append(" {0}PRINTER_ID,");
            buf.Append(" {0}REPORT_ID,");
            buf.Append(" {0}STATE,");
            buf.Append(" {0}REPORT_STATE,");
            buf.Append(" {0}ERROR_MESSAGE,");
            buf.Append(" {0}DETAIL_MESSAGE,");
            buf.Append(" {0}CSV_FILE_PATH,");
            buf.Append(" {0}REPORT_FILE_PATH,");
            buf.Append(" {0}REGIST_DATE,");
            // Category values use the column name itself as the parameter name, so each configured
            // name also serves as a bind name.
            buf.Append(" {0}" + this.categoryColumnIdList[0] + ",");
            buf.Append(" {0}" + this.categoryColumnIdList[1] + ",");
            buf.Append(" {0}" + this.categoryColumnIdList[2] + ",");
            buf.Append(" {0}" + this.categoryColumnIdList[3] + ",");
            buf.Append(" {0}DELETE_FLG)");

            return String.Format(buf.ToString(), bindChar);
        }

        /// <summary>
        /// 帳票出力情報データを更新するSQLを取得します。
        /// </summary>
        /// <returns>帳票出力情報データを更新するSQL</returns>
        protected virtual string GetSqlUpdate()
        {
            StringBuilder buf = new StringBuilder();

            // Only the six result columns change; the key, category, date and delete-flag columns
            // written at insert keep their values.
            buf.Append("UPDATE");
            buf.Append(" LB_LIST_OUTPUT_DATA ");
            buf.Append("SET");
            buf.Append(" STATE = {0}STATE,");
            buf.Append(" REPORT_STATE = {0}REPORT_STATE,");
            buf.Append(" ERROR_MESSAGE = {0}ERROR_MESSAGE,");
            buf.Append(" DETAIL_MESSAGE = {0}DETAIL_MESSAGE,");
            buf.Append(" CSV_FILE_PATH = {0}CSV_FILE_PATH,");
            buf.Append(" REPORT_FILE_PATH = {0}REPORT_FILE_PATH ");
            buf.Append("WHERE ");
            buf.Append(" PROJECT_ID = {0}PROJECT_ID AND");
            buf.Append(" REQUEST_ID = {0}REQUEST_ID AND");
            buf.Append(" NO = {0}NO");

            return String.Format(buf.ToString(), bindChar);
        }

        /// <summary>
        /// 帳票出力情報データを削除するSQLを取得します。
        /// </summary>
        /// <param name="condition">帳票出力情報条件</param>
        /// <param name="physical">物理削除するかどうか</param>
        /// <returns>帳票出力情報データを削除するSQL</returns>
        protected virtual string GetSqlDelete(ListOutputDataCondition condition, bool physical)
        {
            StringBuilder buf = new StringBuilder();

            // A physical delete removes the rows; otherwise they are kept and only DELETE_FLG is
            // set to '1'.
            if (physical)
            {
                buf.Append("DELETE FROM");
                buf.Append(" LB_LIST_OUTPUT_DATA ");
            }
            else
            {
                buf.Append("UPDATE");
                buf.Append(" LB_LIST_OUTPUT_DATA ");
                buf.Append("SET");
                buf.Append(" DELETE_FLG = '1' ");
            }

            buf.Append("WHERE");
            buf.Append(" PROJECT_ID = {0}PROJECT_ID ");

            // Because the search also takes its filters from GetSqlCondition, a condition matches
            // the same rows here as in FindByParameter.
            GetSqlCondition(condition, buf);

            return String.Format(buf.ToString(), bindChar);
        }

        /// <summary>
        /// 帳票出力情報条件に応じた検索条件のSQLを追加します。
        /// </summary>
        /// <param name="condition">帳票出力情報条件</param>
        /// <param name="buf">検索条件</param>
        protected virtual void GetSqlCondition(ListOutputDataCondition condition, StringBuilder buf)
        {
            // Each filter is added only when its condition value is set, so an empty condition
            // matches every row of the project. These tests must match those in
            // SetFindByParameterBindPrarameter one for one.
            if (!string.IsNullOrEmpty(condition.RequestId))
            {
                buf.Append("AND REQUEST_ID = {0}REQUEST_ID ");
            }
            if (!string.IsNullOrEmpty(condition.PrinterId))
            {
                buf.Append("AND PRINTER_ID = {0}PRINTER_ID ");
            }
            if (condition.PrintDiv.HasValue)
            {
                buf.Append("AND PRINT_DIV = {0}PRINT_DIV ");
            }
            if (!string.IsNullOrEmpty(condition.ReportId))
            {
                buf.Append("AND REPORT_ID = {0}REPORT_ID ");
            }
            if (condition.State.HasValue)
            {
                buf.Append("AND STATE = {0}STATE ");
            }
            if (condition.ReportState.HasValue)
            {
                buf.Append("AND REPORT_STATE = {0}REPORT_STATE ");
            }
            if (condition.FromDate != null)
            {
                buf.Append("AND REGIST_DATE >= {0}REGIST_DATE_FROM ");
            }
            if (condition.ToDate != null)
            {
                buf.Append("AND REGIST_DATE <= {0}REGIST_DATE_TO ");
            }
            // Entry i of CategoryList filters on categoryColumnIdList[i], and empty entries are
            // skipped: a list such as {null, "A"} filters only on the second column. CategoryList
            // must not be longer than the configured column list.
            if (condition.CategoryList != null)
            {
                for (int i = 0; i < condition.CategoryList.Count; i++)
                {
                    if (!string.IsNullOrEmpty(condition.CategoryList[i]))
                    {
                        buf.Append("AND " + categoryColumnIdList[i] + " = {0}" + categoryColumnIdList[i] + " ");
                    }
                }
            }
            if (condition.DeleteFlg)
            {
                // This filter is a literal, so it needs no bound value; logically deleted rows are
                // left out only when DeleteFlg is set.
                buf.Append("AND DELETE_FLG = '0' "); //  False
            }
        }

        /// <summary>
        /// 条件で帳票出力情報データを検索する時のバインドパラメータを設定します。
        /// </summary>
        /// <param name="cmd">SQL得実行オブジェクト</param>
        /// <param name="condition">帳票出力情報条件</param>
        protected virtual void SetFindByParameterBindPrarameter(IDbCommand cmd, ListOutputDataCondition condition)
        {
            if (!string.IsNullOrEmpty(condition.RequestId))
            {
                BindParameter(cmd, "REQUEST_ID", condition.RequestId);
            }
            if (!string.IsNullOrEmpty(condition.PrinterId))
            {
                BindParameter(cmd, "PRINTER_ID", condition.PrinterId);
            }
            if (condition.PrintDiv.HasValue)
            {
                // Enums are bound as the text of their integer value; a PrintDiv whose value is 2
                // binds "2".
                BindParameter(cmd, "PRINT_DIV", ((int)condition.PrintDiv.Value).ToString());
            }
            if (!string.IsNullOrEmpty(condition.ReportId))
            {
                BindParameter(cmd, "REPORT_ID", condition.ReportId);
            }
            if (condition.State.HasValue)
            {
                BindParameter(cmd, "STATE", ((int)condition.State).ToString());
            }
            if (condition.ReportState.HasValue)
            {
                // A true ReportState binds "1" and a false one binds "0", the same encoding
                // SetResultBindPrarameter writes.
                BindParameter(cmd, "REPORT_STATE", condition.ReportState == true ? "1" : "0");
            }
            if (condition.FromDate != null)
            {
                BindParameter(cmd, "REGIST_DATE_FROM", condition.FromDate);
            }
            if (condition.ToDate != null)
            {
                BindParameter(cmd, "REGIST_DATE_TO", condition.ToDate);
            }
            if (condition.CategoryList != null)
            {
                for (int i = 0; i < condition.CategoryList.Count; i++)
                {
                    if (!string.IsNullOrEmpty(condition.CategoryList[i]))
                    {
                        // The parameter name is the column name, matching the placeholder that
                        // GetSqlCondition built from the same list entry.
                        BindParameter(cmd, categoryColumnIdList[i], condition.CategoryList[i]);
                    }
                }
            }
        }

        /// <summary>
        /// 帳票出力情報データを登録する時のバインドパラメータを設定します。
        /// </summary>
        /// <param name="cmd">SQL得実行オブジェクト</param>
        /// <param name="inputData">実行パラメーター</param>
        /// <param name="print">実行詳細情報</param>
        /// <param name="result">実行結果</param>
        protected virtual void SetInsertBindPrarameter(IDbCommand cmd, InputData inputData, PrintInfo print, ResultInfo result)
        {

            // Bindings follow the column order of GetSqlInsert.
            BindParameter(cmd, "PROJECT_ID", ProjectConfigManager.ProjectId);
            BindParameter(cmd, "REQUEST_ID", inputData.RequestId);
            BindParameter(cmd, "NO", print.No);
            BindParameter(cmd, "PRINT_DIV", ((int)print.PrintDiv).ToString());
            BindParameter(cmd, "PRINTER_ID", DbUtil.Param(print.PrinterId));
            BindParameter(cmd, "REPORT_ID", DbUtil.Param(inputData.ReportId));

            SetResultBindPrarameter(cmd, result);

            // REGIST_DATE takes the first eight characters of RequestId, so RequestId must be at
            // least eight characters long; for example, ABCDEFGH01 stores ABCDEFGH.
            BindParameter(cmd, "REGIST_DATE", inputData.RequestId.Substring(0, 8));

            List<string> categoryList = inputData.CategoryList;
            // Every configured category column gets a binding. Where the input has fewer values,
            // the rest are bound from null: two input values and four columns bind columns 0 and 1
            // from the input and columns 2 and 3 from null. inputData.CategoryList itself must not
            // be null.
            for (int i = 0; i < this.categoryColumnIdList.Count; i++)
            {
                string val = null;
                if (categoryList.Count > i)
                {
                    val = categoryList[i];
                }
                BindParameter(cmd, this.categoryColumnIdList[i], DbUtil.Param(val));
            }
            // New rows start as not deleted, the value that the DeleteFlg filter keeps.
            BindParameter(cmd, "DELETE_FLG", "0");
        }

        /// <summary>
        /// Insert and update both use this method, so they write the six result columns in the same
        /// way.
        /// </summary>
        protected virtual void SetResultBindPrarameter(IDbCommand cmd, ResultInfo result)
        {
            BindParameter(cmd, "STATE", ((int)result.State).ToString());
            BindParameter(cmd, "REPORT_STATE", result.ReportState == true ? "1" : "0");
            BindParameter(cmd, "ERROR_MESSAGE", DbUtil.Param(result.ErrorMessage));
            BindParameter(cmd, "DETAIL_MESSAGE", DbUtil.Param(result.DetailMessage));
            BindParameter(cmd, "CSV_FILE_PATH", DbUtil.Param(result.CsvFilePath));
            BindParameter(cmd, "REPORT_FILE_PATH", DbUtil.Param(result.ReportFilePath));

        }

        /// <summary>
        /// Carries one entry's outcome to SetResultBindPrarameter, built either by GetResultInfo or
        /// as the IN_PROGRESS default in Insert.
        /// </summary>
        public class ResultInfo
        { 
            /// <summary>
            /// 処理状況
            /// </summary>
            public ListOutputDataState State { get; set; }

            /// <summary>
            /// 帳票ファイル有無
            /// </summary>
            public bool ReportState { get; set; }

            /// <summary>
            /// CSVファイルパス
            /// </summary>
            public string CsvFilePath { get; set; }

            /// <summary>
            /// 帳票ファイルパス
            /// </summary>
            public string ReportFilePath { get; set; }

            /// <summary>
            /// エラーメッセージ
            /// </summary>
            public string ErrorMessage { get; set; }

            /// <summary>
            /// 詳細エラーメッセージ
            /// </summary>
            public string DetailMessage { get; set; }
        }


        /// <summary>
        /// 検索結果から帳票出力情報データを作成します。
        /// </summary>
        /// <param name="reader">実行結果</param>
        /// <returns>帳票出力情報データ</returns>
        protected virtual ListOutputData CreateListOutputData(IDataReader reader)
        {
            // Values are read by position, so i must advance in the same order in which
            // GetSqlSelect lists its columns.
            int i = 0;

            ListOutputData outputData = new ListOutputData();
            outputData.RequestId = DbUtil.GetString(reader, i++);
            // NO is read as a decimal and narrowed to int.
            outputData.No = (int)DbUtil.GetDecimal(reader, i++);
            // PRINT_DIV and STATE are stored as text and parsed into their enum; the text "1"
            // becomes the enum member whose value is 1.
            outputData.PrintDiv = (PrintDiv)Convert.ToInt32(DbUtil.GetString(reader, i++));
            outputData.PrinterId = DbUtil.GetString(reader, i++);
            outputData.ReportId = DbUtil.GetString(reader, i++);
            outputData.State = (ListOutputDataState)Convert.ToInt32(DbUtil.GetString(reader, i++));
            outputData.ReportState = DbUtil.GetBoolean(reader, i++);
            outputData.ErrorMessage = DbUtil.GetString(reader, i++);
            outputData.DetailMessage = DbUtil.GetString(reader, i++);
            outputData.CsvFilePath = DbUtil.GetString(reader, i++);
            outputData.ReportFilePath = DbUtil.GetString(reader, i++);
            outputData.RegistDate = DbUtil.GetString(reader, i++);
            List<string> categoryList = new List<string>();
            // Only the four category columns that GetSqlSelect names are read.
            foreach (string columnId in this.categoryColumnIdList.GetRange(0, 4))
            {
                categoryList.Add(DbUtil.GetString(reader, i++));
            }
            outputData.CategoryList = categoryList;
            // Both reads follow the four category columns.
            outputData.DeleteFlg = DbUtil.GetBoolean(reader, i++);
            // VAL2 comes from the outer-joined repository row, so ReportName is null when no
            // repository entry matched.
            outputData.ReportName = DbUtil.GetString(reader, i++);

            return outputData;
        }


        /// <summary>
        /// 結果データ集約情報を取得する
        /// </summary>
        /// <param name="resultData"></param>
        /// <param name="outputData"></param>
        /// <returns></returns>
        private ResultInfo GetResultInfo(ResultData resultData, OutputData outputData)
        {
            ResultInfo result = new ResultInfo();
            // Each path uses the local file's full path first and falls back to the URI only when
            // there is no file and the URI is not empty.
            result.CsvFilePath = resultData.CsvFile == null ? null : resultData.CsvFile.FullName;
			// OWF対応、OWFプレビューの場合、 resultData.CsvFile == nullになる可能性がある。 URIを取る。
			if (resultData.CsvFile == null && !string.IsNullOrEmpty(resultData.CsvFileUri))
            {
                result.CsvFilePath = resultData.CsvFileUri;
            }
            // ReportState becomes true when a report path is recorded from either source;
            // otherwise it stays false and ReportFilePath stays null.
            if (outputData.ReportFile != null)
            {
                result.ReportFilePath = outputData.ReportFile.FullName;
                result.ReportState = true;
            }
			// OWF対応、OWFプレビューの場合、outputData.ReportFile == nullになる可能性がある。 URIを取る。
			if (outputData.ReportFile == null && !string.IsNullOrEmpty(outputData.ReportFileUri))
            {
                result.ReportFilePath = outputData.ReportFileUri;
                result.ReportState = true;
            }
            // No exception gives OUTPUT_SUCCESS, a ListApplicationException gives NOTICE, and any
            // other exception gives ERROR; both error states also store the message and the
            // detail.
            if (outputData.Exception == null)
            {
                result.State = ListOutputDataState.OUTPUT_SUCCESS;
            }
            else
            {
                result.State = outputData.Exception is ListApplicationException ? ListOutputDataState.NOTICE : ListOutputDataState.ERROR;
                result.ErrorMessage = outputData.Exception.Message;
                result.DetailMessage = outputData.Exception.GetDetailMessage();
            }

            return result;
        }
        #endregion protected SQL
        #endregion public
        #endregion constructor
    }
}
