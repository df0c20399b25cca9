namespace DradeLin.Common.Consts.Enums
{
    /// <summary>
    /// Column header row of the UCX CSV.
    /// </summary>
    public enum UcxColumnHeaderType
    {
        /// <summary>No item names: the header row is written empty.</summary>
        None = 0,
        /// <summary>Item IDs.</summary>
        ItemId = 1,
        /// <summary>Item names.</summary>
        ItemName = 2
    }
}
