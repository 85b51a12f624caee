/*
 * Wraps one EDS parameter definition (IParamNBase) as an observable, editable item for a parameter
 * list, and exposes its number, name, access, unit, limits and default as strings. The entered
 * value lives in _value as raw text. The SetValue getter scales it for display, while SetNewValue
 * checks user text against the data type and converts scaled input back to the raw number before
 * storing it. ByteToValue and ValueToByte translate between wire bytes and values per data type
 * using BitConverter, which follows the machine's byte order, and Encoding.Default. Assigning
 * SetValue raises a "SetValue" property-changed notification.
 */
using SolsaVel.Common.Interface.DescriptionFile.EDS;
using SolsaVel.Common.Interface.EIP;
using SolsaVel.Common.Utility;
using SolsaVel.Language;
using System;
using System.Linq;
using System.Text;

namespace SolsaVel.Network.EtherNetIP.Structure
{
    public class DeviceParameterItem : PropertyObservable, IDeviceParameterItem
    {
        /// <summary>
        /// Holds the raw, unscaled text. Only the SetValue getter applies scaling, so everything
        /// written here must already be in raw units.
        /// </summary>
        protected string _value;
        protected bool _enable;
        /// <summary>
        /// IParamN must be assigned first because Default and the SetValue getter read it.
        /// PresentValue is taken through the SetValue getter, so for a scaled parameter it holds
        /// the default already scaled for display.
        /// </summary>
        public DeviceParameterItem(IParamNBase paramN, string groupName)
        {
            IParamN = paramN;
            GroupName = groupName;
            SetValue = Default;
            PresentValue = SetValue;
            IsSupportCommunication = false;
            Visible = true;
            IsActive = true;
        }
        public IParamNBase IParamN { get;}
        public string GroupName { get;}

        public string No => IParamN.Number.ToString();

        public string Attribute
        {
            get {

                // Descriptor bit 0x10 marks the parameter read-only. IsReadOnly tests the same
                // bit, so the two must change together.
                if ((IParamN.Descriptor & 0x10) == 0) {
                    return "R/W";  
                }
                else{
                    return "R";
                }
                

            }
        }

        public string Name => IParamN.ParameterName;

        public virtual string SetValue
        {
            get
            {
                // String-typed parameters bypass any scaling and return the stored text unchanged.
                if (IsStringValue == true) {
                    return _value;
                }
                else {

                    if (IParamN.DataType == DataType.USINT
                        || IParamN.DataType == DataType.SINT
                        || IParamN.DataType == DataType.INT
                        || IParamN.DataType == DataType.DINT
                        || IParamN.DataType == DataType.LINT
                        || IParamN.DataType == DataType.BOOL
                        || IParamN.DataType == DataType.BYTE
                        || IParamN.DataType == DataType.WORD
                        || IParamN.DataType == DataType.UINT
                        || IParamN.DataType == DataType.DWORD
                        || IParamN.DataType == DataType.LWORD
                        || IParamN.DataType == DataType.UDINT
                        || IParamN.DataType == DataType.ULINT)
                    {
                        // Descriptor bit 0x04 turns on scaling for integer types. Example: _value
                        // "100" with offset 0, multiplier 1, base 1, divider 10 and precision 1
                        // gives (0+100)*1*1/10 = 10, which displays as "10.0".
                        if ((IParamN.Descriptor&0x04)==0x04)
                        {

                            decimal value = decimal.Parse(_value);
                            var offsetValue = IParamN.ScalingOffset+value;
                            var multipliedValue = offsetValue*IParamN.ScalingMultiplier;
                            var baseValue = multipliedValue*  IParamN.ScalingBase;
                            var scaledValue = baseValue/  IParamN.ScalingDivider;
                            // The scaling fields are nullable, so if any of them is null the
                            // lifted arithmetic yields null and the getter returns null.
                            // DecimalPrecision sets the number of fixed-point digits.
                            return scaledValue?.ToString("f" + IParamN.DecimalPrecision);
                        }
                        else
                        {
                            return _value;
                        }
                    }
                    else {
                        return _value;
                    }
                }
            }
            set
            {
                _value = value;
                OnPropertyChanged("SetValue");
            }
        }

        public string Unit
        {
            get
            {
                // A missing or blank unit string is shown as "-" so the column is never empty.
                if (string.IsNullOrWhiteSpace(IParamN.UnitsString))
                {
                    return "-";
                }
                return IParamN.UnitsString;
            }
        }

        public string Default => IParamN.DefaultValue.ToString();

        public virtual string Max => IParamN.MaximumValue.ToString();

        public virtual string Min => IParamN.MinimumValue.ToString();

        /// <summary>
        /// Get-only, so this is a snapshot taken in the constructor and later edits to SetValue do
        /// not change it.
        /// </summary>
        public string PresentValue { get;}

        public bool IsReadOnly => (IParamN.Descriptor & 0x10) != 0;

        /// <summary>
        /// Uses the same type list and descriptor bit as the SetValue getter. The reverse scaling
        /// in SetNewValue only matches the getter's forward scaling while both conditions stay
        /// identical.
        /// </summary>
        public bool IsSupportFloatOperation =>
            (IParamN.DataType == DataType.USINT
                        || IParamN.DataType == DataType.SINT
                        || IParamN.DataType == DataType.INT
                        || IParamN.DataType == DataType.DINT
                        || IParamN.DataType == DataType.LINT
                        || IParamN.DataType == DataType.BOOL
                        || IParamN.DataType == DataType.BYTE
                        || IParamN.DataType == DataType.WORD
                        || IParamN.DataType == DataType.UINT
                        || IParamN.DataType == DataType.DWORD
                        || IParamN.DataType == DataType.LWORD
                        || IParamN.DataType == DataType.UDINT
                        || IParamN.DataType == DataType.ULINT)
                        && ((IParamN.Descriptor & 0x04) == 0x04);

        /// <summary>
        /// Any of these eight types makes SetNewValue store input verbatim and makes the SetValue
        /// getter skip scaling.
        /// </summary>
        public bool IsStringValue {

            get {

                if (
                    IParamN.DataType == DataType.STRING  ||
                    IParamN.DataType == DataType.SHORT_STRING   ||
                    IParamN.DataType == DataType.STRING2   ||
                    IParamN.DataType == DataType.STRING3    ||
                    IParamN.DataType == DataType.STRING4     ||
                    IParamN.DataType == DataType.STRING5     ||
                    IParamN.DataType == DataType.STRING6    ||
                    IParamN.DataType == DataType.STRINGN  )
                {

                    return true;
                }
                else {

                    return false;
                }
            }
        }

        /// <summary>
        /// Backed by _enable. The constructor sets it to true.
        /// </summary>
        public bool IsActive { 
            set {
                _enable = value;
            }
            get
            {
                return _enable;
            }
        }

        public bool IsSupportCommunication { get; set; }

        public bool Visible { get; set; }

        /// <summary>
        /// Input is handled in a fixed order: string types are stored as given, then scaled integer
        /// types go through reverse scaling and a range check, and all remaining types are parsed
        /// by exact type. On any failure SetValue keeps its previous value.
        /// </summary>
        public virtual MyResult SetNewValue(string newValue)
        {

            if (IsStringValue == true) {

                SetValue = newValue;

                return MyResult.OK();
            }

            if (IsSupportFloatOperation == true)
            {
                
                string rawText;
                try
                {
                    // Parsing as double allows fractional input for scaled integer types. The text
                    // is then converted back to the raw whole number.
                    double value = double.Parse(newValue);
                    // Min and Max are raw limits, parsed from their string forms so they can be
                    // compared with the raw result below.
                    double max = double.Parse(IParamN.MaximumValue.ToString());
                    double min = double.Parse(IParamN.MinimumValue.ToString());
                    // Reverses the getter's scaling so _value keeps the raw number, which is the
                    // number that Min and Max limit.
                    decimal? rawValue = (decimal)value * IParamN.ScalingDivider / IParamN.ScalingBase / IParamN.ScalingMultiplier - IParamN.ScalingOffset;
                    // If any scaling field is null, rawValue is null and the entered number itself
                    // is compared with the limits.
                    double raw = rawValue.HasValue ? (double)rawValue.Value : value;
                    // Example: divider 10 with the other factors neutral turns input 10.5 into raw
                    // 105, which fails when Max is 100.
                    if (!(raw <= max) || !(raw >= min))
                    {
                        return MyResult.Failure(Message.ValueExceedsTheRange);
                    }
                    // "f0" stores a whole raw number. For example, 10.57 with divider 10 gives
                    // 105.7, which is stored as "106".
                    rawText = rawValue.HasValue ? rawValue.Value.ToString("f0") : newValue;
                }
                catch
                {
                    return MyResult.Failure(string.Format(Message.DataTypeWrong, IParamN.DataType.ToString()));
                }
                // Runs only after the try block succeeds, so a parse or range failure leaves the
                // old value in place.
                SetValue = rawText;
                return MyResult.OK();
            }


            try
            {
                var type = IParamN.DataType;
                // Each case parses with the exact .NET type, so text out of that type's range,
                // such as "300" for SINT, throws and is reported as DataTypeWrong. Data types
                // without a case leave the value unchanged and still return OK.
                switch (type)
                {
                    case DataType.BOOL:
                            // The stored text becomes "True" or "False", which ValueToByte's BOOL
                            // case accepts through bool.TryParse.
                            SetValue = Convert.ToBoolean(bool.Parse(newValue)).ToString();
                        break;

                    case DataType.SINT:
                            SetValue = Convert.ToSByte(sbyte.Parse(newValue)).ToString();
                        break;

                    case DataType.INT:
                             SetValue = Convert.ToInt16(short.Parse(newValue)).ToString();
                        break;

                    case DataType.DINT:
                             SetValue = Convert.ToInt32(int.Parse(newValue)).ToString();
                        break;

                    case DataType.LINT:
                            SetValue = Convert.ToInt64(long.Parse(newValue)).ToString();
                        break;

                    case DataType.USINT:
                            SetValue = Convert.ToByte(byte.Parse(newValue)).ToString();
                        break;

                    case DataType.UINT:
                            SetValue = Convert.ToUInt16(ushort.Parse(newValue)).ToString();
                        break;

                    case DataType.UDINT:
                            SetValue = Convert.ToUInt32(uint.Parse(newValue)).ToString();
                        break;

                    case DataType.ULINT:
                            SetValue = Convert.ToUInt64(ulong.Parse(newValue)).ToString();
                        break;

                    case DataType.BYTE:
                            SetValue = Convert.ToByte(byte.Parse(newValue)).ToString();
                        break;


                    case DataType.WORD:
                            SetValue = Convert.ToUInt16(ushort.Parse(newValue)).ToString();
                        break;

                    case DataType.DWORD:
                            SetValue = Convert.ToUInt32(uint.Parse(newValue)).ToString();
                        break;

                    case DataType.LWORD:
                            SetValue = Convert.ToUInt64(ulong.Parse(newValue)).ToString();
                        break;

                    case DataType.REAL:
                    case DataType.LREAL:
                    case DataType.FLOAT:
                    case DataType.DOUBLE:
                            // REAL, LREAL, FLOAT and DOUBLE are all checked and stored through
                            // double parsing, with no range limit narrower than double.
                            SetValue = Convert.ToDouble(double.Parse(newValue)).ToString();
                        break;

                    default:
                        break;
                }

            }
            catch
            {
                return MyResult.Failure(string.Format(Message.DataTypeWrong, IParamN.DataType.ToString()));
            }

            return MyResult.OK();
        }

        /// <summary>
        /// Decodes from offset 0, so the array must hold at least the type's width. BOOL, USINT and
        /// BYTE return the single byte. Types without a case return null.
        /// </summary>
        public  object ByteToValue(byte[] value)
        {

            var type = IParamN.DataType;
            switch (type)
            {
                case DataType.BOOL:
                    return (value[0]);

                case DataType.SINT:
                    return ((sbyte)value[0]);

                case DataType.INT:
                    return (BitConverter.ToInt16(value, 0));

                case DataType.DINT:
                    return (BitConverter.ToInt32(value, 0));

                case DataType.LINT:
                    return (BitConverter.ToInt64(value, 0));

                case DataType.USINT:
                    return (value[0]);

                case DataType.UINT:
                    return (BitConverter.ToUInt16(value, 0));

                case DataType.UDINT:
                    return (BitConverter.ToUInt32(value, 0));

                case DataType.ULINT:
                    return (BitConverter.ToUInt64(value, 0));

                case DataType.BYTE:
                    return (value[0]);


                case DataType.WORD:
                    return (BitConverter.ToUInt16(value, 0));

                case DataType.DWORD:
                    return (BitConverter.ToUInt32(value, 0));

                case DataType.LWORD:
                    return (BitConverter.ToUInt64(value, 0));

                case DataType.STRING:
                    // STRING decodes the whole array as text, with no length prefix.
                    return (Encoding.Default.GetString(value));

                case DataType.SHORT_STRING:
                    // SHORT_STRING starts with a one-byte length followed by the characters. For
                    // example, {3, 65, 66, 67} decodes to "ABC", and any trailing bytes are
                    // ignored.
                    int length =  value[0];
                    return (Encoding.Default.GetString(value, 1, length));


                default:
                    return null;
            }
        }

        /// <summary>
        /// The value is dynamic, so overloads bind at run time. The numeric cases pass it to Parse,
        /// so they expect text.
        /// </summary>
        public  byte[] ValueToByte(dynamic value)
        {

            var type = IParamN.DataType;
            switch (type) {

                case DataType.BOOL:

                    // BOOL accepts either text or a number. BitConverter.GetBytes(bool) produces
                    // one byte.
                    if (value is string)
                    {

                        // "True" and "False" are read as booleans; other strings are read as an
                        // integer, so "0" and "1" work. Any non-zero number encodes as true.
                        bool flag;
                        // "True" and "False" are matched case-insensitively by bool.TryParse. Text
                        // that is neither goes on to the integer path.
                        if (bool.TryParse((string)value, out flag))
                        {
                            return BitConverter.GetBytes(flag);
                        }
                        // Text that is neither a boolean nor an integer throws here.
                        if (Convert.ToInt32(value) == 0)
                        {
                            return  BitConverter.GetBytes(false);
                        }
                        else
                        {
                            return BitConverter.GetBytes(true);
                        }
                    }
                    else {

                        // A non-string value is compared with zero directly, so any non-zero
                        // numeric value encodes as true.
                        if (value == 0)
                        {
                            return BitConverter.GetBytes(false);
                        }
                        else {
                            return BitConverter.GetBytes(true);
                        }
                    }

                

                case DataType.SINT:
                        // The unchecked cast keeps the two's-complement bit pattern, so "-1"
                        // becomes 0xFF.
                        return new byte[1] { unchecked((byte)sbyte.Parse((string)value)) };

                case DataType.INT:
                        return BitConverter.GetBytes(short.Parse(value) );

                case DataType.DINT:
                        return BitConverter.GetBytes(int.Parse(value) );

                case DataType.LINT:
                        return BitConverter.GetBytes(long.Parse(value)) ;

                case DataType.USINT:
                    return new byte[1]{ byte.Parse(value) };

                case DataType.UINT:
                        // Parsing as decimal lets text such as "12.7" through. The cast to ushort
                        // truncates it to 12 and throws if the value is outside 0..65535.
                        return BitConverter.GetBytes( (ushort)decimal.Parse(value) );

                case DataType.UDINT:
                        return BitConverter.GetBytes((uint)decimal.Parse(value));

                case DataType.ULINT:
                        return BitConverter.GetBytes( (ulong)decimal.Parse(value) );

                case DataType.BYTE:
                    return new byte[1] { byte.Parse(value) };


                case DataType.WORD:
                        return BitConverter.GetBytes((ushort)decimal.Parse(value) );

                case DataType.DWORD:
                        return BitConverter.GetBytes( (uint)decimal.Parse(value));

                case DataType.LWORD:
                        return BitConverter.GetBytes((ulong)decimal.Parse(value));

                case DataType.STRING:

                    // A null STRING is sent as a single zero byte.
                    if(value==null)
                    {

                        return new byte[1] { 0 };
                    }

                        var bytes= Encoding.Default.GetBytes((string)value);
                        return bytes;


                    

                case DataType.SHORT_STRING:

                    if (value == null)
                    {

                        // A null SHORT_STRING is sent as two zero bytes.
                        return new byte[2] { 0, 0 };
                    }

                    var  stringBytes = Encoding.Default.GetBytes((string)value);


                    // Prepends the byte count as the length prefix that ByteToValue reads back.
                    // For example, "ABC" becomes {3, 65, 66, 67}.
                    return new byte[]{
                                       (byte)stringBytes.Length,
                                    }.Concat(stringBytes).ToArray();
                default:
                    return null;
            }
        }

        
    }
}
