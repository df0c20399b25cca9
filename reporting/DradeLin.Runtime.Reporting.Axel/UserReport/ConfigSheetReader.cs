using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using DradeLin.Common.DataModel;
using DradeLin.Common.Resources;
using DradeLin.Runtime.Cybelor.UserReport;
using NPOI.SS.UserModel;

namespace DradeLin.Runtime.Reporting.Axel.UserReport
{
    /// <summary>
    /// Reads a config workbook's sheets into the tables of a report definition; what does not
    /// fit the definition goes to ErrorList as messages.
    /// </summary>
    public abstract class ConfigSheetReader : BaseReportConfigReader
    {
        /// <summary>
        /// Replaces the rows of each table that has a sheet with the sheet's rows (blank rows are
        /// skipped, blank cells are null), then checks that the report has its one Basical row with
        /// its ReportId and its one ExcelBasical row with its TemplateFileName. ErrorList gets the
        /// errors of this reading only.
        /// </summary>
        protected void ReadSheets(ReportRepository report)
        {
            ErrorList = new List<string>();
            ConfigFileObject file = (ConfigFileObject)FileObject;
            file.Open();
            try
            {
                DataFormatter formatter = new DataFormatter(CultureInfo.InvariantCulture);
                for (int s = 0; s < file.Workbook.NumberOfSheets; s++)
                {
                    ISheet sheet = file.Workbook.GetSheetAt(s);
                    DataTable table = report.Tables[sheet.SheetName];
                    if (table == null)
                    {
                        ErrorList.Add(MessageManager.GetMessage("E92234", sheet.SheetName));
                        continue;
                    }
                    table.Clear();
                    var columns = new Dictionary<int, DataColumn>();
                    IRow header = sheet.GetRow(0);
                    foreach (ICell cell in header == null ? new List<ICell>() : header.Cells)
                    {
                        string name = formatter.FormatCellValue(cell);
                        if (table.Columns.Contains(name))
                        {
                            columns[cell.ColumnIndex] = table.Columns[name];
                        }
                        else if (name.Length > 0)
                        {
                            ErrorList.Add(MessageManager.GetMessage("E92235", sheet.SheetName, name));
                        }
                    }
                    for (int r = 1; r <= sheet.LastRowNum; r++)
                    {
                        IRow row = sheet.GetRow(r);
                        var texts = columns.Keys.ToDictionary(c => c, c => formatter.FormatCellValue(row == null ? null : row.GetCell(c)));
                        if (texts.Values.All(t => t.Length == 0))
                        {
                            continue;
                        }
                        try
                        {
                            DataRow dataRow = table.NewRow();
                            foreach (KeyValuePair<int, string> text in texts.Where(t => t.Value.Length > 0))
                            {
                                dataRow[columns[text.Key]] = ToValue(text.Value, columns[text.Key], sheet.SheetName, r);
                            }
                            table.Rows.Add(dataRow);
                        }
                        catch (ReportConfigFormatException e)
                        {
                            ErrorList.Add(e.Message);
                        }
                    }
                }
            }
            finally
            {
                file.Close();
            }
            CheckRequired(report.Basical, "ReportId");
            CheckRequired(report.ExcelBasical, "TemplateFileName");
        }

        /// <summary>
        /// Adds an error unless the table has exactly one row and the column is set in it.
        /// </summary>
        private void CheckRequired(DataTable table, string column)
        {
            if (table.Rows.Count != 1 || string.IsNullOrEmpty(table.Rows[0][column] as string))
            {
                ErrorList.Add(MessageManager.GetMessage("E92237", table.TableName, column));
            }
        }

        /// <summary>A cell's text as a value of the column's type.</summary>
        private static object ToValue(string text, DataColumn column, string sheetName, int rowIndex)
        {
            try
            {
                return Convert.ChangeType(text, column.DataType, CultureInfo.InvariantCulture);
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException)
            {
                throw new ReportConfigFormatException(MessageManager.GetMessage("E92236",
                    sheetName, (rowIndex + 1).ToString(), column.ColumnName, text), e);
            }
        }
    }
}
