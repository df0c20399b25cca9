namespace DradeLin.Common.Consts.Enums
{
    /// <summary>
    /// Whether a transferred value is an image.
    /// </summary>
    public enum ImageType
    {
        /// <summary>Not an image.</summary>
        None = 0,
        /// <summary>The value is an image file name.</summary>
        File = 1
    }
}
