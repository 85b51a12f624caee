/*
 * Holds one device parameter as two paired values, each with a number and a text form: a device
 * value and an editable buffer value. The attached QuamevikConfiguration turns numbers into text
 * and text into numbers, choosing the method by field type. Most descriptive properties forward to
 * that configuration and fall back to a default when it is null. Setting the buffer number or text
 * re-runs BufferValueTextVerify, which leaves an error message and an error flag, and then raises
 * property notifications and the two change events. ByteArrayValue converts the buffer to and from
 * a byte layout, reordering bytes on little-endian hosts, and the constructors build the
 * configuration before they seed the buffer from the default text and clear the modified flag.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.UIFramework;
using Helpers = PelreLin.DranoVel.UIFramework.Helpers;

namespace PelreLin.DranoVel.Quamevik.Function.HWConfig.Parameter
{

    /// <summary>
    /// Class of QUAMEVIK parameter item
    /// </summary>
    public class QuamevikParameter : ParameterItemBase
    {
        /// <summary>
        /// Restore information from filed value changed event
        /// </summary>
        public event EventHandler OnParameterValuesChanged; 

        /// <summary>
        /// Associate parameters changed event
        /// </summary>
        public event EventHandler OnAssociateParametersChanged;

        /// <summary>
        /// Parameter element node name
        /// </summary>
        public const string NODE_NAME = "Param";

        /// <summary>
        /// Bit parent element node name
        /// </summary>
        public const string BIT_PARENT_NAME = "ParentParam";

        // Control device value text variable
        /// <summary>
        /// Device value
        /// </summary>
        private double deviceValue = 0;

        /// <summary>
        /// Device value text
        /// </summary>
        private string deviceValueText = null;

        /// <summary>
        /// Buffer value
        /// </summary>
        private double bufferValue = 0;

        /// <summary>
        /// Buffer value text
        /// </summary>
        private string bufferValueText = null;

        /// <summary>
        /// Buffer value byte array
        /// </summary>
        private byte[] byteArrayValue = null;

        /// <summary>
        /// Const parameter id
        /// </summary>
        private int itemId;
        /// <summary>
        /// Const parameter id
        /// </summary>
        private string id = null;

        /// <summary>
        /// Parameter ID name in firmware
        /// </summary>
        private string firmware = null;
        
        /// <summary>
        /// QUAMEVIK configuration
        /// </summary>
        private QuamevikParameterGroup quamevikParameterGroup = null;

        /// <summary>
        /// Buffer value is modified
        /// </summary>
        private bool isBufferValueModified = false;

        /// <summary>
        /// Is hidden state property value
        /// </summary>
        private bool isHiddenParameter = false;

        /// <summary>
        /// Is readOnly state property value
        /// </summary>
        private bool isReadOnly = false;

        /// <summary>
        /// QUAMEVIK parameter configuration
        /// </summary>
        public QuamevikConfiguration Configure { get; internal set; }

        /// <summary>
        /// Parameter group
        /// </summary>
        public QuamevikParameterGroup ParameterGroup
        {
            get
            {
                // Set only by the constructors; Dispose clears it to null.
                return this.quamevikParameterGroup;
            }
        } 

        /// <summary>
        /// Parameter ID
        /// </summary>
        public override string Id
        {
            get
            {
                // Gives an empty string, not null, when no configuration is attached.
                string parameterId = string.Empty;
                if (this.Configure != null)
                {
                    parameterId = this.Configure.Id;
                }

                return parameterId;
            }
        }

        /// <summary>
        /// Parameter index
        /// </summary>
        public int Idx
        {
            get
            {
                // Falls back to 0 when no configuration is attached.
                int Idx = 0;
                if (this.Configure != null)
                {
                    Idx = this.Configure.Idx;
                }

                return Idx;
            }
        }

        /// <summary>
        /// Parameter unit
        /// </summary>
        public override string Unit
        {
            get
            {
                // Empty string rather than null without a configuration.
                string unit = string.Empty;
                if (this.Configure != null)
                {
                    unit = this.Configure.Unit;
                }

                return unit;
            }
        }

        /// <summary>
        /// Parameter description
        /// </summary>
        public override string Description
        {
            get
            {
                // Empty string rather than null without a configuration.
                string description = string.Empty;
                if (this.Configure != null)
                {
                     description = this.Configure.Description;
                }

                return description;
            }
        }

        /// <summary>
        /// Parameter device value
        /// </summary>
        public double Value
        {
            set
            {
                // There is no equality check, unlike the BufferValue setter, so every assignment
                // converts the value again and raises all three notifications even when the value
                // is unchanged. Configure is read without a null check, so a configuration must be
                // attached before this setter is used.
                this.deviceValue = value;

                // Field type picks the converter: both combo box kinds share one conversion, IP
                // address and register combo box each have their own, and every other type uses
                // the generic buffer conversion.
                if (this.Configure.IsFieldTypeComboBox || this.Configure.IsFieldTypeRegisterStateComboBox)
                {
                    this.deviceValueText = this.Configure.ConvertComboBoxValueToString(value);
                }
                else if (this.Configure.IsFieldTypeIPAddress)
                {
                    this.deviceValueText = this.Configure.ConvertIPAddressValueToString(value);
                }
                else if (this.Configure.IsFieldTypeRegisterComboBox)
                {
                    this.deviceValueText = this.Configure.ConvertRegisterComboBoxValueToString(value);
                }
                else
                {
                    this.deviceValueText = this.Configure.ConvertBufferValueToString(value);
                }

                // ModifiedState compares BufferValue with Value, so a new device value can switch
                // its RealtimeData flag; that is why it is notified as well.
                this.RaisePropertyChanged(() => this.ValueText);
                this.RaisePropertyChanged(() => this.Value);
                this.RaisePropertyChanged(() => this.ModifiedState);
            }

            get
            {
                // Stays 0 until Value or ValueText is first set.
                return this.deviceValue;
            }
        }

        /// <summary>
        /// Parameter device value text
        /// </summary>
        public override string ValueText
        {
            set
            {
                // Only non-null text is parsed into the device value and notified; Configure must
                // be attached for this path.
                if (value != null)
                {
                    this.deviceValueText = value;

                    // Mirror of the Value setter: the same field-type choice selects the parser
                    // that turns the text into the numeric device value.
                    if (this.Configure.IsFieldTypeComboBox || this.Configure.IsFieldTypeRegisterStateComboBox)
                    {
                        this.deviceValue = this.Configure.ParseComboBoxValue(value);
                    }
                    else if (this.Configure.IsFieldTypeIPAddress)
                    {
                        this.deviceValue = this.Configure.ParseIPAddressValue(value);
                    }
                    else if (this.Configure.IsFieldTypeRegisterComboBox)
                    {
                        this.deviceValue = this.Configure.ParseRegisterComboBoxValue(value);
                    }
                    else
                    {
                        this.deviceValue = this.Configure.ParseStringValue(value);
                    }

                    this.RaisePropertyChanged(() => this.ValueText);
                    this.RaisePropertyChanged(() => this.Value);
                    this.RaisePropertyChanged(() => this.ModifiedState);
                }
                else
                {
                    // Writes the buffer text field directly, so the BufferValueText setter's
                    // verification, modified flag, notifications and events are all bypassed, and
                    // the device value and text keep their old contents.
                    this.bufferValueText = string.Empty;
                }
            }

            get
            {
                // May be null until Value or ValueText is first set, since the constructors never
                // assign it.
                return this.deviceValueText;
            }
        }

        /// <summary>
        /// The LastValue stand for online value on QUAMEVIK monitor function.
        /// </summary>
        public double LastValue { get; set; }

        /// <summary>
        /// The LastValueText stand for online value on QUAMEVIK monitor function.
        /// </summary>
        public string LastValueText { get; set; }

        /// <summary>
        /// Buffer value
        /// </summary>
        public double BufferValue
        {
            set
            {
                // Assigning the current value returns at once with no conversion, verification,
                // notification or event.
                if (this.bufferValue != value)
                {
                    this.bufferValue = value;

                    // Same converter choice as the Value setter, here filling the buffer text;
                    // Configure is read before the null check below, so it must already be
                    // attached.
                    if (this.Configure.IsFieldTypeComboBox || this.Configure.IsFieldTypeRegisterStateComboBox)
                    {
                        this.bufferValueText = this.Configure.ConvertComboBoxValueToString(value);
                    }
                    else if (this.Configure.IsFieldTypeIPAddress)
                    {
                        this.bufferValueText = this.Configure.ConvertIPAddressValueToString(value);
                    }
                    else if (this.Configure.IsFieldTypeRegisterComboBox)
                    {
                        this.bufferValueText = this.Configure.ConvertRegisterComboBoxValueToString(value);
                    }
                    else
                    {
                        this.bufferValueText = this.Configure.ConvertBufferValueToString(value);
                    }

                    // Any real change marks the buffer as modified; ModifiedState reports this as
                    // BufferData until a constructor, ParserXml or ResetPropertiesAfterLoadFile
                    // clears the flag.
                    this.IsBufferValueModified = true;

                    // Verification works on text. IP address fields check the formatted buffer
                    // text, and every other type checks the number rendered by ToString with the
                    // current culture, so 12.5 is checked as "12,5" under a culture whose
                    // separator is a comma, matching the separator the verifier looks for.
                    if (this.Configure != null)
                    {
                        if (this.Configure.IsFieldTypeIPAddress)
                        {
                            // IP address
                            this.BufferValueTextVerify(this.bufferValueText);
                        }
                        else
                        {
                            // Int32 type, get InitNumber to check
                            this.BufferValueTextVerify(this.bufferValue.ToString());
                        }
                    }

                    // Notifications are raised before the two events, so handlers of
                    // OnParameterValuesChanged and OnAssociateParametersChanged read the already
                    // updated number and text.
                    this.RaisePropertyChanged(() => this.BufferValue);
                    this.RaisePropertyChanged(() => this.BufferValueText);
                    this.RaisePropertyChanged(() => this.IsNotEqualToDefaultValue);
                    this.OnParameterValuesChanged?.Invoke(this, EventArgs.Empty);
                    this.OnAssociateParametersChanged?.Invoke(this, EventArgs.Empty);
                }
            }

            get
            {
                return this.bufferValue;
            }
        }

        /// <summary>
        /// Buffer value text
        /// </summary>
        public override string BufferValueText
        {
            set
            {
                // Text equal to the stored text is ignored. A null assignment stores an empty
                // string, so a second null assignment passes this check again and repeats the
                // reset.
                if (this.bufferValueText != value)
                {
                    if (value != null)
                    {
                        this.bufferValueText = value;

                        // Without a configuration the text is stored, but the numeric buffer is
                        // not parsed and the modified flag is not set.
                        if (this.Configure != null)
                        {
                            // Same parser choice as the ValueText setter, writing the buffer
                            // number instead of the device number.
                            if (this.Configure.IsFieldTypeComboBox || this.Configure.IsFieldTypeRegisterStateComboBox)
                            {
                                this.bufferValue = this.Configure.ParseComboBoxValue(value);
                            }
                            else if (this.Configure.IsFieldTypeIPAddress)
                            {
                                this.bufferValue = this.Configure.ParseIPAddressValue(value);
                            }
                            else if (this.Configure.IsFieldTypeRegisterComboBox)
                            {
                                this.bufferValue = this.Configure.ParseRegisterComboBoxValue(value);
                            }
                            else
                            {
                                this.bufferValue = this.Configure.ParseStringValue(value);
                            }

                            this.IsBufferValueModified = true;
                        }
                    }
                    else
                    {
                        // Null is normalised to empty text and a zero number and still counts as a
                        // modification.
                        this.bufferValueText = string.Empty;
                        this.bufferValue = 0;
                        this.IsBufferValueModified = true;
                    }

                    // Verification reads the stored text, so for null input it checks the empty
                    // string.
                    if (this.Configure != null)
                    {
                        this.BufferValueTextVerify(this.bufferValueText);
                    }

                    this.RaisePropertyChanged(() => this.BufferValueText);
                    this.RaisePropertyChanged(() => this.BufferValue);
                    this.RaisePropertyChanged(() => this.IsNotEqualToDefaultValue);
                    this.OnParameterValuesChanged?.Invoke(this, EventArgs.Empty);
                    // Raised after the notifications, as in the BufferValue setter, so listeners
                    // see the number and text in their final state.
                    this.OnAssociateParametersChanged?.Invoke(this, EventArgs.Empty);
                }
            }

            get
            {
                return this.bufferValueText;
            }
        }
      

        /// <summary>
        /// Default value text
        /// </summary>
        public override string DefaultValueText
        {
            get
            {
                // Null when no configuration is attached; ModifiedState and BufferValueTextVerify
                // both read this text.
                return this.Configure?.DefaultValueText;
            }
        }

        /// <summary>
        /// Buffer value byte array
        /// </summary>
        public byte[] ByteArrayValue
        {
            set
            {
                // A null array is ignored entirely, so the cached array and the buffer keep their
                // contents.
                if (value != null)
                {
                    this.byteArrayValue = value;

                    // String parameters are decoded to text and stored through BufferValueText, so
                    // parsing, verification, the modified flag and the events all run as they
                    // would for a typed edit.
                    if (this.ParameterType == ParameterType.String)
                    {
                        if (this.FieldType == FieldType.UnicodeComboBox)
                        {
                            // UTF-16 little-endian decoding of the whole array; in this branch
                            // zero padding is kept in the text.
                            this.BufferValueText = System.Text.Encoding.Unicode.GetString(value);
                        }
                        else
                        {
                            // The bytes are read as ASCII text, with the zero padding removed.
                            string original = System.Text.Encoding.ASCII.GetString(value).Replace("\0", string.Empty);

                            if (this.Configure.IsFieldTypePassword)
                            {
                                // A password is stored as Base64 text, which is decoded here. The
                                // decoded bytes are read as UTF-8, and any zero characters are
                                // removed. An empty array gives empty text.
                                byte[] data = Convert.FromBase64String(original);
                                string decodedString = string.Empty;

                                if (data.Length > 0)
                                {
                                    decodedString = System.Text.Encoding.UTF8.GetString(data).Replace("\0", string.Empty);
                                }

                                this.BufferValueText = decodedString;
                            }
                            else
                            {
                                // Plain ASCII text, already stripped of zero padding, goes to the
                                // buffer unchanged.
                                this.BufferValueText = original;

                            }
                        }
                    }
                    else
                    {
                        // Numeric types read a value of the listed width from offset 0 with
                        // BitConverter, which uses host byte order, and assign it through
                        // BufferValue, so conversion, verification and events follow. U8 and I8
                        // are read as 16-bit values, matching the two bytes the getter writes for
                        // them.
                        switch (this.ParameterType)
                        {
                            case ParameterType.U8:
                                this.BufferValue = BitConverter.ToUInt16(this.byteArrayValue, 0);
                                break;
                            case ParameterType.I8:
                                this.BufferValue = BitConverter.ToInt16(this.byteArrayValue, 0);
                                break;
                            case ParameterType.U16:
                                this.BufferValue = BitConverter.ToUInt16(this.byteArrayValue, 0);
                                break;
                            case ParameterType.I32:
                                this.BufferValue = BitConverter.ToInt32(this.byteArrayValue, 0);
                                break;
                            case ParameterType.U32:
                                this.BufferValue = BitConverter.ToUInt32(this.byteArrayValue, 0);
                                break;
                            case ParameterType.Float:
                                this.BufferValue = BitConverter.ToSingle(this.byteArrayValue, 0);
                                break;
                            case ParameterType.Double:
                                this.BufferValue = BitConverter.ToDouble(this.byteArrayValue, 0);
                                break;
                            // Other types leave the buffer unchanged, although the array has
                            // already been cached above.
                            default:
                                break;
                        }
                    }

                    // Raised only for non-null input, after the buffer has been updated.
                    this.RaisePropertyChanged(() => this.ByteArrayValue);
                }
            }

            get
            {
                // Starts as a zero-filled array of Size bytes. String bytes are copied into it, so
                // shorter text is padded with trailing zeros, which the setter strips again for
                // ASCII text; numeric cases replace the whole array.
                byte[] valueByte = new byte[this.Size];
                if (this.ParameterType == ParameterType.String)
                {
                    byte[] originalByteArray = null;
                    if (this.FieldType == FieldType.UnicodeComboBox)
                    {
                        // UTF-16 text takes two bytes per character, so Size limits this field to
                        // half as many characters as an ASCII field.
                        originalByteArray = System.Text.Encoding.Unicode.GetBytes(this.BufferValueText);
                    }
                    else
                    {
                        // Encoding.ASCII writes '?' for each non-ASCII character, so such
                        // characters do not come back when the bytes are read.
                        originalByteArray = System.Text.Encoding.ASCII.GetBytes(this.BufferValueText);
                        if (this.Configure.IsFieldTypePassword)
                        {
                            // Password text is stored as the ASCII bytes of its Base64 form; for
                            // example "abc" is written as the four bytes of "YWJj", which the
                            // setter decodes back to "abc".
                            string base64String = Convert.ToBase64String(originalByteArray);
                            originalByteArray = System.Text.Encoding.ASCII.GetBytes(base64String);
                        }
                    }

                    // Bytes beyond Size are cut off. A 20-byte text with Size 16 keeps its first
                    // 16 bytes and leaves no zero terminator.
                    if (originalByteArray.Length <= this.Size)
                    {
                        Buffer.BlockCopy(
                            originalByteArray,
                            0,
                            valueByte,
                            0,
                            originalByteArray.Length);
                    }
                    else
                    {
                        Buffer.BlockCopy(
                            originalByteArray,
                            0,
                            valueByte,
                            0,
                            this.Size);
                    }
                }
                else
                {
                    // Each numeric case replaces the Size-byte array with the native-width
                    // encoding of the buffer: 2 bytes for U8, I8 and U16, 4 for I32, U32 and
                    // Float, and 8 for Double. The cast drops any fractional part for the integer
                    // types, so 12.7 is written as 12.
                    switch (this.ParameterType)
                    {
                        case ParameterType.U8:
                            valueByte = BitConverter.GetBytes((Int16)(byte)this.BufferValue);
                            break;
                        case ParameterType.I8:
                            valueByte = BitConverter.GetBytes((Int16)this.BufferValue);
                            break;
                        case ParameterType.U16:
                            valueByte = BitConverter.GetBytes((UInt16)this.BufferValue);
                            break;
                        case ParameterType.I32:
                            valueByte = BitConverter.GetBytes((Int32)this.BufferValue);
                            break;
                        case ParameterType.U32:
                            valueByte = BitConverter.GetBytes((UInt32)this.BufferValue);
                            break;
                        case ParameterType.Float:
                            valueByte = BitConverter.GetBytes((float)this.BufferValue);
                            break;
                        case ParameterType.Double:
                            valueByte = BitConverter.GetBytes((double)this.BufferValue);
                            break;
                        // Unlisted types return the zero-filled Size-byte array.
                        default:
                            break;
                    }
                }

                // Reordering happens only on little-endian hosts, where BitConverter wrote the
                // least significant byte first. This block reads Configure directly, so a
                // configuration must be attached.
                if (BitConverter.IsLittleEndian)
                {
                    // Numeric values are fully reversed into big-endian order unless the field is
                    // UIntIPEnCode or the Id contains a dot; string bytes are never reversed.
                    if (this.Configure.ParameterType != ParameterType.String &&
                        this.Configure.FieldType != FieldType.UIntIPEnCode &&
                        !this.Configure.Id.Contains('.'))
                    {
                        // Re-arrange byte for little endiian on windows pc
                        System.Array.Reverse(valueByte);
                    }

                    // After that, U32 fields that are not IP or register types, and every I32
                    // field, swap their two 16-bit halves. For 0x12345678 the host bytes 78 56 34
                    // 12 are reversed to 12 34 56 78 and then swapped to 56 78 12 34. If the dot
                    // rule skipped the reversal, the swap alone gives 34 12 78 56.
                    if ((this.Configure.ParameterType == ParameterType.U32 && 
                         !this.Configure.IsFieldTypeIPAddress && 
                         !this.Configure.IsFieldTypeRegisterComboBox &&
                         !this.Configure.IsFieldTypeRegisterStateComboBox) || 
                        this.Configure.ParameterType == ParameterType.I32)
                    {
                        // (U)INT32 : Re-arrange byte for little endiian on windows pc
                        // Change order :  3, 2, 1, 0 -> 1, 0, 3, 2
                        byte[] buffer1 = valueByte.Skip(0).Take(2).ToArray();
                        // Both halves are copied out before anything is written back, so the
                        // in-place swap never overwrites bytes it still needs.
                        byte[] buffer2 = valueByte.Skip(2).Take(2).ToArray();
                        Array.Copy(buffer1, 0, valueByte, 2, 2);
                        Array.Copy(buffer2, 0, valueByte, 0, 2);
                    }
                }

                // The result is cached in the backing field as well as returned, so every read
                // refreshes byteArrayValue.
                this.byteArrayValue = valueByte;
                return this.byteArrayValue;
            }
        }

        /// <summary>
        /// Buffer value range minimum number
        /// </summary>
        public double Minimum
        {
            get
            {
                // Numeric lower limit from the configuration, or 0 without one.
                if (this.Configure != null)
                {
                    return this.Configure.Minimum;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Buffer value range maximum number
        /// </summary>
        public double Maximum
        {
            get
            {
                // Numeric upper limit from the configuration, or 0 without one.
                if (this.Configure != null)
                {
                    return this.Configure.Maximum;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Buffer value range minimum number showing text
        /// </summary>
        public override string MinimumText
        {
            get
            {
                // Null without a configuration. BufferValueTextVerify reads this text and converts
                // it in its numeric, string and IP branches.
                return Configure?.MinimumText;
            }
        }

        /// <summary>
        /// Buffer value range maximum number showing text
        /// </summary>
        public override string MaximumText
        {
            get
            {
                // Null without a configuration; the verifier also compares decimal and hex digit
                // counts against this text.
                return Configure?.MaximumText;
            }
        }

        /// <summary>
        /// Parameter address value
        /// </summary>
        public override int Address
        {
            get
            {
                // Falls back to 0 without a configuration.
                if (this.Configure != null)
                {
                    return this.Configure.Address;
                }

                return 0;
            }
        }

        /// <summary>
        /// Parameter address value text
        /// </summary>
        public override string AddressText
        {
            get
            {
                // Null without a configuration.
                return Configure?.AddressText; 
            }
            
        }

        /// <summary>
        /// Parameter type
        /// </summary>
        public override Product.DescriptionFile.ParameterType ParameterType
        {
            get
            {
                // Defaults to U8 without a configuration, so ByteArrayValue then takes its U8 path
                // until reordering reaches Configure.
                if (this.Configure != null)
                {
                    return this.Configure.ParameterType;
                }

                return ParameterType.U8;
            }
        }

        /// <summary>
        /// Parameter field size
        /// </summary>
        public override int Size
        {
            get
            {
                if (this.Configure != null)
                {
                    // Zero without a configuration, which makes the ByteArrayValue getter start
                    // from an empty array.
                    return this.Configure.Size;
                }

                return 0;
            }
        }

        /// <summary>
        /// Parameter field type
        /// </summary>
        public override Product.DescriptionFile.FieldType FieldType
        {
            get
            {
                // Defaults to Combobox without a configuration, which places the verifier in its
                // numeric branch.
                if (this.Configure != null)
                {
                    return this.Configure.FieldType;
                }

                return FieldType.Combobox;
            }
        }

        /// <summary>
        /// Parameter help file link  
        /// </summary>
        public override string HlpLinkFileName
        {
            get
            {
                // Null without a configuration.
                return Configure?.HlpLinkFileName;
            }
        }

        /// <summary>
        /// Page No of parameter help file link  
        /// </summary>
        public override int HlpLinkFilePage
        {
            get
            {
                if (this.Configure != null)
                {
                    // Falls back to 0 without a configuration.
                    return this.Configure.HlpLinkFilePage;
                }

                return 0;
            }
        }

        /// <summary>
        /// Attribute of parameter
        /// </summary> 
        public override int FieldAttribute
        {
            get
            {
                if (this.Configure != null)
                {
                    // Falls back to 0 without a configuration.
                    return this.Configure.FieldAttribute;
                }

                return 0;
            }
        }

        /// <summary>
        /// Supports hidden state function
        /// </summary>
        public override bool IsSupportHiddenParameter
        {
            get
            {
                // Constant for this class; the actual hidden state is held in IsHiddenParameter.
                return true;
            }
        }

        /// <summary>
        /// Hidden parameter
        /// </summary>
        public override bool IsHiddenParameter
        {
            get
            {
                return this.isHiddenParameter;
            }

            set
            {
                // Notifies only on an actual change; the starting value is copied from the
                // configuration by InitialAttributeProperties.
                if (value != this.isHiddenParameter)
                {
                    this.isHiddenParameter = value;
                    this.RaisePropertyChanged(() => this.IsHiddenParameter);

                }
            }
        }

        /// <summary>
        /// Supports readonly function
        /// </summary>
        public override bool IsSupportReadOnly
        {
            get
            {
                // Constant for this class; the actual read-only state is held in IsReadOnly.
                return true;
            }
        }

        /// <summary>
        /// Readonly parameter
        /// </summary>
        public override bool IsReadOnly
        {
            get
            {
                return this.isReadOnly;
            }

            set
            {
                // Notifies only on an actual change; the starting value is copied from the
                // configuration by InitialAttributeProperties.
                if (value != this.isReadOnly)
                {
                    this.isReadOnly = value;
                    this.RaisePropertyChanged(() => this.IsReadOnly);

                }
            }
        }

        /// <summary>
        /// Address visibility
        /// </summary>
        public override bool IsAddressVisible
        {
            get
            {
                // Constant false for this class.
                return false;
            }
        }

        /// <summary>
        /// Combobox content
        /// </summary>
        public override Dictionary<string, object> ComboboxItem
        {
            get
            {
                // Dictionary from the configuration, or null without one; the switch-type check in
                // BufferValueTextVerify looks up the buffer text among its keys.
                return Configure?.ComboboxItem; 
            }
        }

        /// <summary>
        /// Checkbox name
        /// </summary>
        public override string CheckboxName
        {
            get
            {
                // Null without a configuration.
                return Configure?.CheckboxName;
            }
        }

        /// <summary>
        /// Associated content
        /// </summary>
        public override ObservableCollection<IAssociationGroup> AssociationItemsList
        {
            get
            {
                // Null without a configuration.
                return Configure?.AssociationGroupsList; 
            }
        }

        /// <summary>
        /// Parameter modified state
        /// </summary>
        public override PelreLin.DranoVel.Product.Function.Parameter.ModifiedType ModifiedState
        {
            get
            {
                // Flags are combined: ParameterSetting when the buffer differs from the default,
                // RealtimeData when the buffer and device numbers differ, and BufferData while the
                // modified flag is set. Without a configuration only the last two can appear.
                ModifiedType type = ModifiedType.Clear;
                if (this.Configure != null)
                {
                    // Text, password, combo box, IP and register field types compare text with the
                    // default text, so "1.0" and "1" count as different. Other types compare the
                    // buffer number with the default text as parsed by the configuration.
                    if (this.Configure.IsFieldTypeString ||
                        this.Configure.IsFieldTypePassword ||
                        this.Configure.IsFieldTypeComboBox ||
                        this.Configure.IsFieldTypeIPAddress || 
                        this.Configure.IsFieldTypeRegisterComboBox ||
                        this.Configure.IsFieldTypeRegisterStateComboBox)
                    {
                        // A null buffer text never counts as a difference from the default.
                        if (this.BufferValueText != null &&
                            this.BufferValueText != this.DefaultValueText)
                        {
                            type |= ModifiedType.ParameterSetting;
                        }
                    }
                    else
                    {
                        if (this.BufferValue != this.Configure.ParseStringValue(this.DefaultValueText))
                        {
                            type |= ModifiedType.ParameterSetting;
                        }
                    }
                }

                // Compared as numbers for every field type, including text types whose buffer
                // number comes from their parser.
                if (this.BufferValue != this.Value)
                {
                    type |= ModifiedType.RealtimeData;
                }

                if (this.IsBufferValueModified)
                {
                    type |= ModifiedType.BufferData;
                }

                return type;
            }
        }

        /// <summary>
        /// Buffer value is modified
        /// </summary>
        public override bool IsBufferValueModified
        {
            protected set
            {
                // Only this class and subclasses can change the flag, which goes through
                // SetProperty from the base class.
                this.SetProperty(ref isBufferValueModified, value, () => this.IsBufferValueModified);
            }

            get
            {
                return this.isBufferValueModified;
            }
        }

        /// <summary>
        /// Initial a instance with xml data
        /// </summary>
        /// <param name="source">Parameter data from xml file.</param>
        /// <param name="firmware">Parameter ID name in firmware</param>
        /// <param name="quamevikParameterGroup">QUAMEVIK parameter group</param>
        public QuamevikParameter(int itemId, string id, string firmware, QuamevikParameterGroup quamevikParameterGroup, XElement source)
        {
            // Fields are assigned before ParserDdfXml because that call reads id, firmware, the
            // group and itemId to build the configuration.
            this.itemId = itemId;
            this.id = id;
            this.firmware = firmware;
            this.quamevikParameterGroup = quamevikParameterGroup;

            // With a null element no configuration is built, so default seeding is skipped and
            // InitialAttributeProperties logs the missing configuration.
            if (source != null)
            {
                this.ParserDdfXml(source);

                // A new instance has the flag false, so the buffer is seeded from the default
                // text, which runs parsing, verification, notifications and the change events.
                if (!this.IsBufferValueModified)
                {
                    this.BufferValueText = this.Configure.DefaultValueText;
                }
            }

            // Seeding set the modified flag, so it is cleared here: a default value does not count
            // as an edit.
            this.IsBufferValueModified = false;
            this.IsSelectedParameter = false;

            // Runs after the configuration exists, so the hidden and read-only flags can be copied
            // from it.
            this.InitialAttributeProperties();

            // Raised explicitly so bindings also see the final flag values after construction.
            this.RaisePropertyChanged(() => this.IsBufferValueModified);
            this.RaisePropertyChanged(() => this.IsSelectedParameter);
            this.RaisePropertyChanged(() => this.IsNotEqualToDefaultValue);
        }

        /// <summary>
        /// Initial a instance with QuamevikConfiguration
        /// </summary>
        /// <param name="quamevikParameterGroup">QUAMEVIK parameter group</param>
        /// <param name="source">Parameter data from xml file.</param>
        public QuamevikParameter(int itemId, QuamevikConfiguration source, QuamevikParameterGroup quamevikParameterGroup)
        {
            // Unlike the XML constructor, id and firmware stay null here; the Id property reads
            // from the configuration in both cases.
            this.itemId = itemId;
            this.quamevikParameterGroup = quamevikParameterGroup;


            if (source != null)
            {
                // The given configuration object is attached by reference, so it is shared with
                // the caller, and Dispose on this parameter also disposes it.
                this.ParserExistedConfiguration(source);

                // Same seeding and flag clearing as the XML constructor.
                if (!this.IsBufferValueModified)
                {
                    this.BufferValueText = this.Configure.DefaultValueText;
                }
            }

            this.IsBufferValueModified = false;
            this.IsSelectedParameter = false;

            this.InitialAttributeProperties();

            this.RaisePropertyChanged(() => this.IsBufferValueModified);
            this.RaisePropertyChanged(() => this.IsSelectedParameter);
            this.RaisePropertyChanged(() => this.IsNotEqualToDefaultValue);
        }

        /// <summary>
        /// Initial the attribute of parameter
        /// </summary>
        private void InitialAttributeProperties()
        {
            // Without a configuration both flags keep their false defaults and an error is logged.
            if (this.Configure != null)
            {
                this.IsHiddenParameter = this.Configure.IsHiddenParameter;
                this.IsReadOnly = this.Configure.IsReadOnly;
            }
            else
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "InitialAttributeProperties(): Configure is null", null);
            } 
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~QuamevikParameter()
        {
            // Finalization runs the same cleanup as Dispose.
            this.Dispose();
        }

        /// <summary>
        /// Dispose memory
        /// </summary>
        public void Dispose()
        {
            // Event handlers are cleared before the setters below run, so the null assignments
            // raise no OnParameterValuesChanged or OnAssociateParametersChanged callbacks;
            // property notifications still fire.
            this.quamevikParameterGroup = null;
            this.OnParameterValuesChanged = null;
            this.OnAssociateParametersChanged = null;

            // A null ValueText only empties the buffer text field. The BufferValueText assignment
            // then stores empty text and zero, sets the modified flag and runs verification while
            // Configure is still attached.
            this.ValueText = null;
            this.LastValueText = null;
            this.BufferValueText = null;
            // Writes the backing field directly, leaving the buffer text null instead of the empty
            // string the setter stores.
            this.bufferValueText = null;
            this.ByteArrayValue = null;
            // The configuration is disposed last, after the setters above that still read it, and
            // is then detached.
            if (this.Configure != null)
            {
                this.Configure.Dispose();
                this.Configure = null;
            }
        }

        /// <summary>
        /// Append XML data
        /// </summary>
        /// <param name="source">Parameter element</param>
        public void AppendXml(XElement source)
        {
            // Null elements are ignored. Text, password, combo box, IP and register types write
            // the buffer text as it stands; every other type writes the buffer number with the
            // invariant culture, so 12.5 is written as "12.5" under any culture, and ParserXml
            // reads it back with that same culture.
            if (source != null)
            {
                string data = this.BufferValueText;

                if (!this.Configure.IsFieldTypeComboBox &&
                    !this.Configure.IsFieldTypeIPAddress && 
                    !this.Configure.IsFieldTypePassword && 
                    !this.Configure.IsFieldTypeRegisterComboBox &&
                    !this.Configure.IsFieldTypeRegisterStateComboBox &&
                    !this.Configure.IsFieldTypeString)
                {
                    data = this.bufferValue.ToString(CultureInfo.InvariantCulture);
                }

                // XElement.Add throws if the element already carries an attribute of this name, so
                // each element should receive this call once.
                source.Add(
                    new XAttribute("BufferValueText", data));
            }
        }

        /// <summary>
        /// ParserXml
        /// </summary>
        /// <param name="source">Parameter element</param>
        public void ParserXml(XElement source)
        {
            // Restores a buffer written by AppendXml; without the attribute only the flags are
            // reset.
            if (source != null)
            {
                XAttribute bufferText = source.Attribute("BufferValueText");

                if (bufferText != null)
                {
                    // ComboBox fields map the saved text to its number. Plain numeric fields parse
                    // invariant-culture text, matching AppendXml, and keep the old buffer if
                    // parsing fails. The remaining text-like types use the configuration's string
                    // parser.
                    if (this.Configure.IsFieldTypeComboBox)
                    {
                        this.BufferValue = this.Configure.ParseComboBoxValue(bufferText.Value);
                    }
                    else if (!this.Configure.IsFieldTypeComboBox &&
                    !this.Configure.IsFieldTypeIPAddress &&
                    !this.Configure.IsFieldTypePassword &&
                    !this.Configure.IsFieldTypeRegisterComboBox &&
                    !this.Configure.IsFieldTypeRegisterStateComboBox &&
                    !this.Configure.IsFieldTypeString)
                    {
                        double value;
                        if(double.TryParse(bufferText.Value, NumberStyles.Number, CultureInfo.InvariantCulture, out value))
                        {
                            this.BufferValue = value;
                        }
                    }
                    else
                    {
                        this.BufferValue = this.Configure.ParseStringValue(bufferText.Value);
                    }

                    // The saved text is assigned as well, so for numeric fields the invariant text
                    // such as "12.5" replaces the text the BufferValue setter produced, and it is
                    // parsed and verified once more.
                    this.BufferValueText = bufferText.Value;
                }

                // Loading is not an edit: both assignments above set the modified flag, and it is
                // cleared here together with the selection.
                this.IsBufferValueModified = false;
                this.IsSelectedParameter = false;

                this.RaisePropertyChanged(() => this.IsBufferValueModified);
                this.RaisePropertyChanged(() => this.IsSelectedParameter);
            }
        }

        /// <summary>
        /// ParserDdfXml
        /// </summary>
        /// <param name="source">Parameter element</param>
        public void ParserDdfXml(XElement source)
        {
            if (source != null)
            {
                // Replaces the configuration with one built from the element, using the stored id,
                // firmware, group and item id; a null element keeps the current one.
                this.Configure = QuamevikConfiguration.ParserDdfXml(source, this.id, firmware, this.quamevikParameterGroup, this.itemId);
            }
        }

        /// <summary>
        /// ParserExistedConfiguration
        /// </summary>
        /// <param name="source">Parameter element</param>
        public void ParserExistedConfiguration(QuamevikConfiguration source)
        {
            if (source != null)
            {
                // A null argument leaves the existing configuration in place.
                this.Configure = source;
            }
        }

        /// <summary>
        /// After loading project, to reset some propertries
        /// </summary>
        public void ResetPropertiesAfterLoadFile()
        {
            // Clears the same two flags that ParserXml clears and notifies both.
            this.IsBufferValueModified = false;
            this.IsSelectedParameter = false;
            this.RaisePropertyChanged(() => this.IsBufferValueModified);
            this.RaisePropertyChanged(() => this.IsSelectedParameter);
        }

        /// <summary>
        /// BufferValueText verify
        /// </summary>
        /// <param name="bufferValueText">BufferValueText</param>
        public override void BufferValueTextVerify(string bufferValueText)
        {
            // The text is checked against the field type's format and the limit texts. The result
            // is left in BufferValueTextVerifyErrorMessage and
            // IsBufferValueTextFormatErrorOrOutOfRange: the message is cleared first, and the flag
            // is reset to false only where a branch ends with no message. Field types outside
            // every group below just get the cleared message.
            string maximum = this.MaximumText;
            string minimum = this.MinimumText;
            string buffer = bufferValueText;

            double bufferValue = 0;
            double maximumValue = 0;
            double minimumValue = 0;

            this.BufferValueTextVerifyErrorMessage = string.Empty;

            // The current culture's currency decimal separator serves as the decimal point in
            // every check, for example "." under English and "," under German.
            string currencyDecimalSpara = System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.CurrencyDecimalSeparator;
            
            //// 1, Check range： Check range： [MaximumText range] + "\r\n" +
            if (this.FieldType == FieldType.Decimal || /* Decimal    */
                this.FieldType == FieldType.INTEGER || /* Integer    */
                this.FieldType == FieldType.UnsignedDecimal || /* Unsigned Integer*/
                this.FieldType == FieldType.DoubleLongIntegerFloat || /* Double Long Float  */
                this.FieldType == FieldType.DoubleLongSignedInteger || /* Double Long Signed Int*/
                this.FieldType == FieldType.DoubleLongUnsignedInteger || /* Double Long Unsigned Int  */
                this.FieldType == FieldType.LongIntegerFloat || /* Long Float  */
                this.FieldType == FieldType.SignedDecimalComboBox || /* Combo Box   */
                this.FieldType == FieldType.UnsignedDecimalComboBox || /* Combo Box   */
                this.FieldType == FieldType.Degree || /* Degree    */
                this.FieldType == FieldType.UIntIPEnCode || /* IP EnCode    */
                this.FieldType == FieldType.Combobox) /* Combo Box    */
            {
                // Numeric field types. The range values start at 0, so a path that parses nothing
                // compares 0 against the range 0 to 0.
                double valueResult;
                string formatString = string.Empty;

                // A negative index means the text has neither X nor x, which selects decimal
                // handling; text containing x goes to the '@' or hex checks below.
                if (0 > buffer.ToUpper().IndexOf('X')) /*不含X & x字串*/
                {
                    if (buffer.Contains(currencyDecimalSpara))
                    {
                        // Splitting on the separator and joining the pieces removes it, so "12.5"
                        // becomes "125" for the plain-number pre-check.
                        foreach (string signal in buffer.Split(currencyDecimalSpara.ToCharArray()))
                        {
                            formatString += signal;
                        }
                    }
                    else
                    {
                        formatString = buffer;
                    }

                    // Minus signs are removed from the raw text, replacing the separator-stripped
                    // result above: "-12.5" becomes "12.5" while "12.5" alone becomes "125".
                    if (buffer.Contains('-'))
                    {
                        string[] tempArray = buffer.Split('-');
                        string tempValue = string.Empty;

                        foreach (string value in tempArray)
                        {
                            tempValue += value;
                        }

                        formatString = tempValue;
                    }

                    // Text that still does not parse is rejected, except when it is only the
                    // separator or only "-"; those two pass on to the format check below, which
                    // rejects them with the wrong-format message.
                    if (!double.TryParse(formatString, out valueResult) && 
                        (buffer.ToString() != currencyDecimalSpara) && 
                        (buffer.ToString() != "-")) //// Except string equal point or dash
                    {
                        // Empty input, such as a cleared text box, gives the cannot-be-empty
                        // message.
                        if (formatString == string.Empty)
                        {
                            this.BufferValueTextVerifyErrorMessage = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EDIT_CANNOTEMPTY");
                            this.IsBufferValueTextFormatErrorOrOutOfRange = true;
                        }
                        else if (!formatString.Contains("-"))
                        {
                            // Don't contain dash

                            this.BufferValueTextVerifyErrorMessage = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EDIT_ONLYNUMBER");
                            this.IsBufferValueTextFormatErrorOrOutOfRange = true;
                        }
                    }
                    else
                    {
                        bool isDecimalDigitsError = false;

                        // When ParametersUnitLib.IsDecimalsNumber holds and both the text and
                        // MaximumText contain a separator, the count of characters from the
                        // separator to the end must match. With MaximumText "100.00" the text
                        // "5.5" has 2 against 3 and is rejected, "5.50" passes, and a leading
                        // separator as in ".5" also fails. IsPrecisionDecimalsNumber exempts a
                        // field from this rule.
                        if (ParametersUnitLib.IsDecimalsNumber(this) &&
                            this.MaximumText.Contains(currencyDecimalSpara) &&
                            buffer.Contains(currencyDecimalSpara))
                        {
                            if ((((buffer.Length - buffer.IndexOf(currencyDecimalSpara)) !=
                                 (MaximumText.Length - MaximumText.IndexOf(currencyDecimalSpara)))) || buffer.IndexOf(currencyDecimalSpara) == 0)
                            {
                                if (!ParametersUnitLib.IsPrecisionDecimalsNumber(this))
                                {
                                    this.BufferValueTextVerifyErrorMessage = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EDIT_CHECKDIGITSAFTERDECIMALPOINT");
                                    this.IsBufferValueTextFormatErrorOrOutOfRange = true;
                                    isDecimalDigitsError = true;
                                }
                            }
                        }

                        // A digit-count error skips the format check so that its more specific
                        // message is kept.
                        if (!isDecimalDigitsError)
                        {
                            // A wrong format is any of these: a separator in a field that takes no
                            // decimals, the separator alone, a minus sign when neither limit text
                            // has one, "-" alone or at the end, such as "5-", or text that does
                            // not parse as a number.
                            if (!ParametersUnitLib.IsDecimalsNumber(this) && buffer.Contains(currencyDecimalSpara) && !ParametersUnitLib.IsPrecisionDecimalsNumber(this) ||
                                buffer.ToString() == currencyDecimalSpara ||
                                (MinimumText.Contains("-") == false &&
                                 MaximumText.Contains("-") == false &&
                                 buffer.Contains("-")) ||
                                (buffer.ToString() == "-" || (buffer.Contains('-') && buffer.IndexOf('-') == buffer.Length - 1)) ||
                                !double.TryParse(buffer, out valueResult))
                            {
                                this.BufferValueTextVerifyErrorMessage = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EDIT_WRONGFORMAT");
                                this.IsBufferValueTextFormatErrorOrOutOfRange = true;
                            }
                            else
                            {
                                bufferValue = Convert.ToDouble(buffer);
                                maximumValue = Convert.ToDouble(maximum);
                                minimumValue = Convert.ToDouble(minimum);

                                // The flag is cleared only when no earlier step has left a
                                // message.
                                if (string.IsNullOrEmpty(this.BufferValueTextVerifyErrorMessage))
                                {
                                    this.IsBufferValueTextFormatErrorOrOutOfRange = false;
                                }
                            }
                        }
                    }
                }
                else if (buffer.Contains('@'))
                {
                    string[] tempArray = buffer.Split('@');
                    string tempValue = string.Empty;

                    foreach (string value in tempArray)
                    {
                        tempValue += value;
                    }

                    formatString = tempValue;

                }
                else if (buffer.Contains(@"x") && this.DefaultValueText.Contains(@"x") == false)
                {
                    // An x in the text is accepted only when the default text also contains a
                    // lowercase x; "0x1A" against a default of "26" is a wrong format.
                    this.BufferValueTextVerifyErrorMessage = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EDIT_WRONGFORMAT");
                    this.IsBufferValueTextFormatErrorOrOutOfRange = true;
                }
                else if (this.DefaultValueText.Contains(@"x") && 
                    buffer.Contains(@"x") && 
                    (buffer.Length - buffer.IndexOf('x') != 
                    MaximumText.Length - MaximumText.IndexOf('x')))
                {
                    // For hex defaults, the count of characters from x to the end must match
                    // MaximumText. With MaximumText "0x00FF" the text "0x1A" has 3 against 5 and
                    // is rejected.
                    this.BufferValueTextVerifyErrorMessage = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EDIT_CHECKDIGITSAFTERXSYMBOL");
                    this.IsBufferValueTextFormatErrorOrOutOfRange = true;
                }
                else if (buffer.Length >= 2 && maximum.Length >= 2 && minimum.Length >= 2)
                {
                    // The first two characters are taken as the prefix and the rest is parsed as
                    // hexadecimal. Example: "0x001A" gives 26. A non-hex remainder is reported
                    // as a wrong format.
                    long hexValue;
                    if (!long.TryParse(buffer.Substring(2, buffer.Length - 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out hexValue))
                    {
                        this.BufferValueTextVerifyErrorMessage = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EDIT_WRONGFORMAT");
                        this.IsBufferValueTextFormatErrorOrOutOfRange = true;
                    }

                    bufferValue = hexValue;
                    // The limits are read the same way, dropping their two-character prefix; a
                    // limit with non-hex digits makes long.Parse throw.
                    maximumValue = long.Parse(maximum.Substring(2, maximum.Length - 2), NumberStyles.HexNumber);
                    minimumValue = long.Parse(minimum.Substring(2, minimum.Length - 2), NumberStyles.HexNumber);

                    if (buffer.Length != maximum.Length)
                    {
                        this.IsBufferValueTextFormatErrorOrOutOfRange = true;
                    }
                }

                //// Check value range for Decimal, Integer, Unsigned Integer, Double Long Float, Double Long Signed Int 
                //// Double Long Unsigned Int, Long Float, Combo Box
                if (!string.IsNullOrEmpty(Helpers.ValidateService.CheckValueRange(bufferValue, maximumValue, minimumValue)) && 
                    string.IsNullOrEmpty(this.BufferValueTextVerifyErrorMessage))
                {
                    //// Overtop maximumValue or lower minimumValue
                    this.BufferValueTextVerifyErrorMessage = string.Format(
                        UIFrameworkManager.LanguageManager.GetString("CMS_ERROR_VALUE_OUT_OF_RANGE"),
                        Environment.NewLine,
                        this.MinimumText,
                        this.MaximumText);
                    // The range message is used only when no format message is set, so a format
                    // error keeps its own text. The localized format string receives a newline,
                    // the minimum text and the maximum text as its three arguments.
                    this.IsBufferValueTextFormatErrorOrOutOfRange = true;
                }
                else 
                {
                    // With no range problem, the flag is cleared only if no earlier step has left
                    // a message.
                    if (string.IsNullOrEmpty(this.BufferValueTextVerifyErrorMessage))
                    {
                        this.IsBufferValueTextFormatErrorOrOutOfRange = false;
                    }
                }
            }
            else if (this.FieldType == FieldType.String128 || /* String( < 128 bytes)   */
                this.FieldType == FieldType.String64 || /* String( < 64 bytes)    */
                this.FieldType == FieldType.String32 ||  /* String( < 32 bytes)   */
                this.FieldType == FieldType.String16 || /* String( < 16 bytes)  */
                this.FieldType == FieldType.AutoLenString128 || /* String( < 128 bytes) - auto length  */
                this.FieldType == FieldType.UnicodeComboBox)  /*   Unicode Combo Box  */
            {
                //// Ascii type is FieldType.String128, FieldType.String64, FieldType.String32, FieldType.String16
                //// Only 2nd range, it's String length
                bufferValue = Convert.ToDouble(buffer.Length);
                // For string types the limit texts hold lengths, and the character count of the
                // text is compared with them. With limits "0" and "16" a 20-character text is out
                // of range. Length counts UTF-16 characters, not encoded bytes.
                maximumValue = Convert.ToDouble(maximum);
                minimumValue = Convert.ToDouble(minimum);

                //// Check value range for Unicode, Ascii
                string experssion = Helpers.ValidateService.CheckValueRange(bufferValue, maximumValue, minimumValue);
                // The validator's own message is shown as it is, unlike the numeric and IP
                // branches, which build a localized range message.
                if (!string.IsNullOrEmpty(experssion))
                {
                    this.BufferValueTextVerifyErrorMessage = experssion;
                    this.IsBufferValueTextFormatErrorOrOutOfRange = true;
                }
                else 
                {
                    if (string.IsNullOrEmpty(this.BufferValueTextVerifyErrorMessage))
                    {
                        this.IsBufferValueTextFormatErrorOrOutOfRange = false;
                    }
                }

                //// Unicode and Ascii no need to check the switch state "a", "b".
            }
            else if (this.FieldType == FieldType.Switch || /* Switch   */
                this.FieldType == FieldType.ProductFunctionComboBox || /* ProductFunction Combo Box    */
                this.FieldType == FieldType.ProductFunctionSwitch ||/* ProductFunction Switch */ 
                this.FieldType == FieldType.Combo2 || /* Combo2   */ 
                this.FieldType == FieldType.ComboCheckbox) /* Combo check box   */
            {
                /* Switch has two value at UI: off(0) and on(1)
                 * We don't care about other pair, such as on(0) and off(1)
                 */
                bool isSwitchState = false;
                // The text to check is replaced with the stored BufferValueText, which the
                // BufferValue and BufferValueText setters have already updated before calling
                // here.
                buffer = this.BufferValueText;
                // Valid means the text is one of the ComboboxItem keys, for example "On" when the
                // keys are "Off" and "On". A null dictionary, as when no configuration is
                // attached, makes every text invalid.
                if (this.ComboboxItem != null && this.ComboboxItem.ContainsKey(buffer))
                {
                    isSwitchState = true;
                }
                else
                {
                    isSwitchState = false;
                }

                if (!isSwitchState)
                {
                    this.BufferValueTextVerifyErrorMessage = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EDIT_WRONGFORMAT");
                    this.IsBufferValueTextFormatErrorOrOutOfRange = true;
                }
                else
                {
                    if (string.IsNullOrEmpty(this.BufferValueTextVerifyErrorMessage))
                    {
                        this.IsBufferValueTextFormatErrorOrOutOfRange = false;
                    }
                }
            }
            else if (this.FieldType == FieldType.UIntIPString)  /* UInt32 IP String */
            {
                //// Check empty
                if (string.IsNullOrEmpty(buffer))
                {
                    // Null or empty text is rejected before any parsing.
                    this.BufferValueTextVerifyErrorMessage = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EDIT_CANNOTEMPTY");
                    this.IsBufferValueTextFormatErrorOrOutOfRange = true;
                }
                else
                {
                    //// Check IP address format
                    System.Net.IPAddress parseIP;
                    // The text must match the strict dotted-quad pattern and also be accepted by
                    // IPAddress.TryParse, because TryParse alone also takes shorter forms such as
                    // "10.1" as well as IPv6 text.
                    bool isValidIP = System.Text.RegularExpressions.Regex.IsMatch(buffer, @"^((2[0-4]\d|25[0-5]|[01]?\d\d?)\.){3}(2[0-4]\d|25[0-5]|[01]?\d\d?)$");

                    if (System.Net.IPAddress.TryParse(buffer, out parseIP) && isValidIP)
                    {
                        //// Little to block mov | big to block de mov 
                        byte[] bufferBytes = parseIP.GetAddressBytes();
                        System.Array.Reverse(bufferBytes);
                        bufferValue = BitConverter.ToUInt32(bufferBytes, 0);

                        // Both limit texts must be valid IP addresses, since IPAddress.Parse
                        // throws otherwise; they are converted the same way so all three numbers
                        // can be compared.
                        byte[] maximumBytes = System.Net.IPAddress.Parse(maximum).GetAddressBytes();
                        System.Array.Reverse(maximumBytes);
                        maximumValue = BitConverter.ToUInt32(maximumBytes, 0);

                        byte[] minimumBytes = System.Net.IPAddress.Parse(minimum).GetAddressBytes();
                        System.Array.Reverse(minimumBytes);
                        minimumValue = BitConverter.ToUInt32(minimumBytes, 0);

                        if (!string.IsNullOrEmpty(Helpers.ValidateService.CheckValueRange(bufferValue, maximumValue, minimumValue)))
                        {
                            //// Overtop maximumValue or lower minimumValue
                            this.BufferValueTextVerifyErrorMessage = string.Format(
                                UIFrameworkManager.LanguageManager.GetString("CMS_ERROR_VALUE_OUT_OF_RANGE"),
                                Environment.NewLine,
                                this.MinimumText,
                                this.MaximumText);
                            // A value outside the limits gets the same localized range message as
                            // the numeric branch.
                            this.IsBufferValueTextFormatErrorOrOutOfRange = true;
                        }
                        else
                        {
                            if (string.IsNullOrEmpty(this.BufferValueTextVerifyErrorMessage))
                            {
                                // With no range problem, the flag is cleared only if no earlier
                                // step has left a message.
                                this.IsBufferValueTextFormatErrorOrOutOfRange = false;
                            }
                        }
                    }
                    else
                    {
                        //// Not match IP format
                        this.BufferValueTextVerifyErrorMessage = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EDIT_WRONGFORMAT");
                        // Text rejected by the pattern or by IPAddress.TryParse is reported as a
                        // wrong format.
                        this.IsBufferValueTextFormatErrorOrOutOfRange = true;
                    }
                }
            }
        }
        
    }
}
