using System.IO;
using System.Linq;
using DradeLin.Runtime.Cybelor.Model.Input;
using DradeLin.Runtime.Cybelor.UserReport;
using NPOI.SS.UserModel;

namespace DradeLin.Runtime.Reporting.Axel.UserReport
{
    /// <summary>
    /// A user report config workbook: one sheet per table of the report definition, a header row
    /// of column names and one row per DataRow. Open reads FilePath, else the uploaded CONFIG;
    /// New starts an empty workbook at FilePath, else {OutputDir}/{ReportId}_Config{ext}, that
    /// Close writes.
    /// </summary>
    public abstract class ConfigFileObject : BaseConfigFileObject
    {
        private bool created;

        /// <summary>The open workbook.</summary>
        public IWorkbook Workbook { get; private set; }

        /// <summary>Extension of a new workbook's file.</summary>
        protected abstract string Extension { get; }

        /// <summary>An empty workbook of the file's format.</summary>
        protected abstract IWorkbook CreateWorkbook();

        public override void Open()
        {
            if (FilePath == null)
            {
                // RegisterCustomFiles classifies the upload keys without regard to case.
                FilePath = UserReportInfo.UploadTemplatePath.First(p => p.Key.ToUpper() == UserReportInfo.CONFIG).Value;
            }
            using (FileStream stream = File.OpenRead(FilePath))
            {
                Workbook = WorkbookFactory.Create(stream);
            }
        }

        public override void New()
        {
            if (FilePath == null)
            {
                FilePath = Path.Combine(UserReportInfo.OutputDir, UserReportInfo.ReportId + "_Config" + Extension);
            }
            Workbook = CreateWorkbook();
            created = true;
        }

        /// <summary>Writes a new workbook (unless an error occurred) and releases it.</summary>
        public override void Close(bool editErrorOccurred = false)
        {
            if (created && !editErrorOccurred)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
                using (FileStream stream = File.Create(FilePath))
                {
                    Workbook.Write(stream);
                }
            }
            Workbook.Close();
            Workbook = null;
            created = false;
        }
    }
}
