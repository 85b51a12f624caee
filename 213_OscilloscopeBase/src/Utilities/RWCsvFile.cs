using System.Collections.Generic;
using System.IO;
using System.Text;

namespace OscilloscopeBase.Utilities
{
    /// <summary>
    /// Reads the rows of a comma separated file; a field in double quotes may hold commas, and ""
    /// inside it stands for one quote.
    /// </summary>
    public class RWCsvFile
    {
        /// <summary>
        /// The fields of each line, or null when the file does not exist.
        /// </summary>
        public List<string[]> ReadValues(string filePath)
        {
            if (!File.Exists(filePath))
                return null;
            List<string[]> rows = new List<string[]>();
            foreach (string line in File.ReadAllLines(filePath, Encoding.Default))
            {
                List<string> fields = new List<string>();
                StringBuilder field = new StringBuilder();
                bool quoted = false;
                for (int i = 0; i < line.Length; i++)
                {
                    char c = line[i];
                    if (quoted && c == '"' && i + 1 < line.Length && line[i + 1] == '"')
                        field.Append(line[++i]);
                    else if (c == '"')
                        quoted = !quoted;
                    else if (c == ',' && !quoted)
                    {
                        fields.Add(field.ToString());
                        field.Clear();
                    }
                    else
                        field.Append(c);
                }
                fields.Add(field.ToString());
                rows.Add(fields.ToArray());
            }
            return rows;
        }
    }
}
