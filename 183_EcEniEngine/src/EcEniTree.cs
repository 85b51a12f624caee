/*
 * Keeps a list of links, each attaching a device (Src) to a parent (Dst) with a kind and a text
 * payload, usually a port number, and offers a view of them ordered by that number. Every mutating
 * method marks the list as modified. SortedEntries then rebuilds its cached order on the next
 * read: GenerateSortPositions numbers the entries, and SortList arranges them by those numbers.
 * Sorting writes SortPosition into the shared Entry objects themselves. Entry also formats itself
 * for display and compares by that text.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DraneZa;

namespace EcEniEngine
{
    public class EcEniTree
    {
        public enum EntryType
        {
            EUnknown = 0,
            ESlave = 1,
            EMaster = 2,
            EHcSlave = 3,
            EDisabled = 4,
            EDisconnected = 5
        }

        private readonly List<Entry> _entries;
        private List<Entry> _sortedEntries;
        private bool _modified;

        /// <summary>
        /// Returns a read-only wrapper over the live list, so later changes show through it.
        /// </summary>
        public ReadOnlyCollection<Entry> Entries { get { return _entries.AsReadOnly(); } }

        public ReadOnlyCollection<Entry> SortedEntries
        {
            get
            {
                // The cache refreshes only after changes made through this class; editing an
                // entry's TypeData directly does not mark the list as modified.
                if (_sortedEntries == null || _modified)
                {
                    _modified = false;
                    if (Entries.Count == 0) // Nothing to sort
                    {
                        _sortedEntries = Entries.Select(e => e).ToList();
                        return _sortedEntries.AsReadOnly();
                    }
                    // If any entry lacks a device at either end, the entries are left in insertion
                    // order.
                    if (Entries.Any(e => ((e.Dst == null) || (e.Src == null)))) // Something is null, can not sort
                    {
                        _sortedEntries = Entries.Select(e => e).ToList(); // no sorting
                        return _sortedEntries.AsReadOnly();
                    }

                    GenerateSortPositions();

                    // and execute it
                    var sortTree = new List<Entry>();
                    sortTree.AddRange(_entries);

                    SortList(sortTree);
                    _sortedEntries = sortTree;
                }
                return _sortedEntries.AsReadOnly();
            }
        }

        public EcEniTree()
        {
            _entries = new List<Entry>();
        }

        public void Add(EcEniTreeDevice parent, EcEniTreeDevice device, uint port)
        {
            var et = EntryType.ESlave;
            Add(new Entry { Dst = parent, Src = device, Type = et, TypeDataAsUint = port });
        }

        public void Insert(int index, EcEniTreeDevice parent, EcEniTreeDevice device, uint port)
        {
            var et = EntryType.ESlave;
            Insert(index, new Entry { Dst = parent, Src = device, Type = et, TypeDataAsUint = port });
        }

        public void Add(Entry entry)
        {
            if (Logger.InternalError.AssertArgument(entry != null, "EcEniTree.Add(): entry is null!")) return;
            _entries.Add(entry);
            _modified = true;
        }

        public void Insert(int index, Entry entry)
        {
            if (Logger.InternalError.AssertArgument(entry != null, "EcEniTree.Insert(): entry is null!"))
            {
                return;
            }

            _entries.Insert(index, entry);
            _modified = true;
        }

        public void AddRange(IEnumerable<Entry> entries)
        {
            if (Logger.InternalError.AssertListArgument(entries, "EcEniTree.AddRange(): entries is null!")) return;
            _entries.AddRange(entries);
            _modified = true;
        }

        public void Remove(Entry entry)
        {
            if (Logger.InternalError.AssertArgument(entry != null, "EcEniTree.Remove(): entry is null!")) return;
            _entries.Remove(entry);
            _modified = true;
        }

        public void Clear()
        {
            _entries.Clear();
            _modified = true;
        }

        private void GenerateSortPositions()
        {
            if (_entries.Count == 0) return;
            foreach (var entry in _entries)
            {
                entry.SortPosition = 0;
            }
            uint pos = 0;
            // OrderBy is stable, so entries with equal numbers keep their insertion order, and
            // non-numeric payloads read as uint.MaxValue and come last. Each entry gets a distinct
            // position from 1 up to the count; for example, ports 2, 0 and 1 get positions 3, 1
            // and 2.
            foreach (var entry in _entries.OrderBy(e => e.TypeDataAsUint))
            {
                entry.SortPosition = ++pos;
            }
        }

        /// <summary>
        /// Rebuilds the list by walking positions from 1 up to the highest and collecting the
        /// entries at each position. With the distinct positions from GenerateSortPositions, this
        /// gives the same order as sorting by the payload number. Every entry needs a position of
        /// at least 1, since position 0 is never visited.
        /// </summary>
        private void SortList(List<Entry> entries)
        {
            if (entries.Count == 0) return;
            var sortedList = new List<Entry>();
            var positionCeiling = entries.Max(e => e.SortPosition);
            for (uint sortPosition = 1; sortPosition <= positionCeiling; ++sortPosition)
            {
                foreach (var entry in entries)
                {
                    if (entry.SortPosition == sortPosition) sortedList.Add(entry);
                }
            }
            entries.Clear();
            entries.AddRange(sortedList);
        }

        /// <summary>
        /// One tree link. TypeData stores its payload as text, which the As* properties read and
        /// write as a number, a ';'-separated list, or a list of numbers.
        /// </summary>
        public class Entry : System.IComparable
        {
            public EcEniTreeDevice Dst { get; set; }
            public EcEniTreeDevice Src { get; set; }
            public EntryType Type { get; set; }
            public string TypeData { get; set; }
            public uint SortPosition { get; set; }

            public uint TypeDataAsUint
            {
                get
                {
                    uint ret;
                    // Empty or non-numeric text reads as uint.MaxValue.
                    if (uint.TryParse(TypeData, out ret)) return ret;
                    return uint.MaxValue;
                }
                set { TypeData = value.ToString(); }
            }

            public string[] TypeDataAsArray
            {
                get { return TypeData.Split(';'); }
                set
                {
                    var tdStr = "";
                    foreach (var tdPart in value)
                    {
                        if (tdStr.Length > 0) tdStr += ";";
                        tdStr += tdPart;
                    }
                    TypeData = tdStr;
                }
            }

            public uint[] TypeDataAsUintArray
            {
                // Each part goes through uint.Parse, so "1;2" gives {1, 2}, while an empty or
                // non-numeric part throws a FormatException.
                get { return TypeDataAsArray.Select(uint.Parse).ToArray(); }
                set
                {
                    var tdStr = "";
                    foreach (var tdPart in value)
                    {
                        if (tdStr.Length > 0) tdStr += ";";
                        tdStr += tdPart.ToString();
                    }
                    TypeData = tdStr;
                }
            }

            public Entry()
            {
                TypeData = "";
            }

            /// <summary>
            /// Slave links show the payload in hexadecimal, so port 16 prints as "DEVICE1 -&gt;
            /// DEVICE0 (10)". Hot-connect links show the first number of the list.
            /// </summary>
            public override string ToString()
            {
                switch (Type)
                {
                    case EntryType.EMaster:
                        return string.Format("{0} -> MASTER", Src.ToTreeName());
                    case EntryType.EHcSlave:
                        {
                            var hcNode = TypeDataAsUintArray;
                            return hcNode.Length > 0 ?
                                string.Format("{0} -> HC{1}", Src.ToTreeName(), hcNode[0]) :
                                string.Format("{0} -> HC{1}", Src.ToTreeName(), TypeDataAsUint);
                        }
                    case EntryType.ESlave:
                        return string.Format("{0} -> {1} ({2:X})", Src.ToTreeName(), Dst.ToTreeName(), TypeDataAsUint);
                    case EntryType.EDisabled:
                        return string.Format("{0} -> DISABLED", Src.ToTreeName());
                    case EntryType.EDisconnected:
                        return string.Format("{0} -> DISCONNECTED", Src.ToTreeName());
                    default:
                        return string.Format("{0} -> UNKNOWN", Src.ToTreeName());
                }
            }

            /// <summary>
            /// Orders entries by their display strings using string.CompareTo, which is
            /// culture-sensitive, and not by port or position.
            /// </summary>
            public int CompareTo(object obj)
            {
                return ToString().CompareTo(obj.ToString());
            }
        }
    }
}
