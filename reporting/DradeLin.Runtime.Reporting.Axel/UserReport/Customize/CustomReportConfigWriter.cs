using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using DradeLin.Runtime.Cybelor.UserReport;
using NPOI.SS.UserModel;

namespace DradeLin.Runtime.Reporting.Axel.UserReport.Customize
{
    /// <summary>
    /// Writes the report in RepoData as a config workbook: per table a sheet with a header row of
    /// column names and one row per DataRow, values as invariant text (null as a blank cell).
    /// </summary>
    public class CustomReportConfigWriter : BaseReportConfigWriter
    {
        public override void Write()
        {
            ErrorList = new List<string>();
            ConfigFileObject file = (ConfigFileObject)FileObject;
            file.New();
            foreach (DataTable table in RepoData.ReportRepositoryList[0].Tables)
            {
                ISheet sheet = file.Workbook.CreateSheet(table.TableName);
                IRow header = sheet.CreateRow(0);
                for (int c = 0; c < table.Columns.Count; c++)
                {
                    header.CreateCell(c).SetCellValue(table.Columns[c].ColumnName);
                }
                for (int r = 0; r < table.Rows.Count; r++)
                {
                    IRow row = sheet.CreateRow(r + 1);
                    for (int c = 0; c < table.Columns.Count; c++)
                    {
                        object value = table.Rows[r][c];
                        if (value != DBNull.Value)
                        {
                            row.CreateCell(c).SetCellValue(Convert.ToString(value, CultureInfo.InvariantCulture));
                        }
                    }
                }
            }
            file.Close();
        }
    }
}
