using System.Collections.Generic;
using System.Text;

namespace Obledex.IO
{
    /// <summary>
    /// Splits one comma-separated line into fields. A field in double quotes may hold commas, and
    /// a doubled quote inside it stands for one quote.
    /// </summary>
    public class Csv
    {
        private readonly List<string> fields = new List<string>();

        /// <summary>Takes the line apart and returns the number of fields.</summary>
        public int getline(string line)
        {
            fields.Clear();
            StringBuilder field = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                if (quoted)
                {
                    if (c == '"' && i + 1 < line.Length && line[i + 1] == '"')
                        field.Append(line[++i]);
                    else if (c == '"')
                        quoted = false;
                    else
                        field.Append(c);
                }
                else if (c == '"')
                    quoted = true;
                else if (c == ',')
                {
                    fields.Add(field.ToString());
                    field.Clear();
                }
                else
                    field.Append(c);
            }
            fields.Add(field.ToString());
            return fields.Count;
        }

        /// <summary>The field at the index, or "" past the last field.</summary>
        public string getfield(int index)
        {
            return index < fields.Count ? fields[index] : "";
        }
    }
}
