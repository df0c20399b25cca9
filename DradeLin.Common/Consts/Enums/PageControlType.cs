namespace DradeLin.Common.Consts.Enums
{
    /// <summary>
    /// Page control of an Excel report event.
    /// </summary>
    public enum PageControlType
    {
        /// <summary>None.</summary>
        None = 0,
        /// <summary>A new page at a break.</summary>
        Break = 1,
        /// <summary>A page break.</summary>
        PageBreak = 2,
        /// <summary>A new line at a break.</summary>
        BreakLine = 3
    }
}
