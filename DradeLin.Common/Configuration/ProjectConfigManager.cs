using System.Data;
using System.IO;
using System.Linq;
using DradeLin.Common.Consts;
using DradeLin.Common.DataModel;
using DradeLin.Common.Util;

namespace DradeLin.Common.Configuration
{
    /// <summary>
    /// Project settings. The current project is ThreadLocalStorage.PROJECT_ID, or the
    /// DEFAULT_PROJECT_ID app setting when that is null. Its folder is
    /// PROJECT_ROOT_PATH/projects/{ProjectId}, and its settings are the DataSet XML of
    /// ProjectConfig in ProjectConfig.xml in that folder, read once per project.
    /// </summary>
    public static class ProjectConfigManager
    {
        private const string FILE_NAME = "ProjectConfig.xml";

        /// <summary>ID of the current project.</summary>
        public static string ProjectId
        {
            get { return ThreadLocalStorage.PROJECT_ID ?? AppSettingsUtil.GetValue(AppSettingsKey.DEFAULT_PROJECT_ID); }
        }

        /// <summary>Folder of the current project.</summary>
        public static string ProjectPath
        {
            get { return Path.Combine(PathUtilWrapper.GetDirPath(AppSettingsKey.PROJECT_ROOT_PATH, PJPath.PROJECT_DIR), ProjectId); }
        }

        /// <summary>
        /// Returns the settings of the current project.
        /// </summary>
        public static ProjectConfig GetProjectConfig()
        {
            string path = Path.Combine(ProjectPath, FILE_NAME);
            return SettingsFolder.Cached(path, () =>
            {
                var config = new ProjectConfig();
                config.ReadXml(path, XmlReadMode.IgnoreSchema);
                return config;
            });
        }

        /// <summary>
        /// Returns the project row of the current project.
        /// </summary>
        public static ProjectConfig.ProjectInfoRow GetProjectInfo()
        {
            return GetProjectConfig().ProjectInfo[0];
        }

        /// <summary>
        /// Returns the current project's default database connection.
        /// </summary>
        public static ProjectConfig.DbConnectInfoRow GetDefaultDbConnectionInfo()
        {
            ProjectConfig config = GetProjectConfig();
            string id = config.ProjectInfo[0].DefaultDbConnectId;
            return config.DbConnectInfo.First(r => r.DbConnectId == id);
        }
    }
}
