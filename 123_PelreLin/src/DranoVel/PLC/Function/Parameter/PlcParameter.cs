/*
 * Holds one PLC parameter as two paired values: a device side (Value/ValueText, marked as PLC
 * data) and an editable buffer side (BufferValue/BufferValueText). Each side is kept as a number
 * and as display text, and the Configure object converts one into the other according to the field
 * type. A parameter is built from a DDF XML element or from an existing configuration. The
 * constructor then loads the combo box items, sets the buffer to the default text and clears the
 * editing flag that this assignment raised. The byte array properties turn either side into a byte
 * image and back, ModifiedState compares the buffer with the default and device values, and
 * AppendXml and ParserXml save and restore the buffer text.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.Plc.Function.Parameter;

namespace PelreLin.DranoVel.Plc.Function.Parameter
{
    public class PlcParameter : ParameterItemBase, IParameterItem, INotifyPropertyChanged
    {
        #region const define

        public const string NODE_NAME = "Param";

        public const string BIT_PARENT_NAME = "ParentParam";

        public const string SEPARATOR = "-";

        #endregion

        #region Field

        /// <summary>
        /// Device-side number and its display text; the Value and ValueText setters keep the two in
        /// step by converting one into the other.
        /// </summary>
        private double deviceValue;
        private string deviceValueText;

        /// <summary>
        /// Buffer-side number and its display text; the BufferValue and BufferValueText setters
        /// keep this pair in step and mark the parameter as edited.
        /// </summary>
        private double bufferValue;
        private string bufferValueText;

        /// <summary>
        /// Hold the byte array most recently built by a getter or passed to a setter of the
        /// matching byte array property.
        /// </summary>
        private byte[] bufferValByteArrayValue;
        private byte[] deviceValByteArrayValue;

        /// <summary>
        /// These three constructor arguments are passed to PlcConfiguration.ParserDdfXml; the Id
        /// property reads the id from Configure, not from the id field.
        /// </summary>
        private int itemId;
        private string id;
        private string firmware;

        private PlcParameterGroup plcParameterGroup;

        private bool isBufferValueModified;
        private bool isHiddenParameter;
        private bool isReadOnly;

        /// <summary>
        /// Set by Dispose so that a second call, such as one from the finalizer, skips the cleanup.
        /// </summary>
        private bool disposedValue;

        #endregion

        #region Event

        /// <summary>
        /// Raised by the BufferValue and BufferValueText setters after a real change, together with
        /// OnAssociateParametersChanged; device-side changes do not raise it.
        /// </summary>
        public event EventHandler OnParameterValuesChanged;

        public event EventHandler OnAssociateParametersChanged;

        #endregion

        #region Public Property

        /// <summary>
        /// Every value conversion and most metadata come from this object, so it must be set before
        /// any value setter or combo box update runs.
        /// </summary>
        public virtual PlcConfigurationBase Configure { get; internal set; }

        public virtual PlcParameterGroup ParameterGroup => plcParameterGroup;

        /// <summary>
        /// Returns an empty string while Configure is null.
        /// </summary>
        public override string Id
        {
            get
            {
                string result = "";
                if (Configure != null)
                {
                    result = Configure.Id;
                }
                return result;
            }
        }

        /// <summary>
        /// Returns 0 while Configure is null, like ParamRW_Item below.
        /// </summary>
        public int Idx
        {
            get
            {
                int result = 0;
                if (Configure != null) 
                {
                    result = Configure.Idx;
                }
                return result;
            }
        }

        public override string Unit
        {
            get
            {
                string result = "";
                if (Configure != null)
                {
                    result = Configure.Unit;
                }
                return result;
            }
        }

        public override string Description
        {
            get
            {
                string result = "";
                if (Configure != null)
                {
                    result = Configure.Description;
                }
                return result;
            }
        }

        public int ParamRW_Item
        {
            get
            {
                int result = 0;
                if (Configure != null)
                {
                    result = Configure.ParamRW_Item;
                }
                return result;
            }
        }

        /// <summary>
        /// The setter has no equality check, so every assignment recomputes the text and raises
        /// notifications. It does not set IsBufferValueModified or fire the change events, because
        /// only the buffer side counts as editing.
        /// </summary>
        public virtual double Value
        {
            get { return deviceValue; }

            set
            {
                //PLC Data
                deviceValue = value;

                // The conversion is chosen by field type, with combo and register-state combo
                // sharing one converter; any other field type falls back to
                // ConvertBufferValueToString. Configure must not be null here.
                if (Configure.IsFieldTypeComboBox || Configure.IsFieldTypeRegisterStateComboBox)
                {
                    deviceValueText = Configure.ConvertComboBoxValueToString(value);
                }
                else if (Configure.IsFieldTypeIPAddress)
                {
                    deviceValueText = Configure.ConvertIPAddressValueToString(value);
                }
                else if (Configure.IsFieldTypeRegisterComboBox)
                {
                    deviceValueText = Configure.ConvertRegisterComboBoxValueToString(value);
                }
                else
                {
                    deviceValueText = Configure.ConvertBufferValueToString(value);
                }

                RaisePropertyChanged(nameof(ValueText));
                RaisePropertyChanged(nameof(Value));
                // ModifiedState is raised too, because its Device flag compares BufferValue with
                // Value.
                RaisePropertyChanged(nameof(ModifiedState));
            }
        }

        /// <summary>
        /// The reverse of Value: the setter stores the text and parses it into deviceValue with the
        /// parser that matches the field type.
        /// </summary>
        public override string ValueText
        {
            get { return deviceValueText; }
            set
            {
                if (value != null)
                {
                    //PLC Data
                    deviceValueText = value;

                    if (Configure.IsFieldTypeComboBox || Configure.IsFieldTypeRegisterStateComboBox)
                    {
                        deviceValue = Configure.ParseComboBoxValue(value);
                    }
                    else if (Configure.IsFieldTypeIPAddress)
                    {
                        deviceValue = Configure.ParseIPAddressValue(value);
                    }
                    else if (Configure.IsFieldTypeRegisterComboBox)
                    {
                        deviceValue = Configure.ParseRegisterComboBoxValue(value);
                    }
                    else
                    {
                        deviceValue = Configure.ParseStringValue(value);
                    }

                    RaisePropertyChanged(nameof(ValueText));
                    RaisePropertyChanged(nameof(Value));
                    RaisePropertyChanged(nameof(ModifiedState));
                }
                else
                {
                    bufferValueText = string.Empty;
                }
            }
        }

        public double LastValue
        {
            get; set;
        }

        public string LastValueText
        {
            get; set;
        }

        /// <summary>
        /// Acts only when the number actually changes. It stores the number, rebuilds the text for
        /// the field type, flags the buffer as edited, runs verification and raises notifications
        /// and both events.
        /// </summary>
        public virtual double BufferValue
        {
            get { return bufferValue; }
            set
            {
                if (bufferValue != value)
                {
                    bufferValue = value;
                    if (Configure.IsFieldTypeComboBox || Configure.IsFieldTypeRegisterStateComboBox)
                    {
                        bufferValueText = Configure.ConvertComboBoxValueToString(value);
                    }
                    else if (Configure.IsFieldTypeIPAddress)
                    {
                        bufferValueText = Configure.ConvertIPAddressValueToString(value);
                    }
                    else if (Configure.IsFieldTypeRegisterComboBox)
                    {
                        bufferValueText = Configure.ConvertRegisterComboBoxValueToString(value);
                    }
                    else
                    {
                        bufferValueText = Configure.ConvertBufferValueToString(value);
                    }

                    IsBufferValueModified = true;
                    if (Configure != null)
                    {
                        // IP address fields are verified by their dotted text, and other fields by
                        // the number's ToString in the current culture.
                        if (Configure.IsFieldTypeIPAddress)
                        {
                            BufferValueTextVerify(this.bufferValueText);
                        }
                        else
                        {
                            BufferValueTextVerify(this.bufferValue.ToString());
                        }
                    }
                    // IsNotEqualToDefaultValue is raised so that any binding on the default
                    // comparison is refreshed after each edit.
                    RaisePropertyChanged(() => BufferValue);
                    RaisePropertyChanged(() => BufferValueText);
                    RaisePropertyChanged(() => IsNotEqualToDefaultValue);

                    OnParameterValuesChanged?.Invoke(this, EventArgs.Empty);
                    OnAssociateParametersChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public override string BufferValueText
        {
            get
            {
                // For numeric types other than Float and Double, whose text has no format or range
                // error, each read rebuilds the text from bufferValue, so the text follows the
                // number. Float and Double keep the text as typed.
                if (!IsBufferValueTextFormatErrorOrOutOfRange && IsNumericType())
                {
                    // PLC數值型態轉換
                    if (Configure?.ParameterType != ParameterType.Float && Configure?.ParameterType != ParameterType.Double)
                    {
                        bufferValueText = Configure.ConvertBufferValueToString(bufferValue);
                    }
                }
                return bufferValueText;
            }
            set
            {
                // Assigning the text that is already stored does nothing, so repeated assignments
                // do not fire events.
                if (bufferValueText != value)
                {
                    if (value != null)
                    {
                        bufferValueText = value;
                        // If Configure is null, the text is stored but the number is not updated
                        // and the buffer is not flagged as edited.
                        if (Configure != null)
                        {
                            if (Configure.IsFieldTypeComboBox || Configure.IsFieldTypeRegisterStateComboBox)
                            {
                                bufferValue = Configure.ParseComboBoxValue(value);
                            }
                            else if (Configure.IsFieldTypeIPAddress)
                            {
                                bufferValue = Configure.ParseIPAddressValue(value);
                            }
                            else if (Configure.IsFieldTypeRegisterComboBox)
                            {
                                bufferValue = Configure.ParseRegisterComboBoxValue(value);
                            }
                            else
                            {
                                bufferValue = Configure.ParseStringValue(value);
                            }
                            IsBufferValueModified = true;
                        }
                    }
                    else
                    {
                        // Null clears the buffer to empty text and 0, and still counts as an edit.
                        bufferValueText = string.Empty;
                        bufferValue = 0;
                        IsBufferValueModified = true;
                    }
                    if (Configure != null)
                    {
                        BufferValueTextVerify(this.bufferValueText);
                    }
                    RaisePropertyChanged(() => BufferValueText);
                    RaisePropertyChanged(() => BufferValue);
                    RaisePropertyChanged(() => IsNotEqualToDefaultValue);

                    OnParameterValuesChanged?.Invoke(this, EventArgs.Empty);
                    OnAssociateParametersChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public override string LabelName
        {
            get { return Configure?.LabelName; }
        }

        public override string DefaultValueText
        {
            get { return Configure?.DefaultValueText; }
        }

        public byte[] FileContentByteArray
        {
            get; set;
        }

        /// <summary>
        /// Builds the buffer's byte image. For strings the array is exactly Size bytes, with the
        /// encoded text truncated or padded with zeros. For numeric types the array length follows
        /// the type (2, 4 or 8 bytes) and not Size.
        /// </summary>
        public byte[] BufferValueByteArrayValue
        {
            get
            {
                byte[] result = new byte[this.Size];

                if (ParameterType == ParameterType.String)
                {
                    byte[] tempArray = null;

                    // HardwareMQTopic text is encoded as UTF-16 (two bytes per character); other
                    // text is encoded as ASCII.
                    if (FieldType == FieldType.HardwareMQTopic)
                    {
                        tempArray = Encoding.Unicode.GetBytes(BufferValueText);
                    }
                    else
                    {
                        tempArray = Encoding.ASCII.GetBytes(BufferValueText);
                        // A password is stored as the ASCII bytes of its Base64 form. For example,
                        // "AB" becomes "QUI=", which takes four bytes instead of two.
                        if (Configure.IsFieldTypePassword)
                        {
                            string base64Str = Convert.ToBase64String(tempArray);
                            tempArray = Encoding.ASCII.GetBytes(base64Str);
                        }
                    }

                    // The copy is limited to Size bytes. For example, with Size 8, "AB" gives 41
                    // 42 followed by six zero bytes, and a 10-byte text keeps only its first 8
                    // bytes.
                    if (tempArray.Length <= Size)
                    {
                        Buffer.BlockCopy(tempArray, 0, result, 0, tempArray.Length);
                    }
                    else
                    {
                        Buffer.BlockCopy(tempArray, 0, result, 0, Size);
                    }
                }
                else
                {
                    switch (ParameterType)
                    {
                        case ParameterType.Bit:
                            // A Bit is narrowed to a byte and then widened to Int16, so it always
                            // yields two bytes holding 0 to 255.
                            result = BitConverter.GetBytes((Int16)(byte)BufferValue);
                            break;
                        case ParameterType.Int16:
                            result = BitConverter.GetBytes((Int16)BufferValue);
                            break;
                        case ParameterType.UInt16:
                            result = BitConverter.GetBytes((UInt16)BufferValue);
                            break;
                        case ParameterType.Int:
                            result = BitConverter.GetBytes((Int32)BufferValue);
                            break;
                        case ParameterType.UInt:
                            result = BitConverter.GetBytes((UInt32)BufferValue);
                            break;
                        case ParameterType.Float:
                            result = BitConverter.GetBytes((float)BufferValue);
                            break;
                        case ParameterType.Double:
                            result = BitConverter.GetBytes((Double)BufferValue);
                            break;
                    }
                }

                // On little-endian hosts the bytes are reversed into big-endian order. String,
                // DataTime and bit-child parameters are left as produced.
                if (BitConverter.IsLittleEndian)
                {
                    if ((Configure.ParameterType != ParameterType.String) && (Configure.FieldType != FieldType.DataTime) && !Configure.IsBitParmeterChildren)
                    {
                        Array.Reverse(result);
                    }

                    // Int values, and UInt values other than IP and register combos, then have
                    // their two 16-bit words swapped. For example, Int32 0x12345678 is 78 56 34 12
                    // from BitConverter, 12 34 56 78 after the reversal, and 56 78 12 34 after
                    // this swap.
                    if (((Configure.ParameterType == ParameterType.UInt) && !Configure.IsFieldTypeIPAddress && !Configure.IsFieldTypeRegisterComboBox && !Configure.IsFieldTypeRegisterStateComboBox) || (Configure.ParameterType == ParameterType.Int))
                    {
                        // DWORD/DINT Data swap.

                        byte[] orinalRight = result.Skip(0).Take(2).ToArray();
                        byte[] orinalLeft = result.Skip(2).Take(2).ToArray();


                        // Right data move to right pos.
                        Array.Copy(orinalRight, 0, result, 2, 2);

                        // Left data move to left pos.
                        Array.Copy(orinalLeft, 0, result, 0, 2);
                    }
                }

                bufferValByteArrayValue = result;
                return bufferValByteArrayValue;
            }
            // A null array is ignored. Otherwise the bytes are turned into BufferValueText or
            // BufferValue, so the usual setter rules for edit flags and events apply.
            set
            {
                if (value != null)
                {
                    bufferValByteArrayValue = value;
                    if (ParameterType == ParameterType.String)
                    {
                        if (FieldType == FieldType.HardwareMQTopic)
                        {
                            BufferValueText = Encoding.Unicode.GetString(value);
                        }
                        else
                        {
                            // Non-topic strings are first turned into Base64. A password decodes
                            // that Base64 back into the same bytes, reads them as UTF-8 and strips
                            // NUL padding; any other string keeps the Base64 text as its value.
                            string tempString = System.Convert.ToBase64String(value);
                            if (Configure.IsFieldTypePassword)
                            {
                                byte[] data = Convert.FromBase64String(tempString);
                                string text = string.Empty;
                                if (data.Length != 0)
                                    text = System.Text.Encoding.UTF8.GetString(data).Replace("\0", string.Empty);
                                BufferValueText = text;
                            }
                            else
                            {
                                BufferValueText = tempString;
                            }

                        }
                    }
                    else
                    {
                        // Numbers are decoded with BitConverter from index 0 in the host's byte
                        // order as given, so the array must hold at least as many bytes as the
                        // type needs.
                        switch (ParameterType)
                        {
                            case ParameterType.Bit:
                                BufferValue = BitConverter.ToUInt16(bufferValByteArrayValue, 0);
                                break;
                            case ParameterType.Int16:
                                BufferValue = BitConverter.ToInt16(bufferValByteArrayValue, 0);
                                break;
                            case ParameterType.UInt16:
                                BufferValue = BitConverter.ToUInt16(bufferValByteArrayValue, 0);
                                break;
                            case ParameterType.Int:
                                BufferValue = BitConverter.ToInt32(bufferValByteArrayValue, 0);
                                break;
                            case ParameterType.UInt:
                                BufferValue = BitConverter.ToUInt32(bufferValByteArrayValue, 0);
                                break;
                            case ParameterType.Float:
                                BufferValue = (long)BitConverter.ToDouble(bufferValByteArrayValue, 0);
                                break;
                            case ParameterType.Double:
                                BufferValue = (long)BitConverter.ToDouble(bufferValByteArrayValue, 0);
                                break;
                        }
                    }
                    RaisePropertyChanged(() => BufferValueByteArrayValue);
                }
            }
        }

        /// <summary>
        /// Same layout as BufferValueByteArrayValue, but built from Value and ValueText. Its setter
        /// writes through the device-side setters, so it never marks the buffer as edited.
        /// </summary>
        public byte[] DeviceValueByteArrayValue
        {
            get
            {
                byte[] result = new byte[this.Size];

                if (ParameterType == ParameterType.String)
                {
                    byte[] tempArray = null;

                    if (FieldType == FieldType.HardwareMQTopic)
                    {
                        tempArray = Encoding.Unicode.GetBytes(ValueText);
                    }
                    else
                    {
                        tempArray = Encoding.ASCII.GetBytes(ValueText);
                        if (Configure.IsFieldTypePassword)
                        {
                            string base64Str = Convert.ToBase64String(tempArray);
                            tempArray = Encoding.ASCII.GetBytes(base64Str);
                        }
                    }

                    if (tempArray.Length <= Size)
                    {
                        Buffer.BlockCopy(tempArray, 0, result, 0, tempArray.Length);
                    }
                    else
                    {
                        Buffer.BlockCopy(tempArray, 0, result, 0, Size);
                    }
                }
                else
                {
                    switch (ParameterType)
                    {
                        case ParameterType.Bit:
                            result = BitConverter.GetBytes((Int16)(byte)Value);
                            break;
                        case ParameterType.Int16:
                            result = BitConverter.GetBytes((Int16)Value);
                            break;
                        case ParameterType.UInt16:
                            result = BitConverter.GetBytes((UInt16)Value);
                            break;
                        case ParameterType.Int:
                            result = BitConverter.GetBytes((Int32)Value);
                            break;
                        case ParameterType.UInt:
                            result = BitConverter.GetBytes((UInt32)Value);
                            break;
                        case ParameterType.Float:
                            result = BitConverter.GetBytes((float)Value);
                            break;
                        case ParameterType.Double:
                            result = BitConverter.GetBytes((Double)Value);
                            break;
                    }
                }

                if (BitConverter.IsLittleEndian)
                {                    
                    if ((Configure.ParameterType != ParameterType.String) && (Configure.FieldType != FieldType.DataTime) && !Configure.IsBitParmeterChildren)
                    {
                        Array.Reverse(result);
                    }

                    if (((Configure.ParameterType == ParameterType.UInt) && !Configure.IsFieldTypeIPAddress && !Configure.IsFieldTypeRegisterComboBox && !Configure.IsFieldTypeRegisterStateComboBox) || (Configure.ParameterType == ParameterType.Int))
                    {
                        // DWORD/DINT Data swap.

                        byte[] orinalRight = result.Skip(0).Take(2).ToArray();
                        byte[] orinalLeft = result.Skip(2).Take(2).ToArray();
                        

                        // Right data move to right pos.
                        Array.Copy(orinalRight, 0, result, 2, 2);

                        // Left data move to left pos.
                        Array.Copy(orinalLeft, 0, result, 0, 2);
                    }
                }

                deviceValByteArrayValue = result;
                return deviceValByteArrayValue;
            }
            set
            {
                if (value != null)
                {
                    deviceValByteArrayValue = value;
                    if (ParameterType == ParameterType.String)
                    {
                        if (FieldType == FieldType.HardwareMQTopic)
                        {
                            ValueText = Encoding.Unicode.GetString(value);
                        }
                        else
                        {
                            string tempString = Convert.ToBase64String(value);
                            if (Configure.IsFieldTypePassword)
                            {
                                byte[] data = Convert.FromBase64String(tempString);
                                string text = string.Empty;
                                if (data.Length != 0)
                                    text = System.Text.Encoding.UTF8.GetString(data).Replace("\0", string.Empty);
                                ValueText = text;
                            }
                            else
                            {
                                ValueText = tempString;
                            }

                        }
                    }
                    else
                    {
                        switch (ParameterType)
                        {
                            case ParameterType.Bit:
                                Value = BitConverter.ToUInt16(deviceValByteArrayValue, 0);
                                break;
                            case ParameterType.Int16:
                                Value = BitConverter.ToInt16(deviceValByteArrayValue, 0);
                                break;
                            case ParameterType.UInt16:
                                Value = BitConverter.ToUInt16(deviceValByteArrayValue, 0);
                                break;
                            case ParameterType.Int:
                                Value = BitConverter.ToInt32(deviceValByteArrayValue, 0);
                                break;
                            case ParameterType.UInt:
                                Value = BitConverter.ToUInt32(deviceValByteArrayValue, 0);
                                break;
                            case ParameterType.Float:
                                Value = (long)BitConverter.ToDouble(deviceValByteArrayValue, 0);
                                break;
                            case ParameterType.Double:
                                Value = (long)BitConverter.ToDouble(deviceValByteArrayValue, 0);
                                break;
                        }
                    }
                    RaisePropertyChanged(() => DeviceValueByteArrayValue);
                }
            }
        }

        /// <summary>
        /// Minimum, Maximum and Address return 0, and the text variants return null, while
        /// Configure is null.
        /// </summary>
        public double Minimum
        {
            get
            {
                if (Configure != null)
                {
                    return Configure.Minimum;
                }
                return 0;
            }
        }

        public double Maximum
        {
            get
            {
                if (Configure != null)
                {
                    return Configure.Maximum;
                }
                return 0;
            }
        }

        public override string MinimumText
        {
            get { return Configure?.MinimumText; }
        }

        public override string MaximumText
        {
            get { return Configure?.MaximumText; }
        }

        public override int Address
        {
            get
            {
                if (Configure != null)
                {
                    return Configure.Address;
                }
                return 0;
            }
        }

        public override string AddressText
        {
            get { return Configure?.AddressText; }
        }

        /// <summary>
        /// Unlike the getters above, these pass straight through to Configure without a null check,
        /// so reading them with Configure unset throws NullReferenceException.
        /// </summary>
        public Dictionary<string, object> ComboboxItemSpec
        {
            get { return Configure.ComboboxItemSpec; }
        }

        public override ParameterType ParameterType
        {
            get { return Configure.ParameterType; }
        }

        public override int Size
        {
            get { return Configure.Size; }
        }

        public bool IsBitParmeterChildren
        {
            get { return Configure.IsBitParmeterChildren; }
        }

        public override FieldType FieldType
        {
            get { return Configure.FieldType; }
        }

        public override string HlpLinkFileName
        {
            get { return Configure.HlpLinkFileName; }
        }

        public override int HlpLinkFilePage
        {
            get { return Configure.HlpLinkFilePage; }
        }

        public override int FieldAttribute
        {
            get { return Configure.FieldAttribute; }
        }

        /// <summary>
        /// Hidden and read-only states are always supported. Their starting values are copied from
        /// Configure by InitialAttributeProperties, and later changes raise notifications only when
        /// the value differs.
        /// </summary>
        public override bool IsSupportHiddenParameter
        {
            get { return true; }
        }

        public override bool IsHiddenParameter
        {
            get { return isHiddenParameter; }
            set
            {
                if (value != isHiddenParameter)
                {
                    isHiddenParameter = value;
                    RaisePropertyChanged(() => IsHiddenParameter);
                }
            }
        }

        public override bool IsSupportReadOnly
        {
            get { return true; }
        }

        public override bool IsReadOnly
        {
            get { return isReadOnly; }
            set
            {
                if (value != isReadOnly)
                {
                    isReadOnly = value;
                    RaisePropertyChanged(() => IsReadOnly);
                }
            }
        }

        public override bool IsAddressVisible
        {
            get { return false; }
        }

        public override List<(string grpNoText, object configValue, string displayName)> ComboboxItemWithGrpNo
        {
            get { return Configure.ComboboxItemWithGrpNo; }
        }

        public override string CheckboxName
        {
            get { return Configure.CheckboxName; }
        }

        /// <summary>
        /// Each read wraps the configuration's list in a new collection, so adding or removing
        /// items here does not change Configure.
        /// </summary>
        public override ObservableCollection<IAssociationGroup> AssociationItemsList
        {
            get
            {
                return new ObservableCollection<IAssociationGroup>(Configure.AssociationGroupsList);
            }
        }

        /// <summary>
        /// Combines flags. Default means the buffer differs from the configured default, Device
        /// means BufferValue differs from Value, and Editing means the buffer was edited since the
        /// last reset. For example, default "10", buffer 12, device 10 and one edit give Default |
        /// Editing.
        /// </summary>
        public override ModifiedType ModifiedState
        {
            get
            {
                ModifiedType result = ModifiedType.None;

                if (Configure != null)
                {
                    // Text-like fields compare display text, because their text is not a plain
                    // number. All other fields compare numbers, parsing the default text first.
                    if (Configure.IsFieldTypeString || Configure.IsFieldTypePassword || Configure.IsFieldTypeComboBox || Configure.IsFieldTypeIPAddress || Configure.IsFieldTypeRegisterComboBox || Configure.IsFieldTypeRegisterStateComboBox)
                    {
                        if (BufferValueText != null && BufferValueText != DefaultValueText)
                        {
                            result = result | ModifiedType.Default;
                        }
                    }
                    else
                    {
                        if (BufferValue != Configure.ParseStringValue(DefaultValueText))
                        {
                            result = result | ModifiedType.Default;
                        }
                    }
                }
                if (BufferValue != Value)
                {
                    result = result | ModifiedType.Device;
                }
                if (this.IsBufferValueModified == true)
                {
                    result = result | ModifiedType.Editing;
                }

                return result;
            }
        }

        public override bool IsBufferValueModified
        {
            get { return isBufferValueModified; }
            protected set { SetProperty(ref isBufferValueModified, value, () => IsBufferValueModified); }
        }

        /// <summary>
        /// Filled only through UpdateComboBoxItem, which replaces its whole content.
        /// </summary>
        public override Dictionary<string, object> ComboboxItem { get; } = new Dictionary<string, object>();

        #endregion

        #region Constructor

        /// <summary>
        /// Order matters: Configure must be parsed before the combo items are loaded and the
        /// default text is applied, because both read it. The default assignment flags the buffer
        /// as edited, which is then cleared so that a new parameter starts unmodified.
        /// </summary>
        public PlcParameter(int itemId, string id, string firmware, PlcParameterGroup plcParameterGroup, XElement source)
        {
            this.itemId = itemId;
            this.id = id;
            this.firmware = firmware;
            this.plcParameterGroup = plcParameterGroup;
            if (source != null)
            {
                ParserDdfXml(source);
                this.UpdateComboBoxItem(Configure.ComboboxItem);
                this.BufferValueText = Configure.DefaultValueText;
            }
            this.IsBufferValueModified = false;
            this.IsSelectedParameter = false;
            this.InitialAttributeProperties();
            this.RaisePropertyChanged(() => IsBufferValueModified);
            this.RaisePropertyChanged(() => IsSelectedParameter);
            this.RaisePropertyChanged(() => IsNotEqualToDefaultValue);
        }

        /// <summary>
        /// Same setup as the XML constructor, but it reuses a configuration that has already been
        /// parsed instead of reading XML.
        /// </summary>
        public PlcParameter(int itemId, PlcConfiguration source, PlcParameterGroup plcParameterGroup)
        {
            this.itemId = itemId;
            this.plcParameterGroup = plcParameterGroup;
            if (source != null)
            {
                ParserExistedConfiguration(source);
                this.UpdateComboBoxItem(Configure.ComboboxItem);
                this.BufferValueText = Configure.DefaultValueText;
            }
            this.IsBufferValueModified = false;
            this.IsSelectedParameter = false;
            this.InitialAttributeProperties();
            this.RaisePropertyChanged(() => IsBufferValueModified);
            this.RaisePropertyChanged(() => IsSelectedParameter);
            this.RaisePropertyChanged(() => IsNotEqualToDefaultValue);
        }

        protected PlcParameter()
        {
        }

        #endregion

        #region Private Function

        /// <summary>
        /// Copies the hidden and read-only flags from the configuration. If the configuration is
        /// missing, the failure is logged and the flags keep their defaults.
        /// </summary>
        protected void InitialAttributeProperties()
        {
            if (Configure != null)
            {
                this.IsHiddenParameter = Configure.IsHiddenParameter;
                this.IsReadOnly = Configure.IsReadOnly;
            }
            else
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "InitialAttributeProperties(): Configure is null", null);
            }

        }

        #endregion

        #region Interface/Destructor Function

        /// <summary>
        /// The finalizer runs the same cleanup; disposedValue stops it from repeating an earlier
        /// Dispose.
        /// </summary>
        ~PlcParameter()
        {
            Dispose();
        }

        public virtual void Dispose()
        {
            if (!disposedValue)
            {
                #region Process managed resource

                // Event handlers are cleared before the values are reset, so the BufferValueText
                // reset below raises no change events to subscribers.
                plcParameterGroup = null;
                OnParameterValuesChanged = null;
                OnAssociateParametersChanged = null;

                ValueText = null;
                LastValueText = null;
                // A null value clears the buffer to empty text and 0 through the setter, which
                // still uses Configure for verification. Configure is therefore cleared only after
                // these resets.
                BufferValueText = null;
                bufferValueText = null;
                BufferValueByteArrayValue = null;
                
                if (Configure != null)
                {
                    Configure = null;
                }
                #endregion

                disposedValue = true;
            }
        }

        #endregion
        
        #region Public Function

        /// <summary>
        /// Saves only the buffer, as a BufferValueText attribute. Numeric fields are written as the
        /// invariant-culture number, for example 1.5 becomes "1.5" whatever the locale; text-like
        /// fields keep their display text.
        /// </summary>
        public void AppendXml(XElement source)
        {
            if (source != null)
            {
                String value = BufferValueText;
                if (!Configure.IsFieldTypeComboBox && !Configure.IsFieldTypeIPAddress && !Configure.IsFieldTypePassword && !Configure.IsFieldTypeRegisterComboBox && !Configure.IsFieldTypeRegisterStateComboBox && !Configure.IsFieldTypeString)
                {
                    value = bufferValue.ToString(CultureInfo.InvariantCulture);
                }

                source.Add(new XAttribute("BufferValueText", value));
            }
        }

        /// <summary>
        /// Restores the buffer from the BufferValueText attribute, then clears the edit and
        /// selection flags so that loaded values do not count as edits. A missing attribute leaves
        /// the values unchanged but still clears the flags.
        /// </summary>
        public void ParserXml(XElement source)
        {
            if (source != null)
            {
                double bufferValue;
                XAttribute bufferValueText = source.Attribute("BufferValueText");
                if (bufferValueText != null)
                {
                    // A combo box text is mapped to its value here. Register-state combos fall
                    // into the final branch and are parsed as plain strings.
                    if (Configure.IsFieldTypeComboBox)
                    {
                        BufferValue = Configure.ParseComboBoxValue(bufferValueText.Value);
                    }
                    else if (!Configure.IsFieldTypeComboBox && !Configure.IsFieldTypeIPAddress && !Configure.IsFieldTypePassword && !Configure.IsFieldTypeRegisterComboBox && !Configure.IsFieldTypeRegisterStateComboBox && !Configure.IsFieldTypeString)
                    {
                        // Numbers are parsed with the invariant culture to match AppendXml. If
                        // parsing fails, BufferValue keeps its old value.
                        if (double.TryParse(bufferValueText.Value, NumberStyles.Number, CultureInfo.InvariantCulture, out bufferValue))
                        {
                            BufferValue = bufferValue;
                        }
                    }
                    else
                    {
                        BufferValue = Configure.ParseStringValue(bufferValueText.Value);
                    }
                    // The raw attribute text is then assigned as well, so the BufferValueText
                    // setter stores that text and parses it again by field type.
                    BufferValueText = bufferValueText.Value;
                }
                this.IsBufferValueModified = false;
                this.IsSelectedParameter = false;
                this.RaisePropertyChanged(() => IsBufferValueModified);
                this.RaisePropertyChanged(() => IsSelectedParameter);
            }
        }

        /// <summary>
        /// Replaces Configure with one parsed from the element, using the id, firmware, group and
        /// item id stored by the constructor.
        /// </summary>
        public virtual void ParserDdfXml(XElement source)
        {
            if (source != null)
            {
                Configure = PlcConfiguration.ParserDdfXml(source, id, firmware, plcParameterGroup, itemId);
            }   
        }
        
        /// <summary>
        /// A null source leaves the current Configure in place.
        /// </summary>
        public void ParserExistedConfiguration(PlcConfigurationBase source)
        {
            if (source != null)
            {
                Configure = source;
            }
        }

        /// <summary>
        /// Clears the edit and selection flags without touching any values, for use after a file
        /// load.
        /// </summary>
        public void ResetPropertiesAfterLoadFile()
        {
            this.IsBufferValueModified = false;
            this.IsSelectedParameter = false;
            this.RaisePropertyChanged(() => IsBufferValueModified);
            this.RaisePropertyChanged(() => IsSelectedParameter);
        }

        /// <summary>
        /// Returns false for string parameters and for each listed field type, some of which are
        /// matched by their raw numeric value. The BufferValueText getter rebuilds text from the
        /// number only when this returns true.
        /// </summary>
        private bool IsNumericType()
        {
            bool result = false;
            if (this.Configure.ParameterType == ParameterType.String ||
                this.FieldType == FieldType.OpComboBoxField
                || this.FieldType == FieldType.OpAlarmField
                || this.FieldType == FieldType.OpBitCheckBoxField
                || this.FieldType == FieldType.OpBitPatchCheckBoxField
                || this.FieldType == FieldType.OpBitPatchConstCheckBoxField
                || this.FieldType == FieldType.OpCheckBoxField
                || this.FieldType == FieldType.OpDateTimeField
                || this.FieldType == FieldType.DataTime
                || this.FieldType == FieldType.OpExpressionText
                || this.FieldType == FieldType.OpFileField
                || this.FieldType == FieldType.OpHalfText
                || this.FieldType == FieldType.OpHMIText
                || this.FieldType == FieldType.OpLoginCheckBoxField
                || this.FieldType == FieldType.HardwareMQTopic
                || this.FieldType == FieldType.OpLoginPasswordField
                || this.FieldType == FieldType.OpLoginUserNameField
                || this.FieldType == FieldType.OpMessageField
                || this.FieldType == FieldType.OpMessageField1
                || (int)this.FieldType == 139
                || (int)this.FieldType == 138
                || this.FieldType == FieldType.OpNetBlockEnableField
                || this.FieldType == FieldType.OpNetworkAddress
                || this.FieldType == FieldType.OpNodeBlockEnableField
                || this.FieldType == FieldType.OpRegAlarmField
                || this.FieldType == FieldType.OpRunTimeField
                || this.FieldType == FieldType.OpRuntimeStateField
                || this.FieldType == FieldType.OpSignedAddress
                || this.FieldType == FieldType.OpTextish
                || this.FieldType == FieldType.OpTextField
                || (int)this.FieldType == 132
                || (int)this.FieldType == 133
                || (int)this.FieldType == 140)
            {
                result = false;
            }
            else
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// A null dictionary is ignored. Otherwise the items are copied in, and for combo and
        /// register-state combo fields the buffer text is re-selected so that it names a valid
        /// item.
        /// </summary>
        public override void UpdateComboBoxItem(Dictionary<string, object> newComboboxItem)
        {
            if (newComboboxItem == null)
            {
                return;
            }

            ComboboxItem.Clear();

            foreach (KeyValuePair<string, object> e in newComboboxItem)
            {
                ComboboxItem.Add(e.Key, e.Value);
            }

            if (Configure.IsFieldTypeComboBox || Configure.IsFieldTypeRegisterStateComboBox)
            {
                // The text becomes the first key whose value has the same string form as
                // BufferValue. If no item matches, the first item is selected, or the text is
                // emptied when there are no items. Each assignment goes through the
                // BufferValueText setter and flags an edit when the text changes.
                if (ComboboxItem.ContainsValue(BufferValue))
                {
                    BufferValueText = ComboboxItem.FirstOrDefault(x => x.Value.ToString() == BufferValue.ToString()).Key;
                }
                else
                {
                    if (ComboboxItem.Count > 0)
                    {
                        BufferValueText = ComboboxItem.ElementAt(0).Key;
                    }
                    else
                    {
                        BufferValueText = string.Empty;
                    }
                }
            }
        }

        #endregion
    }
}
