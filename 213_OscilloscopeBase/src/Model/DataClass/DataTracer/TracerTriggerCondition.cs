/*
 * Describes a trace trigger as a data-type code, an operation code and two numeric operands, set
 * by one of two setters and read back through get-only properties. The operation code holds either
 * a BitTypeCondition or a NumericCompareOp value, depending on which setter was used. CompareTo
 * tests equality only, returning 0 or -1. ToString and GetInstanceFromIniConfig convert to and
 * from a four-field comma-separated text, so a condition can be kept as an ini value and rebuilt
 * from it.
 */
using System;
using static OscilloscopeBase.General.DeviceInfo;

namespace OscilloscopeBase.Model.DataClass.DataTracer
{
    /// <summary>
    /// 触发条件描述类
    /// </summary>
    public class TracerTriggerCondition
    {
        #region 两个触发条件比较类型

        /// <summary>
        /// BIT类型的触发条件     
        /// </summary>
        public enum BitTypeCondition
        {
            /// <summary>
            /// ON
            /// </summary>
            ON = 0,
            /// <summary>
            /// OFF
            /// </summary>
            OFF = 1,
            /// <summary>
            /// 上升沿触发
            /// </summary>
            RisingEdgeTriggered = 2,
            /// <summary>
            /// 下降沿触发
            /// </summary>
            FallingEdgeTriggered = 3,
            /// <summary>
            /// 上升沿或下降沿触发
            /// </summary>
            RisingOrFallingEdgeTriggered = 4
        }

        /// <summary>
        /// 非BIT类型的比较操作
        /// </summary>
        public enum NumericCompareOp
        {
            /// <summary>
            /// A大于B
            /// </summary>
            MoreThan = 0,
            /// <summary>
            /// A小于B
            /// </summary>
            LessThan = 1,
            /// <summary>
            /// A等于B
            /// </summary>
            Equal = 2,
            /// <summary>
            /// A不等于B
            /// </summary>
            NotEqual = 3,
            /// <summary>
            /// A大于=B1,并且A小于B2
            /// </summary>
            ClosedInterval = 4,
            /// <summary>
            /// A不大于=B1,或A不小于B2
            /// </summary>
            ExceptClosedInterval = 5,
        }
        #endregion

        #region properties
        /// <summary>
        /// HighByte holds the data type and LowByte the bit-condition or compare-op code. The
        /// defaults describe a bit condition with code 0 (ON) and zero operands.
        /// </summary>
        private DeviceDataType highByte = DeviceDataType.Type_Bit;
        private byte lowByte = 0;
        private double word1 = 0;
        private double word2 = 0;

        public DeviceDataType HighByte
        {
            get
            {
                return highByte;
            }
        }

        public byte LowByte
        {
            get
            {
                return lowByte;
            }
        }

        public double Word1
        {
            get
            {
                return word1;
            }
        }

        public double Word2
        {
            get
            {
                return word2;
            }
        }
        #endregion

        #region 构造函数
        public TracerTriggerCondition()
        {
        }
        #endregion

        #region operations
        /// <summary>
        /// Leaves Word1 and Word2 as they were, so a condition switched to bit type after a numeric
        /// setting keeps those operands, and CompareTo still compares them.
        /// </summary>
        public void SetBitTypeCondition(BitTypeCondition condition)
        {
            highByte = DeviceDataType.Type_Bit;
            lowByte = (byte)condition;
        }

        public void SetNumericTypeCondition(DeviceDataType dataType, NumericCompareOp op, double word1, double word2)
        {
            highByte = dataType;
            lowByte = (byte)op;
            this.word1 = word1;
            this.word2 = word2;
        }

        public int CompareTo(TracerTriggerCondition condition)
        {
            if (condition == null)
                return -1;

            bool isEqual = highByte == condition.HighByte && lowByte == condition.LowByte;
            if (isEqual)
            {
                // The code is cast to NumericCompareOp even for bit conditions, so
                // RisingOrFallingEdgeTriggered (4) lines up with ClosedInterval (4) and has Word2
                // compared as well. Every other code compares only Word1.
                if ((NumericCompareOp)condition.LowByte == NumericCompareOp.ClosedInterval ||
                (NumericCompareOp)condition.LowByte == NumericCompareOp.ExceptClosedInterval)
                {
                    isEqual = word1 == condition.Word1 && word2 == condition.Word2;
                }
                else
                {
                    isEqual = word1 == condition.Word1;
                }
            }
            return isEqual ? 0 : -1;
        }

        public override string ToString()
        {
            string description = "";
            // The operands use the invariant culture, so the decimal separator is always a point.
            // A comma separator, as in 1,5, would add a field and break the four-way split when
            // the text is read back.
            description += ((short)highByte).ToString() + "," + lowByte.ToString() + "," + word1.ToString(System.Globalization.CultureInfo.InvariantCulture) + "," + word2.ToString(System.Globalization.CultureInfo.InvariantCulture);
            return description;
        }

        public static TracerTriggerCondition GetInstanceFromIniConfig(string iniItemValue)
        {
            // Null, empty or whitespace-only text is rejected before any splitting.
            if (iniItemValue == null || iniItemValue.Trim().Length == 0)
                throw new Exception("Ini File Error");

            TracerTriggerCondition condition = new TracerTriggerCondition();
            string[] itemTexts = iniItemValue.Split(',');
            // Exactly four fields are required: 1,2,3 gives three fields and 1,2,3,4, gives five,
            // and both throw.
            if (itemTexts.Length != 4)
                throw new Exception("Ini File Error");
            // The parse calls throw on non-numeric or out-of-range text, for example a type above
            // 65535 or an op above 255. The operands use the invariant number format.
            condition.highByte = (DeviceDataType)ushort.Parse(itemTexts[0]);
            // Values are stored directly without being checked against the enums, so an operation
            // code such as 9 is accepted.
            condition.lowByte = byte.Parse(itemTexts[1]);
            // The operands are parsed at float precision and then widened to double. A value
            // written from a double can therefore come back slightly different; for example, 0.1
            // becomes about 0.100000001490116.
            condition.word1 = float.Parse(itemTexts[2], System.Globalization.CultureInfo.InvariantCulture);
            condition.word2 = float.Parse(itemTexts[3], System.Globalization.CultureInfo.InvariantCulture);
            return condition;
        }
        #endregion
    }
}
