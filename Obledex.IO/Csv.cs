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
        private readonly Encoding encoding = Encoding.UTF8;

        public Csv()
        {
        }

        /// <summary>A reader of files in the given encoding.</summary>
        public Csv(Encoding encoding)
        {
            this.encoding = encoding ?? Encoding.UTF8;
        }

        /// <summary>Reads every line of the file into data, by line number from 0.</summary>
        public void Read(string path, IDictionary<int, IList<string>> data)
        {
            int row = 0;
            foreach (string line in System.IO.File.ReadAllLines(path, encoding))
            {
                int count = getline(line);
                var values = new List<string>(count);
                for (int i = 0; i < count; i++)
                    values.Add(getfield(i));
                data[row++] = values;
            }
        }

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
