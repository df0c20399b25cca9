namespace DradeLin.Common.Consts.Enums
{
    /// <summary>
    /// Where the detail rows of an Excel report event start.
    /// </summary>
    public enum DetailStartPosType
    {
        /// <summary>At the template's position.</summary>
        Template = 0,
        /// <summary>After the previous output.</summary>
        Continue = 1
    }
}
