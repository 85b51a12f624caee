/*
 * Holds one monitor row as a serializable set of settable properties, mostly strings, plus
 * DisplayFormat and DisplayBit values. It has no behaviour of its own, so any check on these
 * values is made by the code that fills or reads it.
 */
using PelreLin.DIAStudio.Programming.Utility.Conversion;
using System;

namespace PelreLin.DIAStudio.Programming.Modules.Document
{
    /// <summary>
    /// Marked serializable, so every property type, DisplayFormat and DisplayBit included, must be
    /// serializable too for the item to serialize.
    /// </summary>
    [Serializable]
    public class TempMonitorItem
    {
        public static readonly string TempMonitorItemCopyFormat = "TempMonitorItemCopyFormat";
        public string Source { set; get; }
        public string Name { set; get; }
        public string Address { set; get; }
        public string DataType { set; get; }
        public string Value { set; get; }
        public DisplayFormat DisplayFormat { set; get; }
        public DisplayBit DisplayBit { set; get; }
        public string SetValue { set; get; }
        public string Comment { set; get; }
        public string ImagePath { set; get; }
        public string GlobalId { set; get; }
        public string IsLock { set; get; }
        /// <summary>
        /// Nullable, so it can hold null as a third state besides true and false.
        /// </summary>
        public bool? IsCheck { set; get; }
        public bool IsDutParent { set; get; }
        public string SizeUnit { set; get; }
        public int DateTypeIndex { get; set; }
        public string DataTypeString { get; set; }
    }
}
