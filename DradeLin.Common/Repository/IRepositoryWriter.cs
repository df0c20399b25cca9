using DradeLin.Common.Data;
using DradeLin.Common.Db;

namespace DradeLin.Common.Repository
{
    /// <summary>
    /// Stores definitions.
    /// </summary>
    public interface IRepositoryWriter
    {
        /// <summary>
        /// Stores every definition of the data, replacing those with the same IDs.
        /// </summary>
        void Write(RepositoryData data, DbConnect dbConnect);
    }
}
