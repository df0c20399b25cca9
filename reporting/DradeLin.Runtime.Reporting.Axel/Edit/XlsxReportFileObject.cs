namespace DradeLin.Runtime.Reporting.Axel.Edit
{
    /// <summary>
    /// An Excel report built from an .xlsx template (or any template other than .xls).
    /// </summary>
    public class XlsxReportFileObject : ExcelReportFileObject
    {
        protected override string Extension
        {
            get { return ".xlsx"; }
        }
    }
}
