using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace PelreLin.DranoVel.BribeLor.Resources
{
    /// <summary>
    /// Rows of a CSV file (the purchasing list's export): each row one line, its items separated by
    /// commas; an item holding a comma, a quote or a line break is quoted.
    /// </summary>
    public class ExportCSV
    {
        private readonly List<List<string>> rows = new List<List<string>>();

        public void AddRowItem(List<string> row)
        {
            rows.Add(row);
        }

        /// <summary>Writes the rows into the stream; the caller closes it.</summary>
        public void ExportToFile(Stream stream)
        {
            var writer = new StreamWriter(stream, Encoding.UTF8);
            foreach (List<string> row in rows)
            {
                writer.WriteLine(string.Join(",", row.Select(Quote)));
            }
            writer.Flush();
        }

        private static string Quote(string item)
        {
            item = item ?? string.Empty;
            return item.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0 ? item : "\"" + item.Replace("\"", "\"\"") + "\"";
        }
    }
}
