namespace DradeLin.Common.Repository
{
    /// <summary>
    /// Gives the repository map accessor.
    /// </summary>
    public static class RepositoryMapAccessorFactory
    {
        public static IRepositoryMapAccessor GetAccessor()
        {
            return new RepositoryMapAccessor();
        }
    }
}
