using System;

using DradeLin.Common.Configuration;
using DradeLin.Common.Consts.Enums;
using DradeLin.Common.Exceptions;
using DradeLin.Common.Model;
using DradeLin.Common.Resources;
using DradeLin.Common.Util;

namespace DradeLin.Runtime.Cybelor.Model.Input
{
	/// <summary>
	/// Azureストレージ情報クラス
	/// </summary>
	[Serializable]
	public class AzureStorageInfo
	{
		#region プロパティ

		/// <summary>
		/// Azureファイル格納種別
		/// </summary>
		public AzureDirectoryType AzureDirectoryType { get; set; }

		/// <summary>
		/// ローカルストレージID
		/// </summary>
		public String LocalStorageId { get; set; }

		/// <summary>
		/// 相対パス
		/// </summary>
		public String RelativePath { get; set; }

		/// <summary>
		/// 接続文字列
		/// </summary>
		public String BlobConnectionKey { get; set; }
		
		/// <summary>
		/// BLOBコンテナー名
		/// </summary>
		public String BlobContainer { get; set; }
		
		/// <summary>
		/// ファイル名
		/// </summary>
		public String FileName { get; set; }

		#endregion
	}
}
