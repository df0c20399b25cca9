using DradeLin.Common.Data;
using DradeLin.Common.DataModel;

namespace DradeLin.Runtime.Reporting.Axel.UserReport.Create
{
    /// <summary>
    /// Reads an uploaded config workbook as a new report: RepoData gets the report definition,
    /// which needs one Basical row with its ReportId and one ExcelBasical row with its
    /// TemplateFileName.
    /// </summary>
    public class CreateReportConfigReader : ConfigSheetReader
    {
        public override void Read()
        {
            ReportRepository report = new ReportRepository();
            ReadSheets(report);
            RepoData = new RepositoryData();
            RepoData.ReportRepositoryList.Add(report);
        }
    }
}
