/*
 * Wraps the DAO calls that read printer master rows by report ID and print division, and that
 * search or delete output log records by condition. Each method builds its own manager from the
 * stored connection info inside a using block, so the manager is disposed on both return and
 * exception. Each method then begins the manager and obtains a DAO from a factory, passing the
 * project config and the manager's connection. The read methods use ConnectionManager and never
 * commit. The delete uses TransactionManager so that it can commit on success or roll back on
 * failure.
 */
using System;
using System.Collections.Generic;

using DradeLin.Common.Configuration;
using DradeLin.Common.Db;
using DradeLin.Common.Log;
using DradeLin.Common.Consts.Enums;
using DradeLin.Common.Dao;
using DradeLin.Common.Model;
using DradeLin.Runtime.Cybelor.Dao;
using DradeLin.Runtime.Cybelor.Model.Input;
using DradeLin.Runtime.Cybelor.Model.Output;

namespace DradeLin.Runtime.Cybelor.Controller.Facade
{
	/// <summary>
	/// リスト機能 DAOアクセスクラスです。
	/// </summary>
	internal class RepositoryAccessFacade
	{
		#region フィールド

		/// <summary>
		/// ロガー
		/// </summary>
		private ILogger logger = LoggerFactory.GetLogger(typeof(RepositoryAccessFacade).FullName, false);
		/// <summary>
		/// データベース接続情報
		/// </summary>
		private DbConnect dbConnect;

		#endregion

		#region コンストラクタ

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="dbConnect">データベース接続情報</param>
		public RepositoryAccessFacade(DbConnect dbConnect)
		{
			// Only the connection info is kept. Every call opens a fresh manager from it, so no
			// open connection or transaction is carried between calls.
			this.dbConnect = dbConnect;
		}

		#endregion

		#region メソッド

		#region GetPrinterMaster

		/// <summary>
		/// プリンターマスタをDBから取得します。
		/// </summary>
		/// <param name="reportId">帳票ID</param>
		/// <param name="printDiv">印刷区分</param>
		/// <returns>プリンタマスタデータ一覧</returns>
		public List<PrinterMasterData> GetPrinterMaster(String reportId, PrintDiv? printDiv)
		{
			logger.Info("GetPrinterMaster begin");

			using (ConnectionManager mng = new ConnectionManager(this.dbConnect))
			{
				// Begin runs before the DAO is built, because the DAO receives mng.DbConnect. No
				// commit or rollback follows on this manager; the found list is simply returned.
				mng.Begin();

				// プリンターマスタDAO取得
				BasePrinterMasterDao dao = DaoFactory.GetPrinterMasterDao(ProjectConfigManager.GetProjectConfig(), mng.DbConnect);
				
				// プリンタマスタを取得
				List<PrinterMasterData> dataList = dao.FindByReportId(reportId, printDiv);

				logger.Info("GetPrinterMaster end");
				return dataList;
			}
		}

		#endregion
		#region GetListOutputData

		/// <summary>
		/// 出力ログ情報を取得します。
		/// </summary>
		/// <param name="condition">出力ログ情報条件</param>
		/// <returns>出力ログ情報リスト</returns>
		public List<ListOutputData> GetListOutputData(ListOutputDataCondition condition)
		{
			logger.Info("GetListOutputData begin");

			// The using block disposes the manager as soon as the list is returned or an exception
			// leaves the method.
			using (ConnectionManager mng = new ConnectionManager(this.dbConnect))
			{
				try
				{
					mng.Begin();
					// コントロールテーブルDAO取得
					BaseListOutputDataDao dao = RuntimeDaoFactory.GetListOutputDataDao(ProjectConfigManager.GetProjectConfig(), mng.DbConnect);
					// 出力ログ情報を検索
					List<ListOutputData> dataList = dao.FindByParameter(condition);

					logger.Info("GetListOutputData end");
					return dataList;
				}
				catch (Exception)
				{
					throw; 
				}
			}
		}
		#endregion
		#region DeleteListOutputData

		/// <summary>
		/// 出力ログ情報を削除します。
		/// </summary>
		/// <param name="condition">出力ログ情報条件</param>
		/// <param name="physical">物理削除する場合はtrue</param>
		/// <returns>削除件数</returns>
		public int DeleteListOutputData(ListOutputDataCondition condition, bool physical)
		{
			logger.Info("DeleteListOutputData begin");

			// TransactionManager is used here, unlike the read methods, because the delete has to
			// commit or roll back as a unit.
			using (TransactionManager mng = new TransactionManager(this.dbConnect))
			{
				try
				{
					mng.Begin();
					// コントロールテーブルDAO取得
					BaseListOutputDataDao dao = RuntimeDaoFactory.GetListOutputDataDao(ProjectConfigManager.GetProjectConfig(), mng.DbConnect);
					// 出力ログ情報を削除
					int count = dao.Delete(condition, physical);
					// The count is returned only after Commit succeeds. If Commit itself throws,
					// control reaches the catch below and the work is rolled back.
					mng.Commit();

					logger.Info("GetListOutputData end");
					return count;
				}
				catch (Exception)
				{
					// Any exception from Begin, the DAO factory, Delete or Commit rolls the
					// transaction back first. It is then rethrown unchanged so the caller sees the
					// original error.
					mng.Rollback();
					throw; 
				}
			}
		}
		#endregion
		
		#endregion
	}
}
