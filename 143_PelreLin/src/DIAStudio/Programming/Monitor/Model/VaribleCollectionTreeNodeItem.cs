/*
 * Tree node describing a variable by name, type, data type and source. The constructor creates an
 * empty child list, so callers can add children without a null check.
 */
using System;
using System.Collections.Generic;

namespace PelreLin.DIAStudio.Programming.Monitor.Model
{
    public class VaribleCollectionTreeNodeItem
    {
        public string Source { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public string DataType { get; set; }
        public List<VaribleCollectionTreeNodeItem> Children { get; set; }

        /// <summary>
        /// Source is optional and defaults to an empty string rather than null.
        /// </summary>
        public VaribleCollectionTreeNodeItem(string name, string type, string dataType, string source = "")
        {
            Source = source;
            Name = name;
            Type = type;
            DataType = dataType;
            Children = new List<VaribleCollectionTreeNodeItem>();
        }
    }
}
