namespace DradeLin.Common.Consts.Enums
{
    /// <summary>
    /// Direction in which an Excel report event's output advances.
    /// </summary>
    public enum PrintControlType
    {
        /// <summary>None.</summary>
        None = 0,
        /// <summary>Downwards.</summary>
        Down = 1,
        /// <summary>To the right.</summary>
        RightFoward = 2,
        /// <summary>Over the same place again.</summary>
        Reprint = 3
    }
}
