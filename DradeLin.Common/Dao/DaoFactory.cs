using DradeLin.Common.DataModel;
using DradeLin.Common.Db;

namespace DradeLin.Common.Dao
{
    /// <summary>
    /// Creates the common library's DAOs for the project's database.
    /// </summary>
    public static class DaoFactory
    {
        /// <summary>
        /// Printer master DAO on the given connection.
        /// </summary>
        public static BasePrinterMasterDao GetPrinterMasterDao(ProjectConfig project, DbConnect dbConnect)
        {
            return new BasePrinterMasterDao(project.ProjectInfo[0].Database, dbConnect);
        }
    }
}
