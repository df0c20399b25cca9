using System;
using System.Data;

namespace DradeLin.Runtime.Cybelor.Edit.Ex.ReportBuilder
{
		/// <summary>
		/// 帳票出力用ユーティリティクラス
		/// </summary>
		public static class ReportBuilderUtil
		{
				#region [フィールド]
				/// <summary>
				/// Excelシート名の文字数上限
				/// </summary>
				private const int EXCEL_MAX_SHEETNAME_NUM = 31;
				#endregion

				#region [メソッド]
				#region [Public]
				/// <summary>
				/// シート名の不正文字チェック
				/// </summary>
				/// 
				/// <param name="sheetName">シート名称</param>
				/// 
				/// <returns>入力不備の有無</returns>
				public static bool ExistProhibitedChars(string sheetName)
				{
						bool result = false;
						//Excelシートに使用できない文字：\ / ? * [ ] : '
						string prohibitChars = "[:\\\\/\\?\\*\\[\\]']";
						System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(prohibitChars);
						if (regex.Matches(sheetName).Count > 0)
						{
								result = true;
						}
						return result;
				}

				/// <summary>
				/// シート名の文字数超過チェック
				/// </summary>
				/// 
				/// <param name="sheetName">シート名称</param>
				/// 
				/// <returns>文字数超過の有無</returns>
				public static bool OverSheetNameLength(string sheetName)
				{
						return sheetName.Length > EXCEL_MAX_SHEETNAME_NUM;
				}

				/// <summary>
				/// シート名にページ番号を付加する
				/// </summary>
				/// 
				/// <param name="sheetName">シート名称</param>
				/// <param name="pageIndex">ページインデックス</param>
				/// 
				/// <returns>ページ番号付きシート名</returns>
				public static string AddPageNumberToSheetName(string sheetName, int pageIndex)
				{
						string separateChar = "_";
						string pageNumberedSheetName = sheetName + separateChar + pageIndex;

						if (OverSheetNameLength(pageNumberedSheetName))
						{
								//シート名の文字数上限をオーバーする場合
								int overChar = pageNumberedSheetName.Length - EXCEL_MAX_SHEETNAME_NUM;
								// Only the name is cut, so the page suffix always survives; e.g. a
								// 30-char name with page 12 gives 33 chars, 2 over, so the name
								// keeps 28 chars and the result is 31. If the suffix alone is
								// longer than the name can give up, Substring gets a negative
								// length and throws.
								string cutSheetName = sheetName.Substring(0, sheetName.Length - overChar);
								return cutSheetName + separateChar + pageIndex;
						}
						else
						{
								return pageNumberedSheetName;
						}
				}

				/// <summary>
				/// 四則演算を実行して結果を返す
				/// </summary>
				/// 
				/// <param name="formula">演算式</param>
				/// 
				/// <returns>処理結果</returns>
				public static decimal Compute(string formula)
				{
						// DataTable.Compute evaluates the expression text; an empty filter string
						// means no row filtering. The result comes back as object and is converted
						// to decimal, so an expression that is not numeric makes the conversion
						// throw.
						return Convert.ToDecimal(computeTable.Compute(formula, string.Empty));
				}

				/// <summary>
				/// 小数切り上げ
				/// </summary>
				/// 
				/// <param name="val">値</param>
				/// <param name="scale">小数桁数</param>
				/// 
				/// <returns>処理結果</returns>
				public static decimal RoundUp(decimal val, int scale)
				{
						decimal target = val;
						//指定された小数点以下の桁数に丸めるための倍率
						decimal pow = (decimal)Math.Pow(10, scale);
						// Positive values go to Ceiling and zero or negative values go to Floor,
						// so the value always moves away from zero; e.g. 1.21 at scale 1 gives 1.3
						// and -1.21 gives -1.3.
						if (val > 0)
						{
								//プラスの場合は切り上げ
								target = (Math.Ceiling(target * pow) / pow);
						}
						else
						{
								//マイナスの場合は切り捨て
								target = (Math.Floor(target * pow) / pow);
						}
						// The arithmetic runs in decimal, so a value already on the boundary stays
						// where it is.
						return target;
				}

				/// <summary>
				/// 小数切り捨て
				/// </summary>
				/// 
				/// <param name="val">値</param>
				/// <param name="scale">小数桁数</param>
				/// 
				/// <returns>処理結果</returns>
				public static decimal RoundDown(decimal val, int scale)
				{
						decimal target = val;
						//指定された小数点以下の桁数に丸めるための倍率
						decimal pow = (decimal)Math.Pow(10, scale);
						// Positive values go to Floor and others to Ceiling, so the value always
						// moves toward zero; e.g. 1.29 at scale 1 gives 1.2 and -1.29 gives -1.2.
						if (val > 0)
						{
								//プラスの場合は切り捨て
								target = (Math.Floor(target * pow) / pow);
						}
						else
						{
								//マイナスの場合は切り上げ
								target = (Math.Ceiling(target * pow) / pow);
						}
						return target;
				}

				#endregion
				#endregion

				#region privateフィールド

				/// <summary>
				/// 数式用DataTable
				/// </summary>
				private static DataTable computeTable = new DataTable();
				#endregion

		}
}
