namespace DradeLin.Common.Consts.Enums
{
    /// <summary>
    /// Where the detail of an Excel report event starts on a page (after the page start sections).
    /// </summary>
    public enum DetailStartPosType
    {
        /// <summary>Where the template has the first section printed.</summary>
        Template = 0,
        /// <summary>Below the section printed last.</summary>
        Continue = 1,
        /// <summary>At the event's Row and Col (one-based).</summary>
        Position = 2
    }
}
