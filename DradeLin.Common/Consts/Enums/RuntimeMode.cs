namespace DradeLin.Common.Consts.Enums
{
    /// <summary>
    /// How a print request is produced.
    /// Joined spellings: None (DEFAULT, Normal: a CSV request keeps it; SetPrintInfo resolves it for
    /// the others), BATCH (Batch, LIST, CsvConvert, ListCreator: the CSV edit, then the List Creator
    /// connector), ExcelExpansion
    /// (EXCEL, DataEdit, Event: the Excel edit driven by report events), UcxCreateCsv (UserReport,
    /// DPC, List: the UCX CSV edit, then the UCX connector).
    /// </summary>
    public enum RuntimeMode
    {
        /// <summary>Not specified: the normal mode.</summary>
        None = 0,
        /// <summary>List Creator batch output.</summary>
        BATCH = 1,
        /// <summary>Excel and PDF files from an Excel template.</summary>
        ExcelExpansion = 2,
        /// <summary>UCX output from a UCX CSV.</summary>
        UcxCreateCsv = 3,
        /// <summary>AXEL output (office web form and preview).</summary>
        AXEL = 4,
        /// <summary>Any-mail output.</summary>
        ANYMAIL = 5
    }
}
