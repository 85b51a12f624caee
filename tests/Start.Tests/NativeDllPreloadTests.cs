using System;
using System.IO;
using System.Linq;
using PelreLin.DranoVel.UIFramework.Helpers;
using Xunit;

namespace Start.Tests
{
    /// <summary>
    /// The shell's start preloads the assemblies deployed beside it; a native DLL among them is passed over.
    /// </summary>
    public class NativeDllPreloadTests
    {
        [Fact]
        public void ANativeDllBesideTheProgramDoesNotStopThePreload()
        {
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "NativeDriver");
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, "driver.dll"), new byte[] { 0x4D, 0x5A, 0x90, 0, 3, 0, 0, 0 });
            try
            {
                AssemblyHelper.PreLoadDeployedAssemblies();

                Assert.Contains(AppDomain.CurrentDomain.GetAssemblies(), a => a.GetName().Name == "PelreLin.DranoVel.Tag");
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
