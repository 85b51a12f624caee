/*
 * Collects XML schema validation failures together with their line and position, and hands back
 * the first one recorded. Add appends entries in arrival order, Get reads index zero, and Clear
 * empties the list before a new validation run.
 */
using System.Collections.Generic;
using System.Xml.Schema;

namespace SolsaVel.Network.ProjectConverter.ECAT.Struct.ESIPaser
{
    internal class EcSchemaErrorHandler
    {
        public void Add(int line, int pos, XmlSchemaValidationException e)
        {
            _entries.Add(new Entry
            {
                Line = line,
                Pos = pos,
                Exception = e,
            });
        }

        /// <summary>
        /// Returns only the first recorded failure; with nothing added, the list indexer throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public void Get(out int line, out int pos, out XmlSchemaValidationException e)
        {
            line = _entries[0].Line;
            pos = _entries[0].Pos;
            e = _entries[0].Exception;
        }

        public void Clear()
        {
            _entries.Clear();
        }

        private readonly List<Entry> _entries = new List<Entry>();

        private class Entry
        {
            public int Line { get; set; }
            public int Pos { get; set; }
            public XmlSchemaValidationException Exception { get; set; }
        }
    }
}
