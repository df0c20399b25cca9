using System;
using DradeLin.Common.Util;
using Xunit;

namespace DradeLin.Runtime.Cybelor.Tests.Common
{
    /// <summary>
    /// Loaded by AssemblyLoader from the tests' own assembly file.
    /// </summary>
    public class LoaderTarget
    {
    }

    /// <summary>
    /// Plug-in classes created from assembly files.
    /// </summary>
    public class AssemblyLoaderTests
    {
        private const string DLL = "DradeLin.Runtime.Cybelor.Tests.dll";

        [Fact]
        public void LoadsFromTheFolderASettingNamesOrFromTheCallersFolder()
        {
            // A key missing from appsettings.txt is taken from the environment.
            Environment.SetEnvironmentVariable("CYBELOR_TEST_LIBRARY", AppContext.BaseDirectory);
            object fromSetting = AssemblyLoader.Load("CYBELOR_TEST_LIBRARY", DLL, typeof(LoaderTarget).FullName);
            object fromCaller = AssemblyLoader.Load(DLL, typeof(LoaderTarget).FullName);

            Assert.IsType<LoaderTarget>(fromSetting);
            Assert.IsType<LoaderTarget>(fromCaller);
            Assert.NotSame(fromSetting, fromCaller);
        }
    }
}
