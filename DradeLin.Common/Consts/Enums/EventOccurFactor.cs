namespace DradeLin.Common.Consts.Enums
{
    /// <summary>
    /// What makes a report event occur.
    /// Joined spellings: Event (EventName).
    /// </summary>
    public enum EventOccurFactor
    {
        /// <summary>The data.</summary>
        Data = 0,
        /// <summary>The event itself, by its name.</summary>
        Event = 1
    }
}
