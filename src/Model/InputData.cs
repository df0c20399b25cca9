using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using DradeLin.Common.Resources;
using DradeLin.Common.Data;
using DradeLin.Common.DataModel;
using DradeLin.Common.Util;
using DradeLin.Common.Exceptions;
using DradeLin.Common.Util.Db;
using DradeLin.Common.Db;
using DradeLin.Common.Consts.Enums;
using DradeLin.Runtime.Cybelor.Model.Input;

namespace DradeLin.Runtime.Cybelor.Model
{
    /// <summary>
    /// Report出力の前処理で指定する入力情報を格納するDTOクラスです。
    /// </summary>
    [Serializable]
    public class InputData
    {
        /// <summary> リクエストIDの時刻表現部分のフォーマット </summary>
        private static readonly string REQUEST_ID_FORMAT = "yyyyMMddHHmmss_";

        /// <summary>
        /// リクエストID ReportInvokerで生成（時刻表現+GUID）する
        /// </summary>
        public string RequestId { get; set; }

        /// <summary> 集計区分Dictionary（キー：参考用区分名、値：値リスト）</summary>
        private Dictionary<string, List<object>> parameterDic;

        /// <summary> 想定クエリ名リスト @nullable(IsRequired=false)</summary>
        public List<string> QueryIdList { get; set; }

        /// <summary>Key：想定クエリID Value ; クエリ情報（LOCK種別）@nullable(IsRequired=false) </summary>
        public Dictionary<string, QueryInfo> QueryInfoDic { get; private set; }

        /// <summary> Report定義ID </summary>
        public string ReportId { get; set; }

        /// <summary> ユーザが起動したプロジェクトのID @nullable(IsRequired=false) </summary>
        public string ProjectId
        {
            get { return ThreadLocalStorage.PROJECT_ID; }
            set { ThreadLocalStorage.PROJECT_ID = value; }
        }

        /// <summary> 想定クエリ数分ハードパラメータ引数リスト @nullable(IsRequired=false)</summary>
        public List<PrintInfo> PrintInfoList { get; private set; }

        /// <summary> コメント </summary>
        public string Comment { get; set; }

        /// <summary> タイトル </summary>
        public string Title { get; set; }

        /// <summary> ユーザID </summary>
        public string UserId { get; set; }

        /// <summary> Reportアウトプットディレクトリ </summary>
        public string ReportOutuptDir { get; set; }

        /// <summary> Azureストレージに論理パスマッピングして出力するReportアウトプットディレクトリ </summary>
        public AzureStorageInfo AzReportOutuptDir { get; set; }

        /// <summary> 画像ファイル格納ディレクトリ </summary>
        public string ImageDir { get; set; }
        /// <summary> Azureストレージに論理パスマッピングした画像ファイル格納ディレクトリ </summary>
        public AzureStorageInfo AzImageDir { get; set; }

        /// <summary> Reportアウトプットファイル名 </summary>
        public string ReportFileName { get; set; }
        /// <summary> 各クエリ非同期並行処理制御フラグ @nullable(IsRequired=false)</summary>
        public bool? Async { get; set; }

        /// <summary> Webアプリの各クエリ非同期並行処理制御フラグ @nullable(IsRequired=false) </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool? WebAsync { get; set; }

        /// <summary> リストを出力データ格納用DB表に記録する制御フラグ @nullable(IsRequired=false)</summary>
        public bool? ListOutputDataWrite { get; set; }
        /// <summary> 例外発生時も常に後処理を実行する制御フラグ @nullable(IsRequired=false)</summary>
        public bool? ExecPostProcForException { get; set; }

        /// <summary> フラグ制御制御フラグ @nullable(IsRequired=false)</summary>
        public bool? FlgUpdate { get; set; }
        /// <summary> フラグ管理ID @nullable(IsRequired=false)</summary>
        public string FlgUpdateQueryId { get; set; }
        /// <summary> フラグ管理更新値 @nullable(IsRequired=false)</summary>
        public string FlgUpdateValue { get; set; }

        /// <summary> CSV帳票出力で利用する情報 </summary>
        public CsvInfo OutputCsvInfo { get; set; }
        /// <summary> ListCreatorの情報の格納先 </summary>
        public ListCreatorInfo ListCreatorInfo { get; set; }
        /// <summary> UCxの情報の格納先 </summary>
        public UcxInfo UcxInfo { get; set; }
        /// <summary> WPFプレビュー表示用情報 </summary>
        public ListWorksInfo ListWorksInfo { get; set; }
        /// <summary> 拡張PDF作成用情報 </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ExPdfInfo ExPdfInfo { get; set; }
        /// <summary> データベースリポジトリ接続情報 @nullable(IsRequired=false)</summary>
        public DbConnect RepositoryDbConnect { get; private set; }
        /// <summary> データベースデータソース接続情報 @nullable(IsRequired=false)</summary>
        public DbConnect DataDbConnect { get; private set; }

        /// <summary> 想定CSV引数のDictionary（キー：CSV ID、値：ファイルパス）</summary>
        private Dictionary<string, string> inputCsvFilePathDic;
        /// <summary> Azureストレージ上の想定CSV引数のDictionary（キー：CSV ID、値：ストレージ情報）</summary>
        private Dictionary<string, AzureStorageInfo> azInputCsvFilePathDic;

        /// <summary> 想定オブジェクト引数格納ディレクトリ </summary>
        private Dictionary<string, ObjectInfo> objectDic;

        /// <summary> 帳票インスタンス内で利用する個別の想定引数（キー：キー、値：データ）</summary>
        private Dictionary<string, object> userObject;

        /// <summary> テスト用の機能用のカスタマイズKEY </summary>
        public string UserCustomizeKey { get; set; }

        /// <summary> 出力帳票に対する個別機能制御フラグ リスト上の[カスタマイズ],EXCELArrangerのカスタマイズコードに参照されます。 @nullable(IsRequired=false)</summary>
        public bool? CustomizeEdit { get; set; }

        /// <summary>
        /// Excelの作成モード（標準 or メモリ）
        /// </summary>
        public ExcelCreateMode? ExcelCreateMode { get; set; }

#if !CLIENT
        /// <summary> Excel複数フォームソートフラグ（実装オプション） @nullable(IsRequired=false)</summary>
        public bool? ExcelMultiFormSort { get; set; }

        /// <summary> Excelの結合セル自動範囲設定をチェックする（処理速度との兼ね合いで、制御をできるようにデフォルトをオフとしていたが、オンにする普通と判断する）　@nullable(IsRequired=false) @since ListRange 2.7.7.2 </summary>
        public bool? ExcelMergeCellAreaCheck { get; set; }
#endif

        /// <summary> Report出力時のタイムゾーン @nullable(IsRequired=false) </summary>
        public string TimeZone { get; set; }

        /// <summary> 想定カテゴリリスト @nullable(IsRequired=false) </summary>
        public List<string> CategoryList { get; set; }

        /// <summary> 例外部分で後処理を実行するか？ @nullable(IsRequired=false) </summary>
        public bool? PostProcExecByException { get { return ExecPostProcForException; } set { ExecPostProcForException = value; } }

        /// <summary> 各言語個別のデフォルトシートを使用して作成するかのFLG </summary>
        public bool UseEachLangLcDef { get; set; }

        /// <summary> 個別のデフォルトシートを定義する言語 </summary>
        public string LcDefCulture { get; set; }

        /// <summary> 各言語個別のExLayoutを使用して作成するかのFLG </summary>
        public bool UseEachLangExLayout { get; set; }

        /// <summary> 個別のExLayoutを定義する言語 </summary>
        public string ExLayoutCulture { get; set; }

        #region オーバーライド

        /// <summary>
        /// コンストラクタです。
        /// parameterDic：集計区分
        /// objectDic：想定オブジェクト引数格納ディレクトリ
        /// PrintInfoList：プリント情報
        /// inputCsvFilePathDic：想定CSV引数格納ディレクトリ
        /// azInputCsvFilePathDic：Azureストレージ上の想定CSV引数格納ディレクトリ
        /// QueryInfoList：クエリ情報
        /// CategoryList：カテゴリリスト
        /// QueryIdList：クエリリスト
        /// を初期化します。
        /// </summary>
        public InputData()
        {
            parameterDic = new Dictionary<string, List<object>>();
            PrintInfoList = new List<PrintInfo>();
            CategoryList = new List<string>();
            QueryIdList = new List<string>();
            QueryInfoDic = new Dictionary<string, QueryInfo>();
            objectDic = new Dictionary<string, ObjectInfo>();
            inputCsvFilePathDic = new Dictionary<string, string>();
            azInputCsvFilePathDic = new Dictionary<string, AzureStorageInfo>();
            userObject = new Dictionary<string, object>();
            RequestId = DateTime.Now.ToString(REQUEST_ID_FORMAT) + Guid.NewGuid().ToString();
        }

        /// <summary>
        /// プリント情報を設定します。
        /// </summary>
        /// <param name="printDiv">プリント区分</param>
        public void AddPrintInfo(PrintDiv printDiv)
        {
            AddPrintInfo(RuntimeMode.None, printDiv);
        }

        /// <summary>
        /// プリント情報を設定します。
        /// </summary>
        public void AddPrintInfo(PrintInfo printInfo)
        {
            printInfo.No = PrintInfoList.Count;
            PrintInfoList.Add(printInfo);
        }

        /// <summary>
        /// プリント情報を設定します。
        /// </summary>
        /// <param name="printerId">プリンターID</param>
        public void AddPrintInfo(string printerId)
        {
            AddPrintInfo(RuntimeMode.None, printerId);
        }

        /// <summary>
        /// プリント情報を設定します。
        /// </summary>
        /// <param name="mode">Reportプロセス区分</param>
        /// <param name="printDiv">プリント区分</param>
        public void AddPrintInfo(RuntimeMode mode, PrintDiv printDiv)
        {
            PrintInfoList.Add(new PrintInfo()
            {
                RuntimeMode = mode,
                PrintDiv = printDiv,
                No = PrintInfoList.Count
            });
        }

        /// <summary>
        /// プリント情報を設定します。
        /// </summary>
        /// <param name="mode">Reportプロセス区分</param>
        /// <param name="printerId">プリンターID</param>
        public void AddPrintInfo(RuntimeMode mode, string printerId)
        {
            PrintInfoList.Add(new PrintInfo()
            {
                RuntimeMode = mode,
                PrinterId = printerId,
                No = PrintInfoList.Count
            });
        }
        #endregion

        #region 集計区分引数

        /// <summary>
        /// 集計区分の値を格納します。
        /// </summary>
        /// <param name="parameterId">集計区分ID</param>
        /// <param name="values">集計区分値</param>
        public void AddParameter(string parameterId, params object[] values)
        {
            List<object> oList;
            if (parameterDic.ContainsKey(parameterId))
            {
                oList = parameterDic[parameterId];
            }
            else
            {
                oList = new List<object>();
                parameterDic.Add(parameterId, oList);
            }
            if(values == null)
            {
                oList.Add(values);
            }
            else
            {
                oList.AddRange(values);
            }
        }

        /// <summary>
        /// 集計区分の値の個数を取得します。
        /// </summary>
        /// <param name="parameterId">集計区分ID</param>
        /// <returns>集計区分の値の個数</returns>
        public int GetParameterSize(string parameterId)
        {
            if (!parameterDic.ContainsKey(parameterId))
            {
                return 0;
            }

            return parameterDic[parameterId].Count;
        }

        /// <summary>
        /// 集計区分の値のリストを取得します。
        /// </summary>
        /// <param name="parameterId">集計区分ID</param>
        /// <returns>集計区分の値のリスト</returns>
        public List<object> GetParameterList(string parameterId)
        {
            if (!parameterDic.ContainsKey(parameterId))
            {
                return new List<object>();
            }

            return parameterDic[parameterId];
        }

        /// <summary>
        /// 集計区分の値（先頭の値）を取得します。
        /// </summary>
        /// <param name="parameterId">集計区分ID</param>
        /// <returns>集計区分の値（先頭の値）</returns>
        public object GetParameter(string parameterId)
        {
            List<object> oList = GetParameterList(parameterId);
            if (oList.Count == 0)
            {
                return null;
            }
            return oList[0];
        }
        #endregion

        #region クエリ情報

        /// <summary>
        /// クエリ情報の重複チェックをしながら追加します。
        /// </summary>
        /// <param name="queryId">クエリID（app.configからSQLを取得するのに使用するID）</param>
        /// <param name="queryInfo">クエリ情報</param>
        public void AddQueryId(string queryId, QueryInfo queryInfo = null)
        {
            if (string.IsNullOrEmpty(queryId))
            {
                throw new System.ArgumentException(
                    MessageManager.GetMessage("E20036", Word.QueryId));
            }

            if (this.QueryIdList.Contains(queryId))
            {
                throw new ArgumentException(
                    MessageManager.GetMessage("E20016", Word.Query));
            }

            this.QueryIdList.Add(queryId);
            if (queryInfo != null && !this.QueryInfoDic.ContainsKey(queryId))
            {
                this.QueryInfoDic.Add(queryId, queryInfo);
            }
        }

        /// <summary>
        /// クエリの明細ソートのパターンを設定します。
        /// </summary>
        /// <param name="queryId">クエリID</param>
        /// <param name="sortPattern">クエリのソートパターン</param>
        public void SetSortPattern(string queryId, string sortPattern)
        {
            QueryInfo qInfo = GetQueryInfo(queryId, true);
            qInfo.SortPattern = sortPattern;
        }

        /// <summary>
        /// クエリの排他のモードを設定します。
        /// </summary>
        /// <param name="queryId">クエリID</param>
        /// <param name="lockKind">クエリの排他モード</param>
        public void SetQueryLock(string queryId, QueryLockKind lockKind)
        {
            QueryInfo qInfo = GetQueryInfo(queryId, true);
            qInfo.LockKind = lockKind;
        }

        /// <summary>
        /// クエリを件数用として利用する場合は、Trueを設定します。
        /// </summary>
        /// <param name="queryId">クエリID</param>
        /// <param name="count">件数クエリとして使用する場合、True/明細クエリの場合はFalseを指定してください。</param>
        public void SetQueryCount(string queryId, bool count)
        {
            QueryInfo qInfo = GetQueryInfo(queryId, true);
            qInfo.CountQuery = count;
        }

        /// <summary>
        /// ストアド用クエリのストアドプロシージャ名を変更します。
        /// </summary>
        /// <param name="queryId">クエリID</param>
        /// <param name="storedName">ストアド名</param>
        /// <param name="refCursor">戻り値（RefCursor）が存在するストアドの場合のパラメータ名</param>
        public void SetStoredInfo(string queryId, string storedName, string refCursor = null)
        {
            QueryInfo qInfo = GetQueryInfo(queryId, true);
            qInfo.StoredName = storedName;
            qInfo.StoredRefCursorName = refCursor;
        }

        /// <summary>
        /// ストアドの入力パラメータを追加します。
        /// </summary>
        /// <param name="queryId">クエリID</param>
        /// <param name="parameterId">パラメータID</param>
        /// <param name="values">値</param>
        public void AddStoredParameter(string queryId, string parameterId, params object[] values)
        {
            QueryInfo qInfo = GetQueryInfo(queryId, true);
            qInfo.StoredParameterIdList.Add(parameterId);

            AddParameter(parameterId, values);
        }

        #endregion

        #region クエリ情報参照メソッド  

        /// <summary>
        /// クエリ情報を取得します。
        /// </summary>
        /// <param name="queryId">クエリID</param>
        /// <param name="generate">Trueの場合は、見つからない場合は生成して返します。</param>
        /// <returns>クエリ情報</returns>
        public QueryInfo GetQueryInfo(string queryId, bool generate = false)
        {
            if (QueryInfoDic.ContainsKey(queryId))
            {
                return QueryInfoDic[queryId];
            }

            if (generate)
            {
                QueryInfo qInfo = new QueryInfo();
                QueryInfoDic.Add(queryId, qInfo);
                return qInfo;
            }

            return null;
        }

        /// <summary>
        /// クエリ情報を取得します。
        /// </summary>
        /// <param name="queryId">クエリID</param>
        /// <param name="query">クエリ情報</param>
        /// <returns>QueryOLT.SQLInfoでクエリ情報を取得して格納したインスタンスを返します</returns>
        public QueryInfo GetQueryInfo(string queryId, CommonQuery query)
        {
            QueryInfo qInfo = GetQueryInfo(queryId, true);

            if (!qInfo.LockKind.HasValue)
            {
                qInfo.LockKind = query.Query[0].LockKind;
            }
            return qInfo;
        }
        #endregion

        /// <summary>
        /// 帳票を検索するのに使用するカテゴリを直接設定できます。
        /// </summary>
        public void SetCategory(params string[] category)
        {
            this.CategoryList.AddRange(category);
        }

        /// <summary>
        /// DB接続を格納します。
        /// </summary>
        public void SetDbConnect(DbConnect dbConnect,
            DbConnectKind kind = DbConnectKind.All)
        {
            if (kind != DbConnectKind.Data)
            {
                RepositoryDbConnect = dbConnect;
            }
            if (kind != DbConnectKind.Repository)
            {
                DataDbConnect = dbConnect;
            }
        }

        /// <summary>
        /// オブジェクト引数格納ディレクトリに格納します。
        /// </summary>
        public void SetObjectData(string objectId, ObjectInfo data)
        {
            this.objectDic[objectId] = data;
        }

        /// <summary>
        /// オブジェクト引数格納ディレクトリから情報を取得して返します。
        /// </summary>
        public ObjectInfo GetObjectData(string objectId)
        {
            if (this.objectDic.ContainsKey(objectId))
            {
                return this.objectDic[objectId];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// CSV格納ディレクトリに格納します。
        /// </summary>
        public void SetInputCsvFilePath(string csvId, string path)
        {
            this.inputCsvFilePathDic[csvId] = path;
        }

        /// <summary>
        /// Azureストレージ上の情報を格納します。
        /// </summary>
        public void SetAzInputCsvFilePath(string csvId, AzureStorageInfo storageInfo)
        {
            this.azInputCsvFilePathDic[csvId] = storageInfo;
        }

        /// <summary>
        /// CSV格納ディレクトリから情報を取得して返します。
        /// </summary>
        ///  <param name="csvId">csvId</param>
        public string GetInputCsvFilePath(string csvId)
        {
            if (this.inputCsvFilePathDic.ContainsKey(csvId))
            {
                return this.inputCsvFilePathDic[csvId];
            }

            return null;
        }

        /// <summary>
        /// Azureストレージ上のCSV情報を取得して返します。
        /// </summary>
        ///  <param name="csvId">csvId</param>
        public AzureStorageInfo GetAzInputCsvFilePath(string csvId)
        {
            if (this.azInputCsvFilePathDic.ContainsKey(csvId))
            {
                return this.azInputCsvFilePathDic[csvId];
            }

            return null;
        }

        /// <summary>
        /// 帳票インスタンス内で利用する個別の想定引数として、引数を格納します。
        /// キー未指定の場合は、デフォルトキー（nullキー）に格納します。
        /// </summary>
        /// <param name="data">データ</param>
        public void SetUserObject(object data)
        {
            this.SetUserObject(null, data);
        }

        /// <summary>
        /// 帳票インスタンス内で利用する個別の想定引数として、キー付きで引数を格納します。
        /// </summary>
        /// <param name="key">キー</param>
        /// <param name="data">データ</param>
        public void SetUserObject(string key, object data)
        {
            this.userObject[key == null ? "" : key] = data;
        }

        /// <summary>
        /// 帳票インスタンス内で利用する個別の想定引数として、キー付きで引数を取得します。
        /// </summary>
        /// <param name="key">キー（未指定の場合は、デフォルトキー（nullキー））</param>
        public object GetUserObject(string key = null)
        {
            string i_key = key == null ? "" : key;
            if (this.userObject.ContainsKey(i_key))
            {
                return this.userObject[i_key];
            }

            return null;
        }

        #region ToString

        /// <summary>
        /// 文字列化して返します。
        /// </summary>
        /// <returns>文字列化したもの</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.ForStr(this.ProjectId, "ProjectId");
            sb.ForStr(this.ReportId, "ReportId");
            sb.ForStr(this.RequestId, "RequestId");
            sb.ForList(this.QueryIdList, "QueryIdList");
            sb.ForDic(this.QueryInfoDic, "QueryInfoDic");
            this.ToStringParameter(sb);
            sb.ForObList(this.PrintInfoList, "PrintInfoList");
            sb.ForStr(this.ReportOutuptDir, "ReportOutuptDir");
            sb.ForStr(this.ReportFileName, "ReportFileName");
            sb.ForBool(this.Async, "Async");
            sb.ForBool(this.WebAsync, "WebAsync");
            sb.ForObject(this.RepositoryDbConnect, "RepositoryDbConnect");
            sb.ForObject(this.DataDbConnect, "DataDbConnect");
            sb.ForBool(this.ListOutputDataWrite, "ListOutputDataWrite");
            sb.ForBool(this.ExecPostProcForException, "ExecPostProcForException");
            sb.ForObject(this.OutputCsvInfo, "OutputCsvInfo");
            sb.ForDic(this.inputCsvFilePathDic, "InputCsvFilePathDic");
            sb.ForDic(this.objectDic, "ObjectDic");
            sb.ForStr(this.ImageDir, "ImageDir");
            sb.ForBool(this.FlgUpdate, "FlgUpdate");
            sb.ForStr(this.FlgUpdateQueryId, "FlgUpdateQueryId");
            sb.ForStr(this.FlgUpdateValue, "FlgUpdateValue");
            sb.ForStr(this.Comment, "Comment");
            sb.ForStr(this.Title, "Title");
            sb.ForStr(this.UserId, "UserId");
            sb.ForList(this.CategoryList, "CategoryList");
            sb.ForObject(this.ExcelCreateMode, "ExcelCreateMode");
            sb.ForObject(this.ListCreatorInfo, "ListCreatorInfo");
            sb.ForObject(this.UcxInfo, "UcxInfo");
            sb.ForObject(this.ListWorksInfo, "ListWorksInfo");
            sb.ForBool(this.CustomizeEdit, "CustomizeEdit");
            sb.ForBool(this.PostProcExecByException, "PostProcExecByException");
            sb.ForBool(this.UseEachLangLcDef, "UseEachLangLcDef");
            sb.ForStr(this.LcDefCulture, "LcDefCulture");
            sb.ForBool(this.UseEachLangExLayout, "UseEachLangExLayout");
            sb.ForStr(this.ExLayoutCulture, "ExLayoutCulture");
#if !CLIENT
            sb.ForBool(this.ExcelMultiFormSort, "ExcelMultiFormSort");
#endif
            sb.ForStr(this.UserCustomizeKey, "UserCustomizeKey");
            return sb.ToString();
        }
        #endregion

        #region 個別ToStringメソッド

        /// <summary>
        /// 集計区分Dictionaryを文字列化して返します。
        /// </summary>
        /// <param name="sb">StringBuilder</param>
        private void ToStringParameter(StringBuilder sb)
        {
            sb.Append(Environment.NewLine).Append("ParameterDic:[");
            if (this.parameterDic != null && this.parameterDic.Count > 0)
            {
                bool isFirst = true;
                foreach (KeyValuePair<string, List<object>> item in parameterDic)
                {
                    if (!isFirst)
                    {
                        sb.Append(Environment.NewLine);
                    }
                    isFirst = false;
                    StringBuilder valStr = new StringBuilder();
                    foreach (object value in item.Value)
                    {
                        valStr.AppendFormat("{0}, ", value);
                    }
                    sb.AppendFormat
                        ("Key={0} Value={1}", item.Key
                        , item.Value == null ? "null" : valStr.ToString());
                }
            }
            sb.Append("]");
        }

        #endregion
    }
}
