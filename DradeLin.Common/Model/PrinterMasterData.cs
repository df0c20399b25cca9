using DradeLin.Common.Consts.Enums;

namespace DradeLin.Common.Model
{
    /// <summary>
    /// A printer master row: the output kind and physical printer that a printer ID stands for.
    /// </summary>
    public class PrinterMasterData
    {
        /// <summary>Printer ID.</summary>
        public string PrinterId { get; set; }

        /// <summary>Report the printer is set up for.</summary>
        public string ReportId { get; set; }

        /// <summary>Kind of output.</summary>
        public PrintDiv PrintDiv { get; set; }

        /// <summary>Printer name on the host.</summary>
        public string PhysicalPrinterName { get; set; }

        /// <summary>Host of the printer.</summary>
        public string HostName { get; set; }

        /// <summary>Whether local printing shows the printer dialog.</summary>
        public bool LocalPrintPrinterDialog { get; set; }

        /// <summary>Whether OWF output is previewed.</summary>
        public bool OwfPreview { get; set; }
    }
}
