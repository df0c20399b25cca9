using System;
using System.ComponentModel;
using DradeLin.Common.Configuration;
using DradeLin.Common.Consts.Enums;
using DradeLin.Common.Model;
using DradeLin.Common.Report.Def;
using DradeLin.Runtime.Cybelor.Controller;
using DradeLin.Runtime.Cybelor.Model;
using DradeLin.Runtime.Cybelor.Model.Input;
using DradeLin.Runtime.Cybelor.Model.Output;
using DradeLin.Runtime.Cybelor.UserReport.Create.Ex;

namespace DradeLin.Runtime.Cybelor.Example
{
    /// <summary>
    /// A caller of the runtime: printer master, output history and report list, then a report and a
    /// query, which end in the licence refusal. Settings come from the folder DRADELIN_SETTINGS names.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            // Printer master and output history: no licence check.
            var repository = new RepositoryAccessController();
            var connectInfo = ProjectConfigManager.GetDefaultDbConnectionInfo();
            repository.SetDbConnect(DataProvider.Npgsql, connectInfo.ConnectionString);

            Console.WriteLine("Printers of SAMPLE01:");
            foreach (PrinterMasterData printer in repository.GetPrinterMaster("SAMPLE01"))
            {
                Console.WriteLine("  {0} {1} {2}", printer.PrinterId, printer.PrintDiv, printer.PhysicalPrinterName);
            }

            Console.WriteLine("Output history of SAMPLE01:");
            foreach (ListOutputData history in repository.SearchListOutputData(new ListOutputDataCondition { ReportId = "SAMPLE01" }))
            {
                Console.WriteLine("  {0} {1} {2} {3}", history.RequestId, history.No, history.State, history.ReportFilePath);
            }

            Console.WriteLine("Reports:");
            foreach (ReportInfo report in new ReportCreator().GetAllReportList(ProjectConfigManager.ProjectId, false))
            {
                Console.WriteLine("  {0} user report: {1}", report.ReportId, report.UserReportFlg);
            }

            // A report and a query: refused by the licence check.
            var input = new InputData { ReportId = "SAMPLE01" };
            input.AddParameter("P_CUSTOMER", "C001");
            input.AddPrintInfo(PrintDiv.CSV);
            Try("Generate", () => new DradeLinController().Generate(input));

            var query = new InputData();
            query.AddQueryId("Q_SAMPLE01");
            query.AddParameter("P_CUSTOMER", "C001");
            Try("ExecuteQuery", () => new QueryController().ExecuteQuery(query));
        }

        private static void Try(string name, Action call)
        {
            try
            {
                call();
                Console.WriteLine(name + ": done");
            }
            catch (LicenseException e)
            {
                Console.WriteLine(name + ": refused by the licence check: " + e.Message);
            }
        }
    }
}
