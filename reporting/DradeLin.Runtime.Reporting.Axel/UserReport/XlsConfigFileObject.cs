using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace DradeLin.Runtime.Reporting.Axel.UserReport
{
    /// <summary>
    /// A config workbook in the .xls format.
    /// </summary>
    public class XlsConfigFileObject : ConfigFileObject
    {
        protected override string Extension
        {
            get { return ".xls"; }
        }

        protected override IWorkbook CreateWorkbook()
        {
            return new HSSFWorkbook();
        }
    }
}
