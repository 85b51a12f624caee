// 120's version of 038's ThirdPartyExeUtil, on 120's own types.
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using SolsaVel.Common.Utility;

namespace PelreLin.DranoVel.Network.EtherCAT
{
    /// <summary>
    /// Util class for calling third-party executables
    /// </summary>
    static class ThirdPartyExeUtil
    {
        /// <summary>
        /// Compress a file with LZMA compression algorithm
        /// </summary>
        /// <param name="source">The input file path</param>
        /// <param name="destination">The output file path</param>
        [MyResultCheck]
        internal static MyResult CompressWithLzma(string source, string destination)
        {
            // Checks the input file, not the compressor executable.
            if (!File.Exists(source))
                return MyResult.Failure("compressing utility does not exist");

            // A quote in the destination would end the quoted argument early and shift the
            // compressor's command line.
            if (destination != null && destination.Contains("\""))
                return MyResult.Failure("invalid destination path");

            try
            {
                var lzmaPath = Path.Combine(Application.StartupPath, @"ThirdPartyExe", "lzma.exe");

                var psi = new ProcessStartInfo
                {
                    CreateNoWindow = true,
                    WindowStyle = ProcessWindowStyle.Hidden,
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    FileName = lzmaPath,
                    Arguments = $@"e ""{source}"" ""{destination}"" -mt2",
                };

                // Both output streams are drained before waiting, so the child cannot block on a
                // full pipe while this thread waits for it to exit.
                using (var p = Process.Start(psi))
                {
                    p.StandardOutput.ReadToEnd();
                    p.StandardError.ReadToEnd();
                    p.WaitForExit();
                    if (p.ExitCode != 0)
                        return MyResult.Failure("compressing failed");
                }
            }
            catch (System.Exception ex)
            {
                // Start and I/O failures come back as a failed result instead of an exception; a
                // non-zero compressor exit code is checked above.
                return MyResult.Failure(ex.Message);
            }

            return MyResult.OK();
        }

        /// <summary>
        /// Decompress a file with LZMA compression algorithm
        /// </summary>
        /// <param name="source">The input file path</param>
        /// <param name="destination">The output file path</param>
        [MyResultCheck]
        internal static bool DecompressWithLzma(string source, string destination, bool useAlternativeLzma)
        {
            if (!File.Exists(source))
                return false;

            if (destination != null && destination.Contains("\""))
                return false;

            try
            {
                string lzmaPath = Path.Combine(Application.StartupPath, @"ThirdPartyExe", "lzma.exe");
                // The fallback path is tried only when asked for and the installed copy is
                // missing; it is relative to the working directory.
                if (useAlternativeLzma && !File.Exists(lzmaPath))
                {
                    lzmaPath = Path.Combine(@"..\..\TestData\ThirdPartyExe", "lzma.exe");
                }
                var psi = new ProcessStartInfo
                {
                    CreateNoWindow = true,
                    WindowStyle = ProcessWindowStyle.Hidden,
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    FileName = lzmaPath,
                    Arguments = $@"d ""{source}"" ""{destination}"" -mt2",
                };

                // Same drain-then-wait order as in compression, to avoid a pipe deadlock.
                using (var p = Process.Start(psi))
                {
                    p.StandardOutput.ReadToEnd();
                    p.StandardError.ReadToEnd();
                    p.WaitForExit();
                    if (p.ExitCode != 0)
                        return false;
                }
            }
            catch (System.Exception ex)
            {
                // Any failure, including a missing executable, just yields false.
                _ = ex.Message;
                return false;
            }

            return true;
        }
    }
}
