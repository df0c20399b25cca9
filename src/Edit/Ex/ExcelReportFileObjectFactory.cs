using DradeLin.Common.Consts;
using DradeLin.Common.Data;
using DradeLin.Common.Util;

namespace DradeLin.Runtime.Cybelor.Edit.Ex
{
    public static class ExcelReportFileObjectFactory
    {
        /// <summary>
        /// 出力ファイル種別毎に、BaseReportFileObject派生クラスのインスタンスを生成するファクトリ
        /// </summary>
        /// <param name="repositoryData"></param>
        /// <returns></returns>
        public static BaseReportFileObject Create(RepositoryData repositoryData)
        {
            // Only the first repository and its first ExcelBasical row decide the file type. Both
            // lists must be non-empty.
            var repository = repositoryData.ReportRepositoryList[0];

            var templateFileName = repository.ExcelBasical[0].TemplateFileName;
            var file = new System.IO.FileInfo(templateFileName);
            // The extension is compared case-insensitively. Anything other than .xls, including
            // .xlsm or no extension, loads the xlsx implementation.
            var extension = file.Extension.ToUpper();
            var className = extension == ".XLS" ? "DradeLin.Runtime.Reporting.Axel.Edit.XlsReportFileObject" : "DradeLin.Runtime.Reporting.Axel.Edit.XlsxReportFileObject";
            // The type is loaded by name from a DLL found through LIBRARY_PATH. The instance must
            // derive from BaseReportFileObject, or the cast throws.
            var instance = AssemblyLoader.Load(AppSettingsKey.LIBRARY_PATH, "DradeLin.Runtime.Reporting.Axel.dll", className);

            return (BaseReportFileObject)instance;
        }
    }
}
