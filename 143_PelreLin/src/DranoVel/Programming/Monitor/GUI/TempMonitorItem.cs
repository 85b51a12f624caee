/*
 * Holds the descriptive fields and display settings of one monitored variable as plain settable
 * properties, with no logic of its own, so any caller may fill or change them in any order.
 */
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.Conversion;
using System;

namespace PelreLin.DranoVel.Programming.Monitor.GUI
{
    [Serializable]
    public class TempMonitorItem
    {
        /// <summary>
        /// 整个整体项目中所有Dut中的变量唯一标识
        /// </summary>
        public string GlobalId { get; set; }
        public string Source { get; set; }
        public string Name { get; set; }
        public string Address { set; get; }
        public string DataType { set; get; }
        public int DateTypeIndex { get; set; }
        public string Value { set; get; }
        public DisplayFormat DisplayFormat { get; set; }
        public DisplayBit DisplayBit { get; set; }
        public string SetValue { get; set; }
        public string Comment { get; set; }
        public string ImagePath { get; set; }
        /// <summary>
        /// IsLock is stored as text, unlike the bool flags that follow.
        /// </summary>
        public string IsLock { get; set; }

        public bool IsReadOnly { get; set; }
        /// <summary>
        /// Nullable, so a third, unset state is possible besides true and false.
        /// </summary>
        public bool? IsCheck { get; set; }
        public bool IsDutParent { get; set; }
        public string SizeUnit { get; set; }
        /// <summary>
        /// Being static, this name is shared by all items and is not part of any instance's
        /// serialized state.
        /// </summary>
        public static readonly string TempMonitorItemCopyFormat = "TempMonitorItemCopyFormat";

        public string DataTypeString { get; set; }
    }
}
