namespace DradeLin.Runtime.Reporting.Axel.Edit
{
    /// <summary>
    /// An Excel report built from an .xls template.
    /// </summary>
    public class XlsReportFileObject : ExcelReportFileObject
    {
        protected override string Extension
        {
            get { return ".xls"; }
        }
    }
}
