/*
 * Reads the ANSI code page stored at a fixed offset in an .isp project file header, returning
 * false with codePage 0 when the file is missing, lacks the case-sensitive .isp suffix, or is too
 * short.
 */
using PelreLin.DranoVel.Programming.Compilation;
using System;
using System.IO;

using IspSystem = PelreLin.DranoVel.Programming.Compilation.IspSystem;

namespace PelreLin.DranoVel.IspProgramming.Converter.ISP
{
    /// <summary>ISP file 格式轉為其他格式</summary>
    public static class IspFileUtility
    {
        public static bool TryGetAnsiCodePage(string ispFilePath, out int codePage)
        {
            var canGet = false;
            codePage = 0;

            if (File.Exists(ispFilePath) && ispFilePath.EndsWith(".isp"))
            {
                using (var fileStream = new FileStream(ispFilePath, FileMode.Open, FileAccess.Read))
                {
                    var byteList = new byte[fileStream.Length];
                    var length = fileStream.Read(byteList, 0, (int)fileStream.Length);

                    // Requiring length above offset + 5 leaves at least six bytes from the offset,
                    // enough for the four-byte Int32 read next.
                    if (length > IspSystem.ProjectFileHeaderLocation.AnsiCodePage + 5)
                    {
                        codePage = BitConverter.ToInt32(byteList, IspSystem.ProjectFileHeaderLocation.AnsiCodePage);
                        canGet = true;
                    }
                }
            }

            return canGet;
        }
    }
}
