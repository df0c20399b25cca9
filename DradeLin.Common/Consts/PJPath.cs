namespace DradeLin.Common.Consts
{
    /// <summary>
    /// Folder and file names inside the projects root and a project folder.
    /// </summary>
    public static class PJPath
    {
        /// <summary>Folder of the projects under PROJECT_ROOT_PATH.</summary>
        public const string PROJECT_DIR = "projects";

        /// <summary>Work folder (backups) under the projects folder.</summary>
        public const string PROJECT_ROOT_WORK_DIR = "work";

        /// <summary>Report definitions of a project.</summary>
        public const string PROJECT_SERVER_REPORT = "server/report";

        /// <summary>CSV definitions of a project.</summary>
        public const string PROJECT_SERVER_CSV = "server/csv";

        /// <summary>Parameter definitions of a project.</summary>
        public const string PROJECT_SERVER_PARAMETER = "server/parameter";

        /// <summary>Excel layouts (templates) of a project.</summary>
        public const string PROJECT_SERVER_LAYOUT = "server/layout";

        /// <summary>Customized layouts of the user reports.</summary>
        public const string PROJECT_SERVER_CUSTOM_LAYOUT = "server/customlayout";

        /// <summary>Extension of the repository files.</summary>
        public const string REPOSITORY_EXTENDSION = ".xml";

        /// <summary>File name (without extension) of the common parameters.</summary>
        public const string RUNTIME_COMMON_PARAMETER_FILE = "CommonParameter";

        /// <summary>Map of the repository files of a project.</summary>
        public const string RUNTIME_RIPOSITORY_MAP_FILE = "server/RepositoryMap.xml";

        /// <summary>Query definitions of a project.</summary>
        public const string PROJECT_SERVER_QUERY = "server/query";

        /// <summary>Object definitions of a project.</summary>
        public const string PROJECT_SERVER_OBJECT = "server/object";
    }
}
