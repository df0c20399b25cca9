namespace DradeLin.Common.Consts.Enums
{
    /// <summary>
    /// When a report detail event occurs.
    /// Joined spellings: Record (REPEAT), PageStart (SECTION).
    /// </summary>
    public enum EventOccurUnit
    {
        /// <summary>At the start of a page.</summary>
        PageStart = 0,
        /// <summary>At the end of a page.</summary>
        PageEnd = 1,
        /// <summary>Before the first record.</summary>
        DataStart = 2,
        /// <summary>After the last record.</summary>
        DataEnd = 3,
        /// <summary>For each record.</summary>
        Record = 4,
        /// <summary>After a break.</summary>
        BreakAfter = 5,
        /// <summary>Before the first record of a break.</summary>
        BreakBeforeFirst = 6,
        /// <summary>Before the records after a break.</summary>
        BreakBeforeAfter = 7
    }
}
