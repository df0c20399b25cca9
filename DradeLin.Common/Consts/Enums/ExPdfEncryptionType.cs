namespace DradeLin.Common.Consts.Enums
{
    /// <summary>
    /// Encryption of a PDF made from a workbook.
    /// </summary>
    public enum ExPdfEncryptionType
    {
        /// <summary>Not encrypted.</summary>
        None = 0,
        /// <summary>Encrypted.</summary>
        Standard = 1
    }
}
