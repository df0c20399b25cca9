namespace DradeLin.Common.Consts.Enums
{
    /// <summary>
    /// Kind of an Azure directory.
    /// Joined spellings: Blob (BLOB, CONATINER: a blob container), LOCAL_STORAGE (LOCAL).
    /// </summary>
    public enum AzureDirectoryType
    {
        /// <summary>A folder of Azure local storage.</summary>
        LOCAL_STORAGE,
        /// <summary>A Blob storage container.</summary>
        Blob
    }
}
