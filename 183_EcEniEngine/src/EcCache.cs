/*
 * Keeps entries ordered from least to most recently added or found, and evicts the oldest one when
 * a size limit is reached. Find asks each entry in turn whether it matches the given data. A hit
 * is moved to the end of the list, so index 0 always holds the remaining entry that has gone
 * longest without being added or found.
 */
using System.Collections.Generic;
using System.Linq;
using DraneZa;

namespace EcEniEngine
{
    public class EcCache
    {
        // caching
        public interface IEntry
        {
            bool IsMatch(object data);
        }

        private readonly int _maxEntries;
        private readonly List<IEntry> _entries;

        /// <summary>
        /// A maxEntries of zero or less leaves the cache unbounded, because Add only evicts when
        /// the limit is positive.
        /// </summary>
        public EcCache(int maxEntries = 0)
        {
            _entries = new List<IEntry>();
            _maxEntries = maxEntries;
        }

        public void Clear()
        {
            _entries.Clear();
        }

        public void Add(IEntry entry)
        {
            if (Logger.InternalError.AssertArgument(entry != null, "EcCache.Add(): entry is null!"))
                return;

            // With a limit of 3 and three entries, adding a fourth first drops the entry at index
            // 0.
            if (_maxEntries > 0 && (_entries.Count >= _maxEntries))
                _entries.RemoveAt(0);

            _entries.Add(entry);
        }

        public void Remove(IEntry entry)
        {
            if (Logger.InternalError.AssertArgument(entry != null, "EcCache.Remove(): entry is null!"))
                return;

            _entries.Remove(entry);
        }

        public IEntry Find(object data)
        {
            if (Logger.InternalError.AssertArgument(data != null, "EcCache.Find(): data is null!"))
                return null;

            // Returns the first match in list order. A miss returns null and leaves the order
            // unchanged.
            IEntry entry = _entries.FirstOrDefault(e => e.IsMatch(data));
            return LastAccessed(entry); // MOVE TO END OF LIST
        }

        private IEntry LastAccessed(IEntry entry)
        {
            if (entry == null)
                return null;

            _entries.Remove(entry);
            _entries.Add(entry);
            return entry;
        }
    }
}
