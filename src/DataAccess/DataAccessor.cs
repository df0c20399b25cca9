/*
 * Reads the data for a list or report run into the DataObjectContainer on the shared runtime data,
 * where later steps find it by query or data source ID. Read first checks that the connection can
 * hold several open cursors. It then takes one of two paths. The query path runs one query plugin
 * per query ID. The report path walks each report's data sources in order and picks a reader
 * plugin by source type. An ID already in the container is not read again. The report path also
 * records reports without rows, either to drop them or to print them blank, and throws
 * DataNotFoundException when nothing is left to print.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DradeLin.Common.Configuration;
using DradeLin.Common.Consts.Enums;
using DradeLin.Common.DataModel;
using DradeLin.Common.Db;
using DradeLin.Common.Exceptions;
using DradeLin.Common.Resources;
using DradeLin.Common.Util;
using DradeLin.Common.Util.Db;
using DradeLin.Runtime.Cybelor.DataAccess.Csv;
using DradeLin.Runtime.Cybelor.DataAccess.Object;
using DradeLin.Runtime.Cybelor.DataAccess.Sql;
using DradeLin.Runtime.Cybelor.Exceptions;
using DradeLin.Runtime.Cybelor.Model;
using DradeLin.Runtime.Cybelor.Model.Output;
using DradeLin.Runtime.Cybelor.Plugin;
using DradeLin.Runtime.Cybelor.Common.Db;

namespace DradeLin.Runtime.Cybelor.DataAccess
{
	/// <summary>
	/// データアクセッサクラスです。
	/// </summary>
	class DataAccessor
	{
		#region フィールド

		/// <summary>
		/// リスト機能で使用する共通データ
		/// </summary>
		private CommonRuntimeData common;

		/// <summary>
		/// ランタイム用トランザクションマネージャ
		/// </summary>
		private RuntimeTransactionManager manager;

		/// <summary>
		/// キャッシュフラグを考慮する場合true
		/// </summary>
		private bool cache;

		#endregion

		#region プロパティ

		/// <summary>
		/// リストプラグインファクトリコンテナ
		/// </summary>
		private ListPluginFactoryContainer pluginContainer {get;set;}

		#endregion

		#region コンストラクタ

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="common">リスト機能で使用する共通データ</param>
		/// <param name="manager">ランタイム用トランザクションマネージャ</param>
		private DataAccessor(CommonRuntimeData common, RuntimeTransactionManager manager)
		{
			// Each accessor gives common a fresh DataObjectContainer, so any results an earlier
			// accessor stored on the same common data are dropped.
			this.common = common;
			this.manager = manager;
			this.common.DataObjectContainer = new DataObjectContainer();
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="common">リスト機能で使用する共通データ</param>
		/// <param name="manager">ランタイム用トランザクションマネージャ</param>
		/// <param name="pluginContainer">リストプラグインファクトリコンテナ</param>
		public DataAccessor(CommonRuntimeData common, RuntimeTransactionManager manager, ListPluginFactoryContainer pluginContainer)
			: this(common, manager)
		{
			// The cache field stays false here, so a query-mode multi-cursor check treats every
			// query as uncached.
			this.pluginContainer = pluginContainer;
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="common">リスト機能で使用する共通データ</param>
		/// <param name="manager">ランタイム用トランザクションマネージャ</param>
		/// <param name="cache">キャッシュフラグを考慮する場合true</param>
		public DataAccessor(CommonRuntimeData common, RuntimeTransactionManager manager, bool cache)
			: this(common, manager)
		{
			// The plugin container is taken from common rather than supplied by the caller.
			this.pluginContainer = ListPluginFactoryContainer.GetInstance(common);
			this.cache = cache;
		}

		#endregion

		#region メソッド

		#region Read

		/// <summary>
		/// データベースへアクセスし、結果をDataObjectMapへ格納します。
		/// </summary>
		public void Read()
		{
			// The check runs before any plugin executes, so an unsupported cursor setup fails
			// before any query is sent.
			this.CheckMultiCursor();
			if (this.common.IsGenerateReport)
			{
				this.ReadForReport();
			}
			else
			{
				this.ReadForQuery();
			}
		}

		#endregion

		#region ReadForQuery

		/// <summary>
		/// クエリを実行する場合の処理を行います。
		/// </summary>
		private void ReadForQuery()
		{
			foreach (string queryId in this.common.InputData.QueryIdList)
			{
				// The plugin is fetched and given the common data even when the query's result is
				// already in the container.
				BaseQueryPlugin plugin = this.pluginContainer.GetQueryPlugin(queryId, this.cache, this.manager);
				plugin.CommonData = this.common;
				// If the same query ID appears twice, it is read only once and the first result is
				// kept.
				if (!this.common.DataObjectContainer.Exists(queryId))
				{
					DataObject dataObject = null;
					try
					{
						dataObject = plugin.Execute(queryId);
					}
					finally
					{
						// CloseResource runs in finally, so resources are released even when
						// Execute throws; in that case Init and AddDataObject are never reached.
						plugin.CloseResource();
					}
					dataObject.Init();
					this.common.DataObjectContainer.AddDataObject(queryId, dataObject);
				}
			}
		}

		#endregion

		#region ReadForReport

		/// <summary>
		/// 帳票作成する場合の処理を行います。
		/// </summary>
		private void ReadForReport()
		{
			// Counts reports dropped for having no rows. If every report is dropped, the check
			// after the loop throws.
			int count = 0;
			foreach (var report in this.common.RepositoryData.ReportRepositoryList)
			{
				// A lone report is always treated as required. In a group, the required flag comes
				// from the main report or from its multi-form row.
				bool requiredReport = this.common.RepositoryData.ReportRepositoryList.Count == 1 || this.IsRequiredReport(report);
				var noData = report.Basical[0].NoDataGenerate;
				bool hasRow = false;
				bool checkNoData = false;
				// A report with no data sources skips every row check, so it is never counted as
				// dropped and never throws W10053.
				if (report.DataSource.Count > 0)
				{
					foreach (string dataSourceId in this.GetDataSourceIdList(report))
					{
						var dataSource = report.DataSource.Single(ds => ds.DataSourceId == dataSourceId);
						var dataAccessorPlugin = this.GetDataAccessor(report, dataSource);
						// 複数帳票の中で、機能項目が含まれるデータ      
						if (this.IsMainData(report, dataSource))
						{
							var dataInfoList = this.GetDataList(report, dataSource);
							foreach (DataInfo dataInfo in dataInfoList)
							{
								// キャッシュはすでにキャッシュフラグをみて取得済みのため、2回目の取得はしない
								var dataObject = this.common.DataObjectContainer.GetCacheMaindData(dataInfo.DataSourceId);
								if (dataObject == null)
								{
									// Execute already stores the result under the data source ID.
									// The line after stores it again under the DataInfo.
									dataObject = this.Execute(dataAccessorPlugin, dataInfo.DataSourceId, noData, dataSource.NoDataCheckFlg, requiredReport);
								}
								this.common.DataObjectContainer.AddDataObject(dataInfo, dataObject);
								if (dataObject.HasRows)
								{
									hasRow = true;
									// checkNoData becomes true only when a main source with
									// NoDataCheckFlg returns rows, whatever the other sources
									// hold.
									if (dataSource.NoDataCheckFlg)
									{
										checkNoData = true;
									}
								}
							}
						}
						else
						{
							if (!this.common.DataObjectContainer.Exists(dataSource.DataSourceId))
							{
								// A non-main source is read only once per container, and its rows
								// never affect hasRow.
								this.Execute(dataAccessorPlugin, dataSource.DataSourceId, noData, dataSource.NoDataCheckFlg, requiredReport);
							}
						}
					}
					// Objects are sorted after each report, so the next report already sees a
					// sorted container.
					this.common.DataObjectContainer.SortDataObjects();
					if (!checkNoData && noData == NoDataReportGenerate.NotGenerate)
					{
						if (requiredReport)
						{
							// 処理対象データがありません。
							throw new DataNotFoundException("W10053");
						}
					}
					// Only main data sets hasRow. Example: in a group of three reports, none with
					// rows and none set to BlankReport, each is added here, count reaches 3 and
					// the check below throws.
					if (!hasRow && noData != NoDataReportGenerate.BlankReport && this.common.RepositoryData.ReportRepositoryList.Count > 1)
					{
						//空白帳票で出力しなくする帳票群。
						this.common.ResultData.DeleteTempleteReportIdList.Add(report.Basical[0].ReportId);
						count++;
					}
					if (!hasRow && // データがない帳票があり、
					    noData == NoDataReportGenerate.BlankReport && // 空白帳票を出力する場合で、
					    this.common.RepositoryData.ReportRepositoryList.Count > 1 // 帳票群の場合
					)
					{
						this.common.ResultData.LcMultiNodDataReportIdList.Add(report.Basical[0].ReportId);
					}
				}
			}

			// Only reports in a group are counted, so a single report never throws here. An empty
			// report list does throw, because 0 equals 0.
			if (this.common.RepositoryData.ReportRepositoryList.Count == count)
			{
				// 処理対象データがありません。
				throw new DataNotFoundException("W10053");
			}
		}

		/// <summary>
		/// 並び順を考慮したデータソースIDを格納したListを返します。
		/// </summary>
		/// <param name="report">帳票リポジトリ</param>
		/// <returns>並び順を考慮したデータソースIDを格納したList</returns>
		private List<string> GetDataSourceIdList(ReportRepository report)
		{
			var dataSourceIdList = new List<string>();
			var sortDic = new SortedDictionary<int, string>();
			foreach (var dataSource in report.DataSource)
			{
				// The test does not depend on the data source. It reorders only when some print
				// info is an Excel-expansion event print.
				if (this.common.InputData.PrintInfoList.Exists(r => r.RuntimeMode == RuntimeMode.ExcelExpansion && r.PrintDiv == PrintDiv.Event))
				{
					var reportEventRow = report.ReportEvent.FirstOrDefault(r => r.DataSourceId == dataSource.DataSourceId);
					if (reportEventRow != null)
					{
						// SortedDictionary.Add throws ArgumentException when two event rows share
						// a SortOrder.
						sortDic.Add(reportEventRow.SortOrder, dataSource.DataSourceId);
					}
					else
					{
						dataSourceIdList.Add(dataSource.DataSourceId);
					}
				}
				else
				{
					dataSourceIdList.Add(dataSource.DataSourceId);
				}
			}

			// Sources with an event go first, by SortOrder; the rest follow in repository order.
			// Example: A (no event), B (order 2), C (order 1) gives C, B, A.
			dataSourceIdList.InsertRange(0, sortDic.Values.ToList());
			return dataSourceIdList;
		}

		/// <summary>
		/// プラグインを実行し、結果をDataObjectMapへ格納します。
		/// </summary>
		/// <param name="plugin">データアクセサープラグイン</param>
		/// <param name="dataSourceId">データソースID</param>
		/// <param name="noData">ブランク帳票生成</param>
		/// <param name="noDataCheckFlg">データなしチェックフラグ</param>
		/// <param name="requiredReport">リポジトリ.帳票データ.帳票ID.帳票必須フラグ</param>
		/// <returns>DataObject</returns>
		private DataObject Execute(BaseDataAccessorPlugin plugin, string dataSourceId, NoDataReportGenerate noData, bool noDataCheckFlg, bool requiredReport)
		{
			DataObject dataObject = null;
			try
			{
				// The plugin must implement IDataReaderPlugin, or the cast throws
				// InvalidCastException.
				dataObject = ((IDataReaderPlugin)plugin).Execute(dataSourceId);
			}
			finally
			{
				plugin.CloseResource();
			}
			// The object is stored before Init and before the no-data check, so it stays in the
			// container even when that check throws.
			this.common.DataObjectContainer.AddDataObject(dataSourceId, dataObject);
			dataObject.Init();

			// Throws only when all of these hold: the source checks for no data, it returned no
			// rows, the report asks for an error, and the report is required. Database sources get
			// W10051; CSV and object sources get W10052 with a word naming the source kind.
			if (noDataCheckFlg && !dataObject.HasRows && noData == NoDataReportGenerate.Error)
			{
				if (requiredReport)
				{
					DataSourceType type = plugin.DataSourceType;
					if (type == DataSourceType.Database)
					{
						// 処理対象帳票を出力するデータがありません。
						throw new DataNotFoundException("W10051");
					}
					else
					{
						// 処理対象{0}に出力するデータがありません。
						throw new DataNotFoundException("W10052", new[]{type == DataSourceType.Csv ? Word.CsvFile : Word.ObjectData});
					}
				}
			}
			return dataObject;
		}

		/// <summary>
		/// データアクセサーを返します。
		/// </summary>
		/// <param name="report">リポジトリ.帳票データ.帳票ID</param>
		/// <param name="dataSource">リポジトリ.帳票データ.帳票ID.データソースデータ</param>
		/// <returns>BaseDataAccessorPlugin</returns>
		private BaseDataAccessorPlugin GetDataAccessor(ReportRepository report, ReportRepository.DataSourceRow dataSource)
		{
			BaseDataAccessorPlugin dataAccessorPlugin = null;
			if (dataSource.DataSourceType == DataSourceType.Database)
			{
				// Database sources use their own CacheFlg, not the accessor's cache field.
				dataAccessorPlugin = this.pluginContainer.GetQueryPlugin(dataSource.DataSourceId, dataSource.CacheFlg, this.manager);
			}
			else if (dataSource.DataSourceType == DataSourceType.Csv)
			{
				dataAccessorPlugin = new DefaultCsvReaderPlugin();
			}
			else
			{
				// Any type other than Database or Csv falls through to the object reader.
				dataAccessorPlugin = new DefaultObjectReaderPlugin();
			}
			dataAccessorPlugin.CommonData = this.common;
			dataAccessorPlugin.Report = report;
			dataAccessorPlugin.DataSource = dataSource;
			return dataAccessorPlugin;
		}

		/// <summary>
		/// 帳票の主データか判定します。
		/// </summary>
		/// <param name="report">リポジトリ.帳票データ.帳票ID</param>
		/// <param name="dataSource">リポジトリ.帳票データ.帳票ID.データソースデータ</param>
		/// <returns>主データの場合は、true</returns>
		private bool IsMainData(ReportRepository report, ReportRepository.DataSourceRow dataSource)
		{
			// In None, BATCH or UcxCreateCsv mode, or on reprint, the default data source counts
			// as main. Otherwise a source is main only if a report event names it.
			if (this.common.InputData.PrintInfoList.Exists(r => r.RuntimeMode == RuntimeMode.None || r.PrintDiv == PrintDiv.Reprint || r.RuntimeMode == RuntimeMode.BATCH || r.RuntimeMode == RuntimeMode.UcxCreateCsv)
			    && dataSource.DefaultFlg)
			{
				return true;
			}
			return report.ReportEvent.FirstOrDefault(r => r.DataSourceId == dataSource.DataSourceId) != null;
		}

		/// <summary>
		/// 帳票で使用するデータ情報リストを返します。
		/// </summary>
		/// <param name="report">リポジトリ.帳票データ.帳票ID</param>
		/// <param name="dataSource">リポジトリ.帳票データ.帳票ID.データソースデータ</param>
		/// <returns>List(DataInfo)</returns>
		private List<DataInfo> GetDataList(ReportRepository report, ReportRepository.DataSourceRow dataSource)
		{
			List<DataInfo> dataInfoList = new List<DataInfo>();

			// 機能名の場合
			if (this.common.InputData.PrintInfoList.FirstOrDefault(r => r.RuntimeMode == RuntimeMode.ExcelExpansion) != null)
			{
				var reportEventList = report.ReportEvent.Where(r => r.OccurFactor == EventOccurFactor.Event && r.DataSourceId == dataSource.DataSourceId);
				foreach (var reportEvent in reportEventList)
				{
					dataInfoList.Add(new DataInfo {Report = report, DataSource = dataSource, ReportEvent = reportEvent});
				}
				if (dataInfoList.Count > 0)
				{
					return dataInfoList;
				}
			}

			dataInfoList.Add(new DataInfo {Report = report, DataSource = dataSource});
			return dataInfoList;
		}

		/// <summary>
		/// 帳票データ格納対象の帳票か判定する
		/// </summary>
		/// <param name="report">リポジトリ.帳票データ.帳票ID</param>
		/// <returns>帳票の場合は、true</returns>
		private bool IsRequiredReport(ReportRepository report)
		{
			// Index 0 of the list is the main report. Any other report is looked up by ReportId
			// among the main report's MultiForm rows.
			var mainReport = this.common.RepositoryData.ReportRepositoryList[0];
			if (mainReport.Basical[0].ReportId == report.Basical[0].ReportId)
			{
				return mainReport.Basical[0].RequiredFlg;
			}
			else
			{
				var multiFormReport = mainReport.MultiForm.SingleOrDefault(r => r.MultiFormReportId == report.Basical[0].ReportId);
				return multiFormReport.RequiredFlg;
			}
		}

		#endregion

		#region CheckMultiCursor

		/// <summary>
		/// SQL Server・Oracle・PostgreSQL使用時にはカーソル複数取得できるかチェックします。
		/// </summary>
		private void CheckMultiCursor()
		{
			Database database = ProjectConfigManager.GetProjectConfig().ProjectInfo[0].Database;
			// Only SQL Server, Oracle and PostgreSQL projects are checked; other databases skip
			// the check entirely.
			if (database == Database.SqlServer || database == Database.Oracle || database == Database.PostgreSQL)
			{
				int maxCount = 0;
				bool hasUncached = false;
				if (this.common.IsGenerateReport)
				{
					foreach (ReportRepository report in this.common.RepositoryData.ReportRepositoryList)
					{
						// In report mode, maxCount adds up the database sources of all reports.
						// hasUncached is set if any database source has CacheFlg false.
						maxCount += report.DataSource.Count(r => r.DataSourceType == DataSourceType.Database);
						if (report.DataSource.Count(r => r.CacheFlg == false && r.DataSourceType == DataSourceType.Database) > 0)
						{
							hasUncached = true;
						}
					}
				}
				else
				{
					maxCount = this.common.InputData.QueryIdList.Count;
					// In query mode every query counts, and all of them are uncached unless cache
					// is true.
					hasUncached = !this.cache;
				}

				DbConnect ctx = this.manager.GetDataTransaction();
				if (maxCount > 1)
				{
					// Example: two database sources, one uncached, on a connection without
					// multi-cursor support throws E92021 on SQL Server and E92024 otherwise.
					// Without a data transaction (ctx null) nothing is checked.
					if (hasUncached && ctx != null && !DbUtil.IsMultiCursor(ctx.Connection.ConnectionString, ctx.DataProvider))
					{
						throw new ListSystemException(database == Database.SqlServer ? "E92021" : "E92024");
					}
				}
			}
		}
		#endregion

		#endregion
	}
}
