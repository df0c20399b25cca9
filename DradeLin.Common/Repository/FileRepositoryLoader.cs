using System.Data;
using System.IO;
using DradeLin.Common.Configuration;
using DradeLin.Common.Consts;
using DradeLin.Common.Consts.Enums;
using DradeLin.Common.Db;

namespace DradeLin.Common.Repository
{
    /// <summary>
    /// Loads definitions from the project folder: each is the XML of its DataSet in
    /// {ProjectPath}/{kind's folder}/{ID}{REPOSITORY_EXTENDSION}.
    /// </summary>
    public class FileRepositoryLoader : BaseRepositoryLoader
    {
        /// <summary>
        /// Path of a definition's file in the current project.
        /// </summary>
        public static string GetPath(RepoKind kind, string id)
        {
            string folder = kind == RepoKind.Excel ? PJPath.PROJECT_SERVER_REPORT
                : kind == RepoKind.Query ? PJPath.PROJECT_SERVER_QUERY
                : kind == RepoKind.Csv ? PJPath.PROJECT_SERVER_CSV
                : kind == RepoKind.Object ? PJPath.PROJECT_SERVER_OBJECT : PJPath.PROJECT_SERVER_PARAMETER;
            return Path.Combine(ProjectConfigManager.ProjectPath, folder, id + PJPath.REPOSITORY_EXTENDSION);
        }

        protected internal override bool Read(RepoKind kind, string id, DataSet dataSet, DbConnect dbConnect)
        {
            string path = GetPath(kind, id);
            if (!File.Exists(path))
            {
                return false;
            }
            dataSet.ReadXml(path, XmlReadMode.IgnoreSchema);
            return true;
        }
    }
}
