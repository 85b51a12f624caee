using System;
using System.IO;
using SevenZip;

namespace SolsaVel.Network.ProjectConverter
{
    /// <summary>
    /// Unpacks the 7z archives that the old builders saved their projects in.
    /// </summary>
    internal static class Compression
    {
        /// <summary>
        /// True when the archive gave files into the folder.
        /// </summary>
        internal static bool Decompress7z(string archivePath, string destinationDirectory)
        {
            var entryCount = Directory.GetFileSystemEntries(destinationDirectory).Length;
            try
            {
                new SevenZipHelper(@"7zTool\7za.exe").DecompressZip(archivePath, destinationDirectory);
            }
            catch (InvalidOperationException)
            {
                return false;
            }
            return Directory.GetFileSystemEntries(destinationDirectory).Length > entryCount;
        }
    }
}
