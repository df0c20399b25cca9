using DradeLin.Common.Configuration;
using DradeLin.Common.Consts.Enums;

namespace DradeLin.Common.Repository
{
    /// <summary>
    /// Gives the loader for where the current project keeps its repository.
    /// </summary>
    public static class RepositoryLoaderFactory
    {
        /// <summary>
        /// The database loader when the project's RepositoryManageType is Db, else the file loader.
        /// </summary>
        /// <param name="runtime">true when a run loads (every caller passes true; the loader is the same)</param>
        public static BaseRepositoryLoader GetLoader(bool runtime)
        {
            if (ProjectConfigManager.GetProjectInfo().RepositoryManageType == RepositoryManageType.Db)
            {
                return new DbRepositoryLoader();
            }
            return new FileRepositoryLoader();
        }
    }
}
