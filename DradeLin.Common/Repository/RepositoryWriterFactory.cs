namespace DradeLin.Common.Repository
{
    /// <summary>
    /// Gives repository writers.
    /// </summary>
    public static class RepositoryWriterFactory
    {
        /// <summary>The writer to LB_REPOSITORY_DATA.</summary>
        public static IRepositoryWriter GetDbWriter()
        {
            return new DbRepositoryWriter();
        }
    }
}
