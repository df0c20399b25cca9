using System.Collections.Generic;
using DradeLin.Common.Db;

namespace DradeLin.Common.Repository
{
    /// <summary>
    /// Reads and writes the repository map: the project's file map, or the database's map when a
    /// connection is given.
    /// </summary>
    public interface IRepositoryMapAccessor
    {
        /// <summary>All entries of the map file (none when it does not exist).</summary>
        List<RepositoryMapItem> Read();

        /// <summary>
        /// The entries of the map file that hold any of the given report, query, CSV, object or
        /// parameter definitions.
        /// </summary>
        List<RepositoryMapItem> Read(List<string> reportIds, List<string> queryIds, List<string> csvKeys, List<string> objectIds, List<string> parameterKeys);

        /// <summary>
        /// The entries of the database's map that hold any of the given definitions.
        /// </summary>
        List<RepositoryMapItem> Read(List<string> reportIds, List<string> queryIds, List<string> csvKeys, List<string> objectIds, List<string> parameterKeys, DbConnect dbConnect);

        /// <summary>Stores the entries in the map file, replacing those with the same IDs.</summary>
        void Write(List<RepositoryMapItem> items);

        /// <summary>Stores the entries in the database's map, replacing those with the same IDs.</summary>
        void Write(List<RepositoryMapItem> items, DbConnect dbConnect);
    }
}
