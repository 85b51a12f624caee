/*
 * Models a trigger condition and the sampling configuration that carries it.
 * TracerTriggerCondition packs a condition into a data-type field, an operation byte and two
 * numeric operands. These are set through two methods, compared for equality, written to a
 * comma-separated INI string and read back by a static factory. TracerSamplingConfig bundles
 * trigger position, sampling period, register index and name with one condition. Its CompareTo
 * treats two configs as equal when every field except the name matches.
 */
using System;
using System.Globalization;
using OscilloscopeBase.Model;
using OscilloscopeBase.General;


namespace Prj_DataTracer.Model
{
    public class TracerTriggerCondition
    {
        #region 内部类型

        //位型关注的条件
        public enum BitTypeCondition { ON, OFF, RisingEdgeTriggered, FallingEdgeTriggered, RisingOrFallingEdgeTriggered }

        //数值型关注的条件
        public enum NumericCompareOp { MoreThan, LessThan, Equal, NotEqual, ClosedInterval, ExceptClosedInterval }//based on device : < > <> == = (
        #endregion




        #region 属性相关

        DeviceInfo.DeviceDataType highByte = DeviceInfo.DeviceDataType.Unknown;
        byte lowByte = 0;
        double word1 = 0;
        double word2 = 0;

        public DeviceInfo.DeviceDataType HighByte
        {
            get { return highByte; }
        }
        public byte LowByte
        {
            get { return lowByte; }
        }
        public double Word1
        {
            get { return word1; }
        }
        public double Word2
        {
            get { return word2; }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// A bit condition is marked by highByte Unknown and lowByte holding the enum ordinal, e.g.
        /// FallingEdgeTriggered gives 3; Word1 and Word2 keep whatever a previous call left.
        /// </summary>
        public void SetBitTypeCondition(BitTypeCondition condition)
        {
            highByte = DeviceInfo.DeviceDataType.Unknown;
            lowByte = (byte)condition;
        }

        /// <summary>
        /// For numbers, highByte carries the data type and lowByte the operator ordinal, e.g.
        /// ClosedInterval gives 4; word2 takes part in CompareTo only for the two interval
        /// operators.
        /// </summary>
        public void SetNumericTypeCondition(DeviceInfo.DeviceDataType dataType, NumericCompareOp op, double word1, double word2)
        {
            highByte = dataType;
            lowByte = (byte)op;
            this.word1 = word1;
            this.word2 = word2;
        }

        #region Compare Method 方法群

        /// <summary>
        /// Acts as an equality test, not an ordering: it returns only 0 or -1, and -1 for a null
        /// argument.
        /// </summary>
        public int CompareTo(TracerTriggerCondition condition)
        {
            if (condition == null)
                return -1;
            bool bRet = (this.HighByte == condition.HighByte
                        && this.LowByte == condition.LowByte);
            if (bRet)
            {
                // lowByte is read as NumericCompareOp even for bit conditions, so
                // RisingOrFallingEdgeTriggered (4) falls into ClosedInterval and both words are
                // compared, while the other bit conditions compare Word1 only.
                NumericCompareOp op = (NumericCompareOp)condition.LowByte;
                switch (op)
                {
                    case NumericCompareOp.ClosedInterval:
                    case NumericCompareOp.ExceptClosedInterval:
                        bRet = ((this.Word1 == condition.Word1)
                            && (this.Word2 == condition.Word2));
                        break;
                    default:
                        bRet = (this.Word1 == condition.Word1);
                        break;
                }

            }
            return bRet ? 0 : -1;
        }

     #endregion

        public override string ToString()
        {
            //For Ini File
            //4位有符号整数
            //1位无符号整数
            //3.2位浮点数
            //3.2位浮点数
            string retStr = "";
            // Output is highByte as a short, then lowByte, word1 and word2; e.g. a numeric
            // LessThan condition with operands 2.5 and 0 ends in ",1,2.5,0".
            retStr += ((short)highByte).ToString() + ","; ;
            retStr += lowByte.ToString() + ",";
            // Uses the invariant culture, so a comma decimal separator cannot add a field.
            retStr += word1.ToString(CultureInfo.InvariantCulture) + ",";
            retStr += word2.ToString(CultureInfo.InvariantCulture);
            return retStr;
        }
        #endregion
        public static TracerTriggerCondition GetInstanceFromIniConfig(string iniItemValue)
        {
            // Null or blank input, or any field count other than four, throws; non-numeric fields
            // make the Parse calls throw.
            if (iniItemValue == null || iniItemValue.Trim().Length == 0)
                throw (new Exception("Ini File Error"));
            TracerTriggerCondition tmpTri = new TracerTriggerCondition();
            //Format : highByte,lowByte,word1,word2
            string[] strVal = iniItemValue.Split(',');
            if (strVal.Length != 4)
                throw (new Exception("Ini File Error"));
            // The first field is parsed as UInt16, so it has to lie in 0..65535 even though
            // ToString writes it as a short.
            tmpTri.highByte = (DeviceInfo.DeviceDataType)UInt16.Parse(strVal[0]);
            tmpTri.lowByte = byte.Parse(strVal[1]);
            // Operands pass through Single precision, so a value like "0.1" comes back as about
            // 0.10000000149 rather than the double 0.1.
            tmpTri.word1 = Single.Parse(strVal[2], CultureInfo.InvariantCulture);
            tmpTri.word2 = Single.Parse(strVal[3], CultureInfo.InvariantCulture);

            return tmpTri;
        }
    }




    public class TracerSamplingConfig
    {

        #region 属性

        private UInt32 triggerPosition = 1;
        /// <summary>
        /// 触发位置
        /// </summary>
        public UInt32 TriggerPosition
        {
            get { return triggerPosition; }
            set { triggerPosition = value; }
        }
        /// <summary>
        /// 采样周期（采样时间/采样次数，individually instead）
        /// </summary>
        public UInt16 SamplingPeriod { get; set; }
        /// <summary>
        /// 触发信号
        /// </summary>
        public UInt16 RegisterIndex { get; set; }

        public String RegisterName { get; set; }

        /// <summary>
        /// Created non-null; if a caller sets it to null, this instance's CompareTo fails when it
        /// calls CompareTo on the condition.
        /// </summary>
        private TracerTriggerCondition triggerCondition
            = new TracerTriggerCondition();
        /// <summary>
        /// 触发条件
        /// </summary>
        public TracerTriggerCondition TriggerCondition
        {
            get { return triggerCondition; }
            set { triggerCondition = value; }
        }
        #endregion

        #region Public Method

        /// <summary>
        /// RegisterName is not part of the comparison, so configs that differ only in name compare
        /// equal (0).
        /// </summary>
        public int CompareTo(TracerSamplingConfig config)
        {
            if (config == null)
                return -1;
            return (this.TriggerPosition == config.TriggerPosition
                && this.SamplingPeriod == config.SamplingPeriod
                && this.RegisterIndex == config.RegisterIndex
                && this.triggerCondition.CompareTo(config.TriggerCondition) == 0)
                 ? 0 : -1;
        }

        #endregion
    }
}
