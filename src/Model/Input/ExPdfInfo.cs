using System;
using DradeLin.Common.Consts.Enums;

namespace DradeLin.Runtime.Cybelor.Model.Input
{
		/// <summary>
		/// PDFファイル作成情報
		/// </summary>
		[Serializable]
		public class ExPdfInfo
		{
				#region [プロパティ]
				/// <summary>
				/// 作成アプリケーション名
				/// </summary>
				public string Application { get; set; }

				/// <summary>
				/// 印刷範囲を反映するかのフラグ
				/// </summary>
				public bool? ApplyPrintArea { get; set; }

				/// <summary>
				/// PDFファイル作成者
				/// </summary>
				public string Author { get; set; }

				/// <summary>
				/// 埋め込みフォント使用フラグ
				/// </summary>
				public bool? EmbedFonts { get; set; }

				/// <summary>
				/// 暗号化の種類
				/// </summary>
				public ExPdfEncryptionType? EncryptionType { get; set; }

				/// <summary>
				/// 管理者パスワード
				/// </summary>
				public string OwnerPassword { get; set; }


				/// <summary>
				/// ユーザーパスワード
				/// </summary>
				public string UserPassword { get; set; }

				/// <summary>
				/// PDFファイルのアクセス許可
				/// （推奨）列挙体「ExPdfPermit」の組み合わせを使用してください
				/// </summary>
				/// 
				/// <see cref="ExPdfPermit"/>
				public ExPdfPermit? Permit { get; set; }

				/// <summary>
				/// PDF作成アプリケーション名
				/// </summary>
				public string Producer { get; set; }

				/// <summary>
				/// 出力ファイルの画質指定
				/// </summary>
				public int? Quality { get; set; }

				/// <summary>
				/// 件名
				/// </summary>
				public string Subject { get; set; }

				/// <summary>
				/// タイトル
				/// </summary>
				public string Title { get; set; }
				#endregion
		}
}
