using System.Drawing;
using System.IO;
using System.Linq;

namespace SolsaVel.DescriptionFile.Parser.DDF
{
    public static partial class DdfParser
    {
        /// <summary>
        /// The folder of the DDF file whose icons are being read.
        /// </summary>
        private static string _iconFolderPath;

        /// <summary>
        /// The icon of the DDF file in the icon folder beside it (ProdSimIcon, ProdNetIcon), an image
        /// file named like the DDF file; the Unknown image when there is none.
        /// </summary>
        private static Image LoadIcon(string iconFolderName, string fileName)
        {
            var folder = Path.Combine(_iconFolderPath ?? string.Empty, iconFolderName);
            var file = Directory.Exists(folder)
                ? Directory.GetFiles(folder, fileName + ".*").FirstOrDefault()
                : null;
            if (file == null)
            {
                return Common.Utility.Properties.Resources.Unknown;
            }
            using (var stream = new MemoryStream(File.ReadAllBytes(file)))
            {
                return new Bitmap(stream);
            }
        }

        /// <summary>
        /// The meaning of the Field of a BitPar entry.
        /// </summary>
        private enum BitParField
        {
            Type,
            Separator
        }

        private static class DetailModuleInfo
        {
            /// <summary>
            /// Whether a FWVer attribute, one version or a comma-separated list, holds the version.
            /// </summary>
            internal static bool Checkversion(string version, string fwVer)
            {
                return fwVer.Split(',').Any(x => string.Equals(x.Trim(), version?.Trim(), System.StringComparison.OrdinalIgnoreCase));
            }
        }
    }
}
