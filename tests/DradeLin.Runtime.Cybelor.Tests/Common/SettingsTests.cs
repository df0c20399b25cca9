using System.IO;
using DradeLin.Common.Configuration;
using DradeLin.Common.Configuration.Server;
using DradeLin.Common.Consts;
using DradeLin.Common.Consts.Enums;
using DradeLin.Common.Util;
using Xunit;

namespace DradeLin.Runtime.Cybelor.Tests.Common
{
    /// <summary>
    /// Settings read from the sample settings folder.
    /// </summary>
    public class SettingsTests
    {
        [Fact]
        public void ProjectSettingsComeFromTheCurrentProjectsFolder()
        {
            string projects = Path.GetFullPath(Path.Combine(TestSettings.SettingsDir, "..", "projects"));
            Assert.Equal("SAMPLE", ProjectConfigManager.ProjectId);
            Assert.Equal(Path.Combine(projects, "SAMPLE"), ProjectConfigManager.ProjectPath);
            Assert.Equal(Database.PostgreSQL, ProjectConfigManager.GetProjectInfo().Database);
            Assert.Equal(RepositoryManageType.Db, ProjectConfigManager.GetProjectInfo().RepositoryManageType);
            Assert.Equal("Npgsql", ProjectConfigManager.GetDefaultDbConnectionInfo().DataProvider);

            // The thread's project wins over DEFAULT_PROJECT_ID.
            ThreadLocalStorage.PROJECT_ID = "OTHER";
            try
            {
                Assert.Equal(Path.Combine(projects, "OTHER"), ProjectConfigManager.ProjectPath);
            }
            finally
            {
                ThreadLocalStorage.PROJECT_ID = null;
            }
        }

        [Fact]
        public void SettingsAreTypedAndRelativePathsTakenFromTheSettingsFolder()
        {
            string sample = Path.GetFullPath(Path.Combine(TestSettings.SettingsDir, ".."));
            Assert.Equal(Path.Combine(sample, "lib"), AppSettingsUtil.GetValue(AppSettingsKey.LIBRARY_PATH));
            Assert.Equal(Path.Combine(sample, "output", "csv"), ServerLibConfig.OutputCsv.OutputDir);
            Assert.Equal(Quotation.Double, ServerLibConfig.OutputCsv.Quotation);
            Assert.Equal(30, ServerLibConfig.Database.CommandTimeout);
            Assert.Equal(new[] { "CATEGORY1", "CATEGORY2", "CATEGORY3", "CATEGORY4" }, ServerLibConfig.ListOutputData.ColumnNameList);
            Assert.False(AppSettingsUtil.IsAzurePlatfrom());
        }
    }
}
