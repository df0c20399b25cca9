using DradeLin.Runtime.Cybelor.Edit.Ex.ReportBuilder;

namespace DradeLin.Runtime.Reporting.Axel.Edit.ReportBuilder
{
    /// <summary>
    /// Context of an ExcelReportBuilder: the page, the section printed last and the detail start.
    /// </summary>
    public class ExcelReportBuilderContext : BaseReportBuilderContext
    {
    }
}
