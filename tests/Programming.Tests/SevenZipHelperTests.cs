using System;
using System.IO;
using SevenZip;
using Xunit;

namespace Programming.Tests
{
    /// <summary>
    /// 220's helper runs the archive tool for the library install and the Quamevik upload and download.
    /// </summary>
    public class SevenZipHelperTests
    {
        [Fact]
        public void AFailedUnpackThrowsSoTheCallerDoesNotTakeItForDone()
        {
            string work = Path.Combine(Path.GetTempPath(), "sevenzip-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(work);
            try
            {
                string notAnArchive = Path.Combine(work, "Motor.diaCompiledLibrary");
                File.WriteAllText(notAnArchive, "plain text");

                Assert.Throws<InvalidOperationException>(() => new SevenZipHelper("7za").DecompressZip(notAnArchive, Path.Combine(work, "out")));
            }
            finally
            {
                Directory.Delete(work, true);
            }
        }
    }
}
