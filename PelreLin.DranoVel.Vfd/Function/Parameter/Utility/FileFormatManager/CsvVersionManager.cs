using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using PelreLin.DranoVel.Product.Function.Parameter;

namespace PelreLin.DranoVel.Vfd.Function.Parameter.Utility.FileFormatManager
{
    /// <summary>
    /// The parameter CSV of this tree (no layout of the original is in the tree): row 0 holds
    /// "Vfd-" and the drive series, then the firmware version (what the import checks read);
    /// each further row holds a parameter's id, address and project value. Written and read in
    /// code page 950, as the import reads it.
    /// </summary>
    internal static class CsvVersionManager
    {
        public const string VERSION = "V1";

        public static bool Export(VfdParameterSettingBase unit, string fullPath, IVfdResource vfdResource)
        {
            var lines = new List<string>
            {
                Join("Vfd-" + vfdResource?.SeriesIdCode, vfdResource?.FirmwareVersionText ?? string.Empty, VERSION)
            };
            foreach (IParameterItem item in unit.GetAllParameters(unit))
                lines.Add(Join(item.Id, "0x" + item.Address.ToString("X4"), item.BufferValueText));
            File.WriteAllLines(fullPath, lines, Encoding.GetEncoding(950));
            return true;
        }

        /// <summary>Sets each listed parameter's project value; rows of unknown ids are skipped.</summary>
        public static bool Import(VfdParameterSettingBase unit, IDictionary<int, IList<string>> importFile)
        {
            if (importFile == null)
                return false;
            foreach (var row in importFile.Where(r => r.Key > 0 && r.Value.Count >= 3))
            {
                IParameterItem item = unit.GetParameterById(row.Value[0]);
                if (item != null && !item.IsReadOnly)
                    item.BufferValueText = row.Value[2];
            }
            return true;
        }

        private static string Join(params string[] fields) =>
            string.Join(",", fields.Select(f => (f ?? string.Empty).Contains(',') ? "\"" + f.Replace("\"", "\"\"") + "\"" : f ?? string.Empty));
    }
}
