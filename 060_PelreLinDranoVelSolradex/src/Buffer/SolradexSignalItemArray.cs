/*
 * Holds a table from item number to comment text, where an item number has at most one comment.
 * Reads never fail: a number with no entry reads as an empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.DranoVel.Solradex.Buffer
{
    public class SolradexSignalItemArray
    {
        private Dictionary<int, string> signalItems = new Dictionary<int, string>();

        public int[] ItemList
        {
            // Builds a new array from the current keys on each call, so changing the returned
            // array does not touch the table.
            get { return signalItems.Keys.ToArray(); }
        }

        public SolradexSignalItemArray()
        {
        }

        public string GetComment(int index)
        {
            // Looking up a missing number returns "" rather than throwing KeyNotFoundException.
            if (signalItems.ContainsKey(index))
            {
                return signalItems[index];
            }
            else
            {
                return "";
            }
        }
    }
}
