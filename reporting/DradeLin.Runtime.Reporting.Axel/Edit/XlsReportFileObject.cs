using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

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

        protected override IWorkbook ReadWorkbook(Stream stream)
        {
            return new HSSFWorkbook(stream);
        }
    }
}
