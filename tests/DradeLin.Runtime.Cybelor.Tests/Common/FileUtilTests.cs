using System.IO;
using DradeLin.Common.Exceptions;
using DradeLin.Common.Resources;
using DradeLin.Common.Util;
using Xunit;

namespace DradeLin.Runtime.Cybelor.Tests.Common
{
    /// <summary>
    /// File operations of the backup, restore and CSV copy.
    /// </summary>
    public class FileUtilTests
    {
        [Fact]
        public void BackupCopiesTheTreeAndDeleteDirEmptiesItButKeepsTheFolder()
        {
            string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            File.WriteAllText(Path.Combine(Directory.CreateDirectory(Path.Combine(root, "src", "sub")).FullName, "a.xml"), "x");
            string backup = Path.Combine(root, "backup");
            try
            {
                FileUtil.CopyDirectory(Path.Combine(root, "src"), backup, "", Word.Backup, Word.Make, false);
                Assert.Equal("x", File.ReadAllText(Path.Combine(backup, "sub", "a.xml")));

                FileUtil.DeleteDir(backup, "", Word.Backup, true);
                Assert.Empty(Directory.GetFileSystemEntries(backup));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void AFailedCopyThrowsTheMessageWithItsArguments()
        {
            string missing = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var e = Assert.Throws<ListApplicationException>(() => FileUtil.Copy(missing, missing + ".csv", "", Word.CsvFile, true));
            Assert.Equal("E60003: Failed to copy the CSV file. " + missing, e.Message);
        }
    }
}
