using System.Collections.Generic;

namespace DradeLin.Common.Report.Def
{
    /// <summary>
    /// A report of a project, as the user-report listings give it.
    /// </summary>
    public class ReportInfo
    {
        public string ProjectId { get; set; }

        public string ReportId { get; set; }

        /// <summary>The report was registered as a user report (it is in the repository map).</summary>
        public bool UserReportFlg { get; set; }

        /// <summary>Customize keys of the report, when the caller asked for them.</summary>
        public List<string> CustomizeKeys { get; set; }
    }
}
