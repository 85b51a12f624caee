// Stand-in for the LumenWorks CSV reader: reads comma-separated records, with an optional header row.
// A field in double quotes may hold the delimiter, line breaks and "" for a quote; unquoted fields are trimmed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace LumenWorks.Framework.IO.Csv
{
    public class CachedCsvReader : IDisposable
    {
        private readonly TextReader _reader;
        private readonly string[] _headers;
        private string[] _record;

        public CachedCsvReader(TextReader reader, bool hasHeaders)
        {
            _reader = reader;
            if (hasHeaders)
            {
                _headers = ReadRecord() ?? new string[0];
                FieldCount = _headers.Length;
            }
        }

        public char Delimiter { get; } = ',';

        public int FieldCount { get; private set; }

        /// <summary>The field of the current record at the index.</summary>
        public string this[int field] => _record[field];

        /// <summary>The index of the header with the name, -1 when there is none.</summary>
        public int GetFieldIndex(string header)
        {
            return _headers == null ? -1 : Array.IndexOf(_headers, header);
        }

        /// <summary>Moves to the next record; empty lines are skipped.</summary>
        public bool ReadNextRecord()
        {
            do
            {
                _record = ReadRecord();
            }
            while (_record != null && _record.Length == 1 && _record[0].Length == 0);
            if (_record == null)
            {
                return false;
            }
            if (_headers == null && FieldCount == 0)
            {
                FieldCount = _record.Length;
            }
            if (_record.Length < FieldCount)
            {
                // A short record reads as empty fields at its end.
                Array.Resize(ref _record, FieldCount);
                for (int i = 0; i < _record.Length; i++)
                {
                    _record[i] = _record[i] ?? string.Empty;
                }
            }
            return true;
        }

        public void CopyCurrentRecordTo(string[] array, int index)
        {
            Array.Copy(_record, 0, array, index, FieldCount);
        }

        public void Dispose()
        {
            _reader.Dispose();
        }

        private string[] ReadRecord()
        {
            if (_reader.Peek() < 0)
            {
                return null;
            }
            var fields = new List<string>();
            var field = new StringBuilder();
            bool quoted = false;
            bool inQuotes = false;
            while (true)
            {
                int c = _reader.Read();
                if (inQuotes)
                {
                    if (c < 0)
                    {
                        inQuotes = false;
                    }
                    else if (c == '"' && _reader.Peek() == '"')
                    {
                        _reader.Read();
                        field.Append('"');
                    }
                    else if (c == '"')
                    {
                        inQuotes = false;
                    }
                    else
                    {
                        field.Append((char)c);
                    }
                    continue;
                }
                if (c == '"' && field.ToString().Trim().Length == 0)
                {
                    field.Clear();
                    quoted = true;
                    inQuotes = true;
                }
                else if (c == Delimiter || c == '\n' || c == '\r' || c < 0)
                {
                    fields.Add(quoted ? field.ToString() : field.ToString().Trim());
                    field.Clear();
                    quoted = false;
                    if (c == '\r' && _reader.Peek() == '\n')
                    {
                        _reader.Read();
                    }
                    if (c != Delimiter)
                    {
                        return fields.ToArray();
                    }
                }
                else if (!quoted)
                {
                    field.Append((char)c);
                }
            }
        }
    }
}
