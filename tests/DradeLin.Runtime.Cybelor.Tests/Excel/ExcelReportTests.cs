using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using DradeLin.Common.Consts.Enums;
using DradeLin.Common.Data;
using DradeLin.Common.DataModel;
using DradeLin.Common.Exceptions;
using DradeLin.Common.Repository;
using DradeLin.Runtime.Cybelor.Edit.Ex;
using DradeLin.Runtime.Cybelor.Edit.Ex.ReportBuilder;
using DradeLin.Runtime.Cybelor.Model;
using DradeLin.Runtime.Cybelor.Model.Input;
using DradeLin.Runtime.Cybelor.Model.Output;
using DradeLin.Runtime.Cybelor.Plugin;
using DradeLin.Runtime.Cybelor.Tests.Db;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Xunit;

namespace DradeLin.Runtime.Cybelor.Tests.Excel
{
    /// <summary>
    /// Excel and PDF output of the sample Excel reports (SAMPLE_EX_01, SAMPLE_EX_02) through the
    /// Axel assembly, read back with NPOI and pdftotext.
    /// </summary>
    public class ExcelReportTests
    {
        /// <summary>
        /// One request with two print entries: the outputs come back in the order the entries were
        /// added.
        /// </summary>
        [Fact]
        public void SampleReportWritesWorkbookAndPdf()
        {
            CommonRuntimeData common = Generate("SAMPLE_EX_01", null, PrintDiv.Excel, PrintDiv.Pdf);

            List<OutputData> outputs = common.ResultData.GetOutputDataList();
            Assert.Equal(new[] { ".xlsx", ".pdf" }, outputs.Select(o => o.ReportFile.Extension));
            using (IWorkbook book = WorkbookFactory.Create(outputs[0].ReportFile.FullName))
            {
                // There is one sheet per page, named after the report ID with a page number
                // counted from 1.
                Assert.Equal(new[] { "SAMPLE_EX_01_1", "SAMPLE_EX_01_2", "SAMPLE_EX_01_3", "SAMPLE_EX_01_4" }, Sheets(book));
                // On the first page C001's subtotal sums its three amounts: 1200 + 80 + 999.99 =
                // 2279.99.
                ISheet first = book.GetSheetAt(0), last = book.GetSheetAt(3);
                // The detail row's template formula (amount plus tax) reads its own row on each copy.
                Assert.Equal(new[] { "Order list", "", "No|Order|Date|Amount|Tax|With tax", "C001 Aoba Trading|||2279.99", "1|1|2024/04/01|1200|120|1320",
                    "2|3|2024/04/03|80|8|88", "3|6|2024/04/10|999.99|100|1099.99", "Subtotal|||2279.99", "End of page" }, Rows(first));
                // Skip(3) drops the title, blank and header rows. The last page closes with C004's
                // subtotal, 230 + 1500 = 1730, and then the grand total.
                Assert.Equal(new[] { "C004 Minami Foods|||1730", "9|7|2024/04/11|230|23|253", "10|10|2024/04/30|1500|150|1650", "Subtotal|||1730",
                    "Total|||20020.24", "End of page" }, Rows(last).Skip(3));
                // The first page keeps one merged region, and its single picture is anchored at
                // zero-based column 3.
                Assert.Equal(1, first.NumMergedRegions);
                Assert.Equal(3, Pictures(first).Single().ClientAnchor.Col1);
            }
            // The "-" argument makes pdftotext write the text to standard output. The PDF shows
            // amounts with thousands separators, unlike the numeric cell values.
            string text = Process.Start(new ProcessStartInfo("pdftotext", outputs[1].ReportFile.FullName + " -") { RedirectStandardOutput = true }).StandardOutput.ReadToEnd();
            Assert.Contains("Aoba Trading", text);
            Assert.Contains("20,020.24", text);
            Assert.Contains("1,099.99", text);
        }

        /// <summary>
        /// The key "XLS" selects an .xls template, so the output follows it as .xls. A key with no
        /// layout is refused with E92230.
        /// </summary>
        [Theory]
        [InlineData("XLS", null)]
        [InlineData("NO_SUCH_KEY", "E92230")]
        public void CustomizeKeyLayoutFromXlsTemplateWritesXls(string key, string error)
        {
            if (error != null)
            {
                Assert.Equal(error, Assert.Throws<ListApplicationException>(() => Generate("SAMPLE_EX_01", i => i.UserCustomizeKey = key, PrintDiv.Excel)).MessageId);
                return;
            }
            FileInfo file = Generate("SAMPLE_EX_01", i => i.UserCustomizeKey = key, PrintDiv.Excel).ResultData.GetOutputData().ReportFile;
            Assert.Equal(".xls", file.Extension);
            using (IWorkbook book = WorkbookFactory.Create(file.FullName))
            {
                Assert.IsType<HSSFWorkbook>(book);
                // Index 5 is the second detail line, after the title, blank, header, customer and
                // first detail rows.
                Assert.Equal("2|3|2024/04/03|80|8|88", Rows(book.GetSheetAt(0))[5]);
                Assert.Single(Pictures(book.GetSheetAt(0)));
            }
        }

        /// <summary>
        /// With sorting, the two forms' sheets alternate by break value. Without it, all
        /// SAMPLE_EX_02 sheets come before the SAMPLE_EX_01 ones.
        /// </summary>
        [Theory]
        [InlineData(true, "02_1,01_1,02_2,01_2,02_3,01_3,02_4,01_4")]
        [InlineData(false, "02_1,02_2,02_3,02_4,01_1,01_2,01_3,01_4")]
        public void MultiFormSheetsAreSortedByBreakValue(bool sort, string sheets)
        {
            FileInfo file = Generate("SAMPLE_EX_02", i => i.ExcelMultiFormSort = sort, PrintDiv.Excel).ResultData.GetOutputData().ReportFile;
            using (IWorkbook book = WorkbookFactory.Create(file.FullName))
            {
                Assert.Equal(sheets.Split(',').Select(s => "SAMPLE_EX_" + s), Sheets(book));
                // The comma, quotes and ampersand in the name reach the cell unchanged.
                Assert.Equal(new[] { "Customer totals", "Code|Name|Total", "C002|Smith, \"Jr.\" & Co|1002.75" }, Rows(book.GetSheet("SAMPLE_EX_02_2")));
            }
        }

        /// <summary>
        /// The plug-in's picture at zero-based column 5 joins the template's picture at column 3 on
        /// the first page.
        /// </summary>
        [Fact]
        public void PluginImagePutThroughBuilderLandsInSheet()
        {
            FileInfo file = WithReport(r =>
            {
                r.Basical[0].PluginFlg = true;
                r.Basical[0].PluginEditExUseFlg = true;
                // The plug-in is loaded by assembly path and class name, which points at this test
                // assembly's own factory.
                r.Basical[0].PluginAssemblyName = typeof(ImagePluginFactory).Assembly.Location;
                r.Basical[0].PluginClassName = typeof(ImagePluginFactory).FullName;
            }, id => Generate(id, null, PrintDiv.Excel)).ResultData.GetOutputData().ReportFile;
            using (IWorkbook book = WorkbookFactory.Create(file.FullName))
            {
                Assert.Equal(new[] { 3, 5 }, Pictures(book.GetSheetAt(0)).Select(p => p.ClientAnchor.Col1).OrderBy(c => c));
            }
        }

        [Fact]
        public void DetailStartsAtTheEventPosition()
        {
            // With Position, 11 and 2 put the customer line on sheet row 11 (zero-based 10),
            // starting in column 2. Each line therefore opens with an empty cell.
            FileInfo file = WithReport(r => r.ExcelReportEvent[0].ItemArray = new object[] { r.Basical[0].ReportId, "EV1", (int)DetailStartPosType.Position, 11, 2 },
                id => Generate(id, null, PrintDiv.Excel)).ResultData.GetOutputData().ReportFile;
            using (IWorkbook book = WorkbookFactory.Create(file.FullName))
            {
                Assert.Equal(new[] { "|C001 Aoba Trading|||2279.99", "|1|1|2024/04/01|1200|120|1320" }, Rows(book.GetSheetAt(0)).Skip(10).Take(2));
            }
        }

        [Fact]
        public void PagesLeftWithoutTheirPageEndGetItOnce()
        {
            // A second event reads three object rows and starts a page on the last one, while the
            // first event's last pages still lack their page end.
            var data = new ObjectInfo();
            data.AddRow(1, "G001", "Note", "1", "2024/04/01");
            data.AddRow(2, "G001", "Pen", "2", "2024/04/02");
            data.AddRow(3, "G002", "Ink", "3", "2024/04/03");
            FileInfo file = WithReport(r =>
            {
                string id = r.Basical[0].ReportId;
                r.DataSource.Rows.Add("OBJ_GEN_ORDER", DataSourceType.Object, false, true, false, false, 0);
                r.ReportEvent.Rows.Add("EV2", "OBJ_GEN_ORDER", EventOccurFactor.Event, 2);
                r.ExcelReportEvent.Rows.Add(id, "EV2", DetailStartPosType.Continue, 0, 0);
                r.ReportDetailEvent.Rows.Add(id, "EV2", "B2", EventOccurUnit.BreakBeforeFirst, "GHEAD", PageControlType.Break, PrintControlType.None, 0, false, null, 7);
                r.EventBreakItem.Rows.Add(id, "EV2", "B2", "CUSTOMER_CODE", "CUSTOMER_CODE", 1);
            }, id => Generate(id, i => i.SetObjectData("OBJ_GEN_ORDER", data), PrintDiv.Excel)).ResultData.GetOutputData().ReportFile;
            using (IWorkbook book = WorkbookFactory.Create(file.FullName))
            {
                // Each of the sheets at index 2 and 3 must hold the page end exactly once, neither
                // missing nor repeated.
                Assert.Equal(new[] { 1, 1 }, new[] { 2, 3 }.Select(i => Rows(book.GetSheetAt(i)).Count(r => r == "End of page")));
            }
        }

        /// <summary>
        /// Neither 0.07 nor 0.57 has an exact binary double, so a rounding that went through double
        /// could move them by 0.01. A decimal already at two places must come back unchanged.
        /// </summary>
        [Theory]
        [InlineData(true, "0.07")]
        [InlineData(false, "0.57")]
        public void RoundingKeepsAValueAlreadyAtItsScale(bool up, string value)
        {
            // The invariant culture makes "." the decimal point whatever the machine's locale.
            decimal val = decimal.Parse(value, CultureInfo.InvariantCulture);
            Assert.Equal(val, up ? ReportBuilderUtil.RoundUp(val, 2) : ReportBuilderUtil.RoundDown(val, 2));
        }

        /// <summary>
        /// E92143 is a data transfer item the template lacks, and E92203 is a template file that
        /// does not exist. Both arrive as ListSystemException.
        /// </summary>
        [Theory]
        [InlineData("E92143")]
        [InlineData("E92203")]
        public void DefinitionTheTemplateLacksIsRefused(string error)
        {
            var e = Assert.Throws<ListSystemException>(() => WithReport(r =>
            {
                if (error == "E92143")
                {
                    r.DataTransfer.First(t => t.ItemId == "TAX").ItemId = "NO_SUCH_ITEM";
                }
                else
                {
                    r.ExcelBasical[0].TemplateFileName = "NO_SUCH_TEMPLATE.xlsx";
                }
            }, id => Generate(id, null, PrintDiv.Excel)));
            Assert.Equal(error, e.MessageId);
        }

        /// <summary>
        /// With FrequencyCount 5 and two counted records, the BreakAfter section fires and leaves 5
        /// - 2 = 3 blank rows to fill.
        /// </summary>
        [Fact]
        public void FrequencyBlankRowsFillTheBlockAtTheNextOtherEvent()
        {
            var context = new EventContext { ExistFrequencyEvent = true, FrequencyEventId = "EV1", FrequencyDetailEventId = "R1", FrequencyCount = 5 };
            Func<string, EventOccurUnit, ReportRepository.ReportDetailEventRow> detail = (id, unit) =>
            {
                // Each row comes from a fresh table and is never added to it. Only EventId,
                // DetailEventId and OccurUnit are set.
                var row = (ReportRepository.ReportDetailEventRow)new ReportRepository().ReportDetailEvent.NewRow();
                row.EventId = "EV1";
                row.DetailEventId = id;
                row.OccurUnit = unit;
                return row;
            };
            Assert.False(context.OccurFrequencyEvent(detail("R1", EventOccurUnit.Record)));
            Assert.False(context.OccurFrequencyEvent(detail("R1", EventOccurUnit.Record)));
            // Another record section of the event, and a page start, neither count nor reset.
            Assert.False(context.OccurFrequencyEvent(detail("R2", EventOccurUnit.Record)));
            Assert.False(context.OccurFrequencyEvent(detail("P1", EventOccurUnit.PageStart)));
            Assert.True(context.OccurFrequencyEvent(detail("A1", EventOccurUnit.BreakAfter)));
            Assert.Equal(3, context.FrequencyEventCount);
        }

        /// <summary>Generates the report for the Excel expansion outputs.</summary>
        private static CommonRuntimeData Generate(string reportId, Action<InputData> set, params PrintDiv[] outputs)
        {
            var input = new InputData { ReportId = reportId };
            // Every output is requested in Excel expansion mode.
            Array.ForEach(outputs, o => input.AddPrintInfo(RuntimeMode.ExcelExpansion, o));
            // Runs after the print entries are added, so it can change them as well.
            set?.Invoke(input);
            return BehindLicenceCheck.Generate(input);
        }

        /// <summary>Runs with a copy of SAMPLE_EX_01, changed, stored under a new ID.</summary>
        private static T WithReport<T>(Action<ReportRepository> change, Func<string, T> run)
        {
            // The copy gets a fresh ID, so the stored SAMPLE_EX_01 and other tests are left
            // untouched.
            string id = DbTestUtil.NewId("T_");
            ReportRepository report = new FileRepositoryLoader().Load("SAMPLE_EX_01", RuntimeExecuteType.PrintReport, null).ReportRepositoryList[0];
            // Only tables with a ReportId column are rekeyed; the rest are stored as loaded.
            foreach (DataTable table in report.Tables.Cast<DataTable>().Where(t => t.Columns.Contains("ReportId")))
            {
                table.Rows.Cast<DataRow>().ToList().ForEach(row => row["ReportId"] = id);
            }
            change(report);
            var data = new RepositoryData();
            data.ReportRepositoryList.Add(report);
            // The copy is stored before run and removed in the finally even when run throws, as
            // the refusal tests need.
            RepositoryWriterFactory.GetDbWriter().Write(data, null);
            try
            {
                return run(id);
            }
            finally
            {
                DbTestUtil.DeleteRepository(id);
            }
        }

        private static IEnumerable<string> Sheets(IWorkbook book)
        {
            return Enumerable.Range(0, book.NumberOfSheets).Select(book.GetSheetName);
        }

        /// <summary>Each row's cells as text, formulas by their computed value, joined by '|' (trailing empty cells left out).</summary>
        private static List<string> Rows(ISheet sheet)
        {
            // All formulas are evaluated first, so formula cells have cached results to read.
            sheet.Workbook.GetCreationHelper().CreateFormulaEvaluator().EvaluateAll();
            // A missing row reads as "", and LastCellNum is -1 on a row without cells. Numbers use
            // the invariant culture, so 999.99 keeps its point. TrimEnd also drops trailing cells
            // whose text is empty.
            return Enumerable.Range(0, sheet.LastRowNum + 1).Select(r => sheet.GetRow(r)).Select(row => row == null ? ""
                : string.Join("|", Enumerable.Range(0, row.LastCellNum < 0 ? 0 : row.LastCellNum).Select(c => row.GetCell(c)).Select(c => c == null ? ""
                    : (c.CellType == CellType.Formula ? c.CachedFormulaResultType : c.CellType) == CellType.Numeric ? c.NumericCellValue.ToString(CultureInfo.InvariantCulture) : c.StringCellValue)).TrimEnd('|')).ToList();
        }

        private static IEnumerable<IPicture> Pictures(ISheet sheet)
        {
            // An .xlsx sheet has an XSSFDrawing and an .xls sheet an HSSFPatriarch; only the
            // pictures are kept from their shapes.
            return sheet.DrawingPatriarch is XSSFDrawing drawing ? drawing.GetShapes().OfType<IPicture>() : ((HSSFPatriarch)sheet.DrawingPatriarch).Children.OfType<IPicture>();
        }
    }

    /// <summary>A plug-in factory whose Excel edit plug-in puts an image at F1 of each page.</summary>
    public class ImagePluginFactory : BaseListPluginFactory
    {
        public override BaseDataEditExPlugin CreateExEditPlugin()
        {
            return new ImagePlugin();
        }

        private class ImagePlugin : BaseDataEditExPlugin
        {
            public override void PostEditPage(DataObject dataObject, ReportRepository.ReportDetailEventRow currentDetailEvent)
            {
                // Only at a page start, so each page gets one image.
                if (currentDetailEvent.OccurUnit == EventOccurUnit.PageStart)
                {
                    // Zero-based column 5 and row 0 is cell F1, read back as column 5.
                    builder.SetActivePosition(5, 0);
                    using (var image = new Bitmap(4, 4))
                    {
                        builder.PutImage(image, false);
                    }
                }
            }
        }
    }
}
