/*
 * Builds a tree of named items, each with a source, type and data type, and searches it for an
 * item. The search walks the tree depth-first and returns the first node whose name and data type
 * both match. Each new node starts with an empty child list for callers to fill, and its source is
 * an empty string when none is given.
 */
using System.Collections.Generic;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;

namespace PelreLin.DranoVel.Programming.Monitor.Model
{
    public class VariableCollectionTreeNodeItem
    {
        public string Source { get; set; }

        public string Name { get; set; }

        public string Type { get; set; }

        public string DataType { get; set; }

        public List<VariableCollectionTreeNodeItem> Children { get; set; }

        public VariableCollectionTreeNodeItem(string name, string type, string dataType, string source = "")
        {
            Source = source;
            Name = name;
            Type = type;
            DataType = dataType;
            Children = new List<VariableCollectionTreeNodeItem>();
        }

        /// <summary>
        /// Checks this node before its children, in list order, so a parent match wins over any
        /// descendant match. Returns null when no node matches. Both strings are compared with ==,
        /// which is ordinal and case-sensitive.
        /// </summary>
        public VariableCollectionTreeNodeItem GetFirstMatchItem(string name, string dataType)
        {
            if (DataType == dataType && Name == name)
                return this;

            VariableCollectionTreeNodeItem result = null;
            if (Children != null && Children.Count > 0)
            {
                for (var i = 0; i < Children.Count; i++)
                {
                    result = Children[i].GetFirstMatchItem(name, dataType);
                    if (result != null)
                        return result;
                }
            }
            return null;
        }
    }
}
