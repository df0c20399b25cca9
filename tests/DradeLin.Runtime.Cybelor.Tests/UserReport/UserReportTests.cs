using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DradeLin.Common.Configuration;
using DradeLin.Common.Consts;
using DradeLin.Common.Consts.Enums;
using DradeLin.Common.Exceptions;
using DradeLin.Common.Report.Def;
using DradeLin.Common.Util;
using DradeLin.Runtime.Cybelor.Model;
using DradeLin.Runtime.Cybelor.Model.Input;
using DradeLin.Runtime.Cybelor.Tests.Db;
using DradeLin.Runtime.Cybelor.UserReport.Create.Ex;
using DradeLin.Runtime.Cybelor.UserReport.Customize.Ex;
using NPOI.SS.UserModel;
using Xunit;

namespace DradeLin.Runtime.Cybelor.Tests.UserReport
{
    /// <summary>
    /// User reports made from the sample Excel report's downloaded files (PrepareCustomFiles):
    /// registered in a database-kept (SAMPLE) and a file-kept (SAMPLE_FILE) project, listed,
    /// customised under a key, generated with it and deleted; faulty uploads.
    /// </summary>
    public class UserReportTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance per test, so each test gets its own temporary folder, removed
        /// in Dispose.
        /// </summary>
        private readonly string dir = Directory.CreateTempSubdirectory("ur").FullName;

        private readonly ReportCreator creator = new ReportCreator();

        private readonly ReportCustomizer customizer = new ReportCustomizer();

        public void Dispose()
        {
            // Clears the thread-local project ID so a later test on this thread does not start
            // with this test's project.
            ThreadLocalStorage.PROJECT_ID = null;
            Directory.Delete(dir, true);
        }

        [Theory]
        [InlineData("SAMPLE")]
        [InlineData("SAMPLE_FILE")]
        public void CopyOfSampleReportIsRegisteredListedAndDeleted(string project)
        {
            string id = DbTestUtil.NewId("UR_");
            try
            {
                UserReportInfo upload = CopyOfSample(project, id);
                // A language variant of the template, registered under "en". It must land in the
                // layout folder as the ID plus "_en.xlsx".
                string variant = Path.Combine(dir, id, id + "_en.xlsx");
                File.Copy(upload.UploadTemplatePath[UserReportInfo.TEMPLATE], variant);
                upload.AddUploadTemplatePath("en", variant);
                Assert.Empty(creator.CreateReport(upload).ErrorDetails);
                string layout = Path.Combine(ProjectConfigManager.ProjectPath, PJPath.PROJECT_SERVER_LAYOUT);
                Assert.True(File.Exists(Path.Combine(layout, id + "_en.xlsx")));
                Assert.Equal(id, Assert.Single(creator.GetUserReportList(project, id)).ReportId);
                List<ReportInfo> all = creator.GetAllReportList(project);
                Assert.True(all.Single(r => r.ReportId == id).UserReportFlg);
                // Only the user-made copy is flagged as a user report, never the sample reports.
                Assert.DoesNotContain(all, r => r.UserReportFlg && r.ReportId.StartsWith("SAMPLE"));
                Assert.Contains(id, creator.GetAllUserReportList(project).Select(r => r.ReportId));

                Assert.True(creator.DeleteUserReport(project, id));
                Assert.DoesNotContain(id, creator.GetAllReportList(project).Select(r => r.ReportId));
                Assert.Empty(creator.GetUserReportList(project, id));
                // Deleting the user report removes both its template files.
                Assert.False(File.Exists(Path.Combine(layout, id + ".xlsx")));
                Assert.False(File.Exists(Path.Combine(layout, id + "_en.xlsx")));
            }
            finally
            {
                // Cleanup runs even after a failed assertion or an earlier successful delete.
                creator.DeleteUserReport(project, id);
            }
        }

        [Fact]
        public void CustomizeKeyIsRegisteredGeneratedWithAndDeleted()
        {
            string id = DbTestUtil.NewId("UR_"), key = "K1";
            try
            {
                Assert.Empty(creator.CreateReport(CopyOfSample("SAMPLE", id)).ErrorDetails);
                List<string> files = customizer.PrepareCustomFiles(new UserReportInfo { ProjectId = "SAMPLE", ReportId = id, CustomizeKey = key, OutputDir = Path.Combine(dir, key) });
                // files[0] is the config and files[1] the template. Here the fixed text is changed
                // in the config.
                Edit(files[0], "FixedValue", "Order list", "Customized list");
                // In the template, any cell reading "Order" is changed, whatever its column.
                Edit(files[1], null, "Order", "Order #");
                var upload = new UserReportInfo { ProjectId = "SAMPLE", ReportId = id, CustomizeKey = key };
                upload.AddUploadTemplatePath(UserReportInfo.CONFIG, files[0]);
                upload.AddUploadTemplatePath(UserReportInfo.TEMPLATE, files[1]);
                Assert.Empty(customizer.RegisterCustomFiles(upload).ErrorDetails);
                Assert.Equal(new[] { key }, creator.GetUserReportList("SAMPLE", id, true).Single().CustomizeKeys);

                var input = new InputData { ReportId = id, UserCustomizeKey = key };
                input.AddPrintInfo(RuntimeMode.ExcelExpansion, PrintDiv.Excel);
                using (IWorkbook book = WorkbookFactory.Create(BehindLicenceCheck.Generate(input).ResultData.GetOutputData().ReportFile.FullName))
                {
                    ISheet sheet = book.GetSheetAt(0);
                    // A1 and B3 of the output show both edits, so generation used the customised
                    // files under the key.
                    Assert.Equal(new[] { "Customized list", "Order #" }, new[] { sheet.GetRow(0).GetCell(0).StringCellValue, sheet.GetRow(2).GetCell(1).StringCellValue });
                }

                Assert.True(customizer.DeleteCustomizedReport("SAMPLE", id, key));
                Assert.Empty(customizer.GetCustomizedReportKeyList("SAMPLE", id));
            }
            finally
            {
                creator.DeleteUserReport("SAMPLE", id);
            }
        }

        [Theory]
        [InlineData("SAMPLE")]
        [InlineData("SAMPLE_FILE")]
        public void RefusedTemplateUndoesTheRegistration(string project)
        {
            string id = DbTestUtil.NewId("UR_");
            // The template's file name does not match the config's TemplateFileName.
            UserReportInfo upload = CopyOfSample(project, id, "OTHER.xlsx");

            // This refusal is thrown, unlike the faults that come back in ErrorDetails.
            Assert.Equal("E92226", Assert.Throws<ListApplicationException>(() => creator.CreateReport(upload)).MessageId);
            // The refused upload leaves nothing registered in either kind of project.
            Assert.DoesNotContain(id, creator.GetAllReportList(project).Select(r => r.ReportId));
            Assert.Empty(creator.GetUserReportList(project, id));
        }

        /// <summary>
        /// Creating a report: the sample's own ID (E92224), a non-numeric sort order (E92236),
        /// edited fixed text (E92235) or an empty template name (E92237). Customising: a changed
        /// report ID (E92225).
        /// </summary>
        [Theory]
        [InlineData(false, "ReportId", "SAMPLE_EX_01", "SAMPLE_EX_01", "E92224")]
        [InlineData(false, "SortOrder", "1", "x", "E92236")]
        [InlineData(false, null, "FixedValue", "Fixed", "E92235")]
        [InlineData(false, "TemplateFileName", "SAMPLE_EX.xlsx", "", "E92237")]
        [InlineData(true, "ReportId", "SAMPLE_EX_01", "SAMPLE_EX_02", "E92225")]
        public void FaultyUploadComesBackInErrorDetails(bool customize, string column, string from, string to, string code)
        {
            List<string> files = customizer.PrepareCustomFiles(new UserReportInfo { ProjectId = "SAMPLE", ReportId = "SAMPLE_EX_01", OutputDir = dir });
            Edit(files[0], column, from, to);
            var upload = new UserReportInfo { ProjectId = "SAMPLE", ReportId = "SAMPLE_EX_01", CustomizeKey = customize ? "K1" : null };
            upload.AddUploadTemplatePath(UserReportInfo.CONFIG, files[0]);
            upload.AddUploadTemplatePath(UserReportInfo.TEMPLATE, files[1]);

            List<string> errors = (customize ? customizer.RegisterCustomFiles(upload) : creator.CreateReport(upload)).ErrorDetails;

            // Each error detail begins with its code and a colon.
            Assert.StartsWith(code + ":", errors.First());
            // A refused customisation leaves no key registered.
            Assert.DoesNotContain("K1", customizer.GetCustomizedReportKeyList("SAMPLE", "SAMPLE_EX_01"));
        }

        /// <summary>
        /// The sample Excel report's downloaded config and template, edited into a new report with
        /// the ID (its template renamed to match, unless another file name is given), as an upload
        /// to the project.
        /// </summary>
        private UserReportInfo CopyOfSample(string project, string id, string templateFile = null)
        {
            List<string> files = customizer.PrepareCustomFiles(new UserReportInfo { ProjectId = "SAMPLE", ReportId = "SAMPLE_EX_01", OutputDir = Path.Combine(dir, id) });
            // The config's report ID and template name are changed to the new ID.
            Edit(files[0], "ReportId", "SAMPLE_EX_01", id);
            Edit(files[0], "TemplateFileName", "SAMPLE_EX.xlsx", id + ".xlsx");
            string template = Path.Combine(dir, id, templateFile ?? id + ".xlsx");
            // The template is renamed to match the config, unless another name is given for a
            // mismatch case.
            File.Move(files[1], template);
            var upload = new UserReportInfo { ProjectId = project, ReportId = id };
            upload.AddUploadTemplatePath(UserReportInfo.CONFIG, files[0]);
            upload.AddUploadTemplatePath(UserReportInfo.TEMPLATE, template);
            return upload;
        }

        /// <summary>
        /// Replaces a text in a workbook's cells: under the header (first row) named column, or in
        /// any cell when column is null.
        /// </summary>
        private static void Edit(string path, string column, string from, string to)
        {
            IWorkbook book;
            using (FileStream stream = File.OpenRead(path))
            {
                book = WorkbookFactory.Create(stream);
            }
            for (int s = 0; s < book.NumberOfSheets; s++)
            {
                ISheet sheet = book.GetSheetAt(s);
                IRow header = sheet.GetRow(0);
                // Missing rows are skipped, and only the cells each row holds are visited.
                foreach (ICell cell in Enumerable.Range(0, sheet.LastRowNum + 1).Select(sheet.GetRow).Where(r => r != null).SelectMany(r => r.Cells))
                {
                    if (cell.CellType == CellType.String && cell.StringCellValue == from
                        && (column == null || header.GetCell(cell.ColumnIndex)?.StringCellValue == column))
                    {
                        cell.SetCellValue(to);
                    }
                }
            }
            using (FileStream stream = File.Create(path))
            {
                book.Write(stream, false);
            }
        }
    }
}
