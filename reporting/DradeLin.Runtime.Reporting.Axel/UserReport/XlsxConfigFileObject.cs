using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace DradeLin.Runtime.Reporting.Axel.UserReport
{
    /// <summary>
    /// A config workbook in the .xlsx format.
    /// </summary>
    public class XlsxConfigFileObject : ConfigFileObject
    {
        protected override string Extension
        {
            get { return ".xlsx"; }
        }

        protected override IWorkbook CreateWorkbook()
        {
            return new XSSFWorkbook();
        }
    }
}
