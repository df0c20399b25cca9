using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using DradeLin.Common.Configuration;
using DradeLin.Common.Consts;
using DradeLin.Common.Consts.Enums;
using DradeLin.Common.Exceptions;
using DradeLin.Runtime.Cybelor.Edit;
using DradeLin.Runtime.Cybelor.Model;
using NPOI.SS.UserModel;

namespace DradeLin.Runtime.Reporting.Axel.Edit
{
    /// <summary>
    /// The workbook of an Excel report: read from the report's template, written to the report
    /// output folder (FilePath) and, when a PDF is requested, converted by LibreOffice (FilePath2).
    /// </summary>
    public abstract class ExcelReportFileObject : BaseReportFileObject
    {
        /// <summary>Sheets of the template; they are left out of the written workbook.</summary>
        private List<string> templateSheetNames;

        /// <summary>The workbook being built.</summary>
        public IWorkbook Workbook { get; private set; }

        /// <summary>Extension of the written workbook.</summary>
        protected abstract string Extension { get; }

        /// <summary>
        /// Reads the template named by the first report's ExcelBasical, from the customize key's
        /// folder when the request has a key and the folder holds it, else from the layout folder.
        /// </summary>
        public override void Open()
        {
            InputData input = CommonData.InputData;
            string template = CommonData.RepositoryData.ReportRepositoryList[0].ExcelBasical[0].TemplateFileName;
            string path = Path.Combine(ProjectConfigManager.ProjectPath, PJPath.PROJECT_SERVER_LAYOUT, template);
            if (!string.IsNullOrEmpty(input.UserCustomizeKey))
            {
                string custom = Path.Combine(ProjectConfigManager.ProjectPath, PJPath.PROJECT_SERVER_CUSTOM_LAYOUT, input.ReportId, input.UserCustomizeKey, template);
                path = File.Exists(custom) ? custom : path;
            }
            if (!File.Exists(path))
            {
                throw new ListSystemException("E92203").AddExParam(path);
            }
            using (Stream stream = File.OpenRead(path))
            {
                Workbook = WorkbookFactory.Create(stream);
            }
            templateSheetNames = Enumerable.Range(0, Workbook.NumberOfSheets).Select(Workbook.GetSheetName).ToList();
            string name = string.IsNullOrEmpty(input.ReportFileName) ? input.RequestId + input.ReportId : input.ReportFileName;
            FilePath = Path.Combine(BaseDataEditPlugin.GetReportOutputDir(CommonData), name + Extension);
            FilePath2 = Path.ChangeExtension(FilePath, ".pdf");
        }

        /// <summary>
        /// Writes the workbook without its template sheets and makes the requested PDF; after an
        /// edit error nothing is written.
        /// </summary>
        public override void Close(bool editErrorOccurred = false)
        {
            if (editErrorOccurred)
            {
                Workbook.Close();
                return;
            }
            foreach (IName name in Workbook.GetAllNames().Where(n => templateSheetNames.Contains(n.SheetName)).ToList())
            {
                Workbook.RemoveName(name);
            }
            templateSheetNames.ForEach(s => Workbook.RemoveSheetAt(Workbook.GetSheetIndex(s)));
            Workbook.SetActiveSheet(0);
            Workbook.SetSelectedTab(0);
            using (Stream stream = File.Create(FilePath))
            {
                Workbook.Write(stream, false);
            }
            Workbook.Close();
            var requests = CommonData.InputData.PrintInfoList.Where(p => p.RuntimeMode == RuntimeMode.ExcelExpansion).ToList();
            if (requests.Exists(p => p.PrintDiv == PrintDiv.Pdf))
            {
                ConvertToPdf();
            }
            if (!requests.Exists(p => p.PrintDiv == PrintDiv.Excel))
            {
                File.Delete(FilePath);
            }
        }

        /// <summary>
        /// Converts the written workbook to FilePath2 with LibreOffice (soffice), in a profile
        /// folder of its own so that conversions do not share one.
        /// </summary>
        private void ConvertToPdf()
        {
            string profile = Path.Combine(Path.GetTempPath(), "axel-" + Guid.NewGuid().ToString("N"));
            var info = new ProcessStartInfo("soffice") { UseShellExecute = false, RedirectStandardOutput = true };
            foreach (string arg in new[] { "-env:UserInstallation=" + new Uri(profile).AbsoluteUri, "--headless", "--convert-to", "pdf", "--outdir", Path.GetDirectoryName(FilePath2), FilePath })
            {
                info.ArgumentList.Add(arg);
            }
            File.Delete(FilePath2);
            using (Process process = Process.Start(info))
            {
                process.StandardOutput.ReadToEnd();
                process.WaitForExit();
            }
            Directory.Delete(profile, true);
            if (!File.Exists(FilePath2))
            {
                throw new ListSystemException("E92142", FilePath);
            }
        }
    }
}
