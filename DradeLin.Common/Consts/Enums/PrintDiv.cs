namespace DradeLin.Common.Consts.Enums
{
    /// <summary>
    /// Kind of output of a print request. The value is stored as a number in the output history
    /// and the printer master.
    /// Joined spellings: CSV (Csv, File: the CSV data file, which no connector prints).
    /// </summary>
    public enum PrintDiv
    {
        /// <summary>No output.</summary>
        None = 0,
        /// <summary>CSV data file.</summary>
        CSV = 1,
        /// <summary>PDF file.</summary>
        Pdf = 2,
        /// <summary>Excel workbook.</summary>
        Excel = 3,
        /// <summary>Print to the printer named in the request or the printer master.</summary>
        PrinterName = 4,
        /// <summary>Print to a printer tray.</summary>
        TrayName = 5,
        /// <summary>Spool to the RDE print agent.</summary>
        RDSpool = 6,
        /// <summary>Preview.</summary>
        PREVIEW = 7,
        /// <summary>Office web form.</summary>
        OWF = 8,
        /// <summary>Real-time output.</summary>
        REALTIME = 9,
        /// <summary>Any-mail output.</summary>
        ANYMAIL = 10,
        /// <summary>Reprint of an earlier output.</summary>
        Reprint = 11,
        /// <summary>Output by report event.</summary>
        Event = 12
    }
}
