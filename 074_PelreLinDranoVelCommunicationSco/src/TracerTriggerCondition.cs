/*
 * Encodes a tracer trigger as a type byte, a condition byte and two comparison values. A bit
 * trigger sets the type to Type_Bit and stores its bit condition. A numeric trigger stores its
 * data type, operator and both values. CompareTo tests equality and ToString joins the four fields
 * with commas.
 */
namespace PelreLin.DranoVel.Communication.ScopeProtocol
{
    public class TracerTriggerCondition
    {
        public enum BitTypeCondition
        {
            ON = 0,
            OFF,
            RisingEdgeTriggered,
            FallingEdgeTriggered,
            RisingOrFallingEdgeTriggered
        }

        public enum NumericCompareOp
        {
            MoreThan = 0,
            LessThan,
            Equal,
            NotEqual,
            ClosedInterval,
            ExceptClosedInterval
        }

        /// <summary>
        /// With all fields at their defaults, a new instance reads as a bit trigger with condition
        /// ON, because Type_Bit and ON are both 0.
        /// </summary>
        private RegisterDataTypes highByte = default(RegisterDataTypes);
        private byte lowByte = default(byte);
        private double word1 = default(double);
        private double word2 = default(double);

        public RegisterDataTypes HighByte => highByte;
        public byte LowByte => lowByte;
        public double Word1 => word1;
        public double Word2 => word2;


        public TracerTriggerCondition()
        {

        }

        /// <summary>
        /// Word1 and Word2 are left as they were, so values from an earlier numeric setting stay in
        /// place.
        /// </summary>
        public void SetBitTypeCondition(BitTypeCondition condition)
        {
            highByte = RegisterDataTypes.Type_Bit;
            lowByte = (byte)condition;
        }

        public void SetNumericTypeCondition(RegisterDataTypes dataType, NumericCompareOp op, double word1, double word2)
        {
            highByte = dataType;
            lowByte = (byte)op;

            this.word1 = word1;
            this.word2 = word2;
        }

        /// <summary>
        /// Type and condition bytes must match first; then both values are compared for the two
        /// interval operators and only the first value for any other. Returns 0 when equal and -1
        /// otherwise.
        /// </summary>
        public int CompareTo(TracerTriggerCondition condition)
        {
            if (condition == null) return -1;

            var equal = (highByte == condition.HighByte) && (lowByte == condition.LowByte);
            if (equal)
            {
                // The condition byte is read as an operator even for bit triggers, so
                // RisingOrFallingEdgeTriggered, code 4, maps to ClosedInterval and also compares
                // Word2.
                var op = (NumericCompareOp)(condition.LowByte);

                if (op == NumericCompareOp.ClosedInterval || op == NumericCompareOp.ExceptClosedInterval)
                {
                    equal = (word1 == condition.Word1) && (word2 == condition.Word2);
                }
                else
                {
                    equal = (word1 == condition.Word1);
                }
            }

            if (!equal)
            {
                return -1;
            }
            else
            {
                return 0;
            }
        }

        public override string ToString()
        {
            var strValue = "";

            // The type is written as its number: a word trigger with LessThan and values 10 and 0
            // gives "1,1,10,0".
            strValue += ((short)highByte).ToString() + "," + lowByte.ToString() + "," + word1.ToString() + "," + word2.ToString();

            return strValue;
        }
    }
}
