/*
 * Chooses the user-report config object class from the file extension and creates it from the
 * reporting library through AssemblyLoader.
 */
using System;
using System.IO;
using DradeLin.Common.Util;
using DradeLin.Common.Consts;

namespace DradeLin.Runtime.Cybelor.UserReport
{
    /// <summary>
    /// ユーザ帳票設定ファイルオブジェクトのインスタンスを生成するクラスを表す。
    /// </summary>
    public static class ExcelConfigFileObjectFactory
    {
        /// <summary>
        /// ユーザ帳票設定ファイルオブジェクトのインスタンスを生成する。
        /// </summary>
        /// <param name="excelConfigPath">エクセル設定ファイルのパス</param>
        public static BaseConfigFileObject Create(string excelConfigPath)
        {
            FileInfo fileInfo = new FileInfo(excelConfigPath);
            // Upper-casing makes the match case-insensitive: "a.xls" and "a.XLS" both map to
            // XlsConfigFileObject, while ".xlsx", any other extension or none maps to
            // XlsxConfigFileObject.
            string extension = fileInfo.Extension.ToUpper();
            string className = extension == ".XLS" ?
                "DradeLin.Runtime.Reporting.Axel.UserReport.XlsConfigFileObject" : "DradeLin.Runtime.Reporting.Axel.UserReport.XlsxConfigFileObject";
            // The path only picks the class; it is not passed to the created object.
            return (BaseConfigFileObject)AssemblyLoader.Load(AppSettingsKey.LIBRARY_PATH, "DradeLin.Runtime.Reporting.Axel.dll", className);
        }

    }
}
