using System;
using System.Collections.Generic;
using System.IO;

namespace Obledex.IO
{
    /// <summary>
    /// An INI file of "[section]" headers and "key=value" lines. Each call reads or rewrites the
    /// file, so several instances on one path stay in step.
    /// </summary>
    public class Ini
    {
        private readonly string path;

        public Ini(string path)
        {
            this.path = path;
        }

        /// <summary>
        /// Sets the key in the section, adding either when missing. A null value removes the key.
        /// </summary>
        public void Write(string section, string key, string value)
        {
            List<string> lines = File.Exists(path) ? new List<string>(File.ReadAllLines(path)) : new List<string>();
            int start = FindSection(lines, section);
            if (start < 0)
            {
                if (value == null)
                    return;
                lines.Add("[" + section + "]");
                lines.Add(key + "=" + value);
            }
            else
            {
                int end = start + 1;
                while (end < lines.Count && !IsSection(lines[end]))
                    end++;
                int at = FindKey(lines, start + 1, end, key);
                if (at >= 0 && value == null)
                    lines.RemoveAt(at);
                else if (at >= 0)
                    lines[at] = key + "=" + value;
                else if (value != null)
                    lines.Insert(end, key + "=" + value);
            }
            string dir = Path.GetDirectoryName(path);
            if (!String.IsNullOrEmpty(dir))
                Directory.CreateDirectory(dir);
            File.WriteAllLines(path, lines);
        }

        /// <summary>
        /// The key's value, cut to size - 1 characters, or the default when the file, section or
        /// key is missing. Section and key names are matched without regard to case.
        /// </summary>
        public string ReadString(string section, string key, string defaultValue, int size)
        {
            string value = defaultValue;
            if (File.Exists(path))
            {
                List<string> lines = new List<string>(File.ReadAllLines(path));
                int start = FindSection(lines, section);
                if (start >= 0)
                {
                    int end = start + 1;
                    while (end < lines.Count && !IsSection(lines[end]))
                        end++;
                    int at = FindKey(lines, start + 1, end, key);
                    if (at >= 0)
                        value = lines[at].Substring(lines[at].IndexOf('=') + 1).Trim();
                }
            }
            return value.Length < size ? value : value.Substring(0, size - 1);
        }

        private static bool IsSection(string line)
        {
            string l = line.Trim();
            return l.StartsWith("[") && l.EndsWith("]");
        }

        private static int FindSection(List<string> lines, string section)
        {
            for (int i = 0; i < lines.Count; i++)
            {
                if (IsSection(lines[i]) && String.Equals(lines[i].Trim().Trim('[', ']').Trim(), section, StringComparison.OrdinalIgnoreCase))
                    return i;
            }
            return -1;
        }

        private static int FindKey(List<string> lines, int from, int to, string key)
        {
            for (int i = from; i < to; i++)
            {
                int eq = lines[i].IndexOf('=');
                if (eq > 0 && String.Equals(lines[i].Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase))
                    return i;
            }
            return -1;
        }
    }
}
