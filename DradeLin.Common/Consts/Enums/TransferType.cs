namespace DradeLin.Common.Consts.Enums
{
    /// <summary>
    /// Where a transferred value comes from. The number is the type code of a format string's
    /// placeholder.
    /// Joined spellings: None (Noset), Data (Sub, QueryResult, QueryColumn: a column of the current
    /// record), Scala (SumItem, GlobalData, ScalarData, DataSource_Data: a value of another data
    /// source), RowNumber (Counter, RowCounter), Value (StaticValue, FixedValue).
    /// </summary>
    public enum TransferType
    {
        /// <summary>Not set.</summary>
        None = 0,
        /// <summary>A column of the current record.</summary>
        Data = 1,
        /// <summary>A value of another data source.</summary>
        Scala = 2,
        /// <summary>A parameter of the input.</summary>
        Parameter = 3,
        /// <summary>A fixed value.</summary>
        Value = 4,
        /// <summary>The record number.</summary>
        RowNumber = 5,
        /// <summary>A summary amount.</summary>
        Amount = 6,
        /// <summary>A format string.</summary>
        Format = 7,
        /// <summary>A formula.</summary>
        Formula = 8
    }
}
