using System.Collections.Generic;

namespace PelreLin.DranoVel.Solradex.Function.Configuration
{
    /// <summary>The pulse filter choices a page offers; a view keeps its selection by position in this list.</summary>
    public class PulseFilterItemCollection : List<PulseFilterItem>
    {
        /// <summary>The item at a position of the list; null outside the list.</summary>
        public PulseFilterItem GetItem(int index)
        {
            return index >= 0 && index < this.Count ? this[index] : null;
        }

        /// <summary>The position of an item in the list; -1 when it is not in it.</summary>
        public int GetIndex(PulseFilterItem item)
        {
            return this.IndexOf(item);
        }
    }

    /// <summary>The speed detection filter choices; a view keeps its selection by position in this list.</summary>
    public class DetectionFilterItemCollection : List<DetectionFilterItem>
    {
        public DetectionFilterItemCollection(IEnumerable<DetectionFilterItem> items) : base(items)
        {
        }

        /// <summary>The item at a position of the list; null outside the list.</summary>
        public DetectionFilterItem GetItem(int index)
        {
            return index >= 0 && index < this.Count ? this[index] : null;
        }

        /// <summary>The position of an item in the list; -1 when it is not in it.</summary>
        public int GetIndex(DetectionFilterItem item)
        {
            return this.IndexOf(item);
        }
    }
}
