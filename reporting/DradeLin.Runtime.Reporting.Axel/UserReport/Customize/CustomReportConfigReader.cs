using System.Data;
using DradeLin.Common.DataModel;
using DradeLin.Common.Resources;

namespace DradeLin.Runtime.Reporting.Axel.UserReport.Customize
{
    /// <summary>
    /// Reads a customize key's config workbook over the report in RepoData: each sheet replaces
    /// its table's rows. The workbook is read into a copy first; only a copy without errors that
    /// keeps the report's ID is laid over the report, row by row in place, so that the rows the
    /// run already holds stay in their tables.
    /// </summary>
    public class CustomReportConfigReader : ConfigSheetReader
    {
        public override void Read()
        {
            ReportRepository report = RepoData.ReportRepositoryList[0];
            ReportRepository custom = (ReportRepository)report.Copy();
            ReadSheets(custom);
            if (ErrorList.Count == 0 && custom.Basical[0].ReportId != report.Basical[0].ReportId)
            {
                ErrorList.Add(MessageManager.GetMessage("E92225"));
            }
            if (ErrorList.Count > 0)
            {
                return;
            }
            foreach (DataTable source in custom.Tables)
            {
                DataTable target = report.Tables[source.TableName];
                for (int r = 0; r < source.Rows.Count; r++)
                {
                    if (r < target.Rows.Count)
                    {
                        target.Rows[r].ItemArray = source.Rows[r].ItemArray;
                    }
                    else
                    {
                        target.Rows.Add(source.Rows[r].ItemArray);
                    }
                }
                while (target.Rows.Count > source.Rows.Count)
                {
                    target.Rows.RemoveAt(source.Rows.Count);
                }
            }
        }
    }
}
