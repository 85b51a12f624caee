/*
 * Holds the data for one register write: the address, the value as text, its display format and
 * bit width, and decimal and string lengths that are never negative. Only the value and format can
 * change after construction.
 */
using PelreLin.DranoVel.Programming.Utility.Conversion;

namespace PelreLin.DranoVel.Communication.MonitorAdaptor
{
    public class WriteRegInfo
    {
        private readonly string registerAddress;
        private string writetValue;
        private DisplayFormat displayFormat;
        private readonly DisplayBit displayBit;
        private readonly int floatingCount;
        private readonly int stringLength;

        /// <summary>
        /// 寄存器地址
        /// </summary>
        public string RegisterAddress { get => this.registerAddress; }

        /// <summary>
        /// 寫入數值
        /// </summary>
        public string WritetValue
        {
            get => this.writetValue;
            set
            {
                // Assigns only when the value differs. Since no change event is raised, the result
                // is the same either way.
                if (this.writetValue != value)
                    this.writetValue = value;
            }
        }

        /// <summary>
        /// 顯示格式
        /// </summary>
        public DisplayFormat DisplayFormat
        {
            get => displayFormat;
            set
            {
                if (this.displayFormat != value)
                    displayFormat = value;
            }
        }

        public DisplayBit DisplayBit { get => this.displayBit; }

        public int FloatingCount { get => this.floatingCount; }

        public int StringLength { get => this.stringLength; }

        /// <summary>
        /// Both counts default to 0 when omitted.
        /// </summary>
        public WriteRegInfo(string registerAddress,
                            string writetValue,
                            DisplayFormat displayFormat,
                            DisplayBit displayBit,
                            int floatingCount = 0,
                            int stringLength = 0)
        {
            this.registerAddress = registerAddress;
            this.writetValue = writetValue;
            this.displayFormat = displayFormat;
            this.displayBit = displayBit;
            // Negative counts become 0, so -3 gives 0 while 0 and 2 stay unchanged. stringLength
            // follows the same rule.
            this.floatingCount = floatingCount > -1 ? floatingCount : 0;
            this.stringLength = stringLength > -1 ? stringLength : 0;
        }
    }
}
