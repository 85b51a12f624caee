/*
 * Wraps one device parameter for UI binding, with its metadata held in a TcConfiguration that is
 * either parsed from a DDF XML element or passed in. It keeps two values: a device value
 * (Value/ValueText) and an editable buffer value (BufferValue/BufferValueText). Editing either
 * buffer property reparses the value through Configure, marks the buffer as modified, runs
 * BufferValueTextVerify to set the error message and flag, raises property-change notifications,
 * and then fires OnParameterValuesChanged and OnAssociateParametersChanged. ByteArrayValue
 * converts the buffer to and from register bytes, AppendXml and ParserXml save and load the buffer
 * text, and SetReferenceParameter makes limits or values follow another parameter. Configure must
 * be set before most members are used, because many of them read it directly.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml.Linq;

using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Helpers;

namespace PelreLin.DranoVel.Tc.Function.Parameter
{
/// <summary>
/// Disposal has two entry points: the public Dispose() clears fields and disposes Configure, and
/// the finalizer calls it. The explicit IDisposable.Dispose() goes to Dispose(bool) instead, which
/// only detaches handlers.
/// </summary>
public class TcParameter : ParameterItemBase, IParameterItem, INotifyPropertyChanged, IDisposable
{
/// <summary>
/// Raised after every effective change of BufferValue or BufferValueText. Parameters linked through
/// SetReferenceParameter subscribe to it so they can follow this parameter's buffer value.
/// </summary>
public event EventHandler OnParameterValuesChanged;
public event EventHandler OnParameterMaxChanged;
public event EventHandler OnParameterMinChanged;

public event EventHandler OnParameterDefaultChanged;

/// <summary>
/// Raised right after OnParameterValuesChanged, on exactly the same buffer changes.
/// </summary>
public event EventHandler OnAssociateParametersChanged;

public const string NODE_NAME = "Param";
public const string BIT_PARENT_NAME = "ParentParam";

/// <summary>
/// Value last taken from the device. ModifiedState compares it with BufferValue to set the Device
/// flag.
/// </summary>
private double deviceValue;
private string deviceValueText;
/// <summary>
/// Numeric form of the edited value. The buffer setters keep it in step with bufferValueText.
/// </summary>
private double bufferValue;
/// <summary>
/// Text form of the edited value. For non-combo types, the getter rebuilds it from bufferValue
/// whenever verification passed, so only text that failed verification survives as typed.
/// </summary>
private string bufferValueText;
/// <summary>
/// Holds the last array that ByteArrayValue produced or was given.
/// </summary>
private byte[] byteArrayValue;
private int itemId;
/// <summary>
/// Identifier passed to the first constructor and forwarded to TcConfiguration.ParserDdfXml. It is
/// separate from the Id property, which reads Configure.Id.
/// </summary>
private string id;
private string firmware;
private TcParameterGroup tcParameterGroup;
/// <summary>
/// Project-modified flag. The constructors and ParserXml clear it after their own setter calls, so
/// loading or defaulting a value does not count as a user edit.
/// </summary>
private bool isBufferValueModified;
private bool keepOriginal;
/// <summary>
/// Limits used in place of Configure's limits when IsReferenceParameter is true. The constructors
/// seed them from Configure, and SetReferenceParameter and its handlers later overwrite them with
/// the referenced parameter's buffer value.
/// </summary>
private double refParamMax;
private double refParamMin;
private string refParamMaxText;
private string refParamMinText;
/// <summary>
/// Guards Dispose(bool) so that its unsubscribes run only once.
/// </summary>
private bool disposedValue;

// 設定
public TcConfiguration Configure
{
    // Assigned by ParserDdfXml or ParserExistedConfiguration and cleared by the public Dispose.
    get;
    internal set;
}

// ParameterGroup
public TcParameterGroup ParameterGroup
{
    get
    {
        return this.tcParameterGroup;
    }
}

public override string Id
{
    get
    {
        // Returns an empty string rather than null when no configuration is set.
        string id = "";
        if (this.Configure != null)
        {
            id = this.Configure.Id;
        }
        return id;
    }
}

public int Idx
{
    get
    {
        // Falls back to 0 when no configuration is set.
        int parameterIdx = 0;
        if (this.Configure != null)
        {
            parameterIdx = this.Configure.Idx;
        }
        return parameterIdx;
    }
}

public override string Unit
{
    get
    {
        string unit = "";
        if (this.Configure != null)
        {
            unit = this.Configure.Unit;
        }
        return unit;
    }
}

public override string Description
{
    get
    {
        string desription = "";
        if (this.Configure != null)
        {
            desription = this.Configure.Description;
        }
        return desription;
    }
}

// Value
public double Value
{
    get
    {
        return this.deviceValue;
    }
    // Always refreshes deviceValueText and notifies, even when the value is unchanged. Combo-box
    // field types map the number to its item text; all other types are formatted through
    // ConvertToString.
    set
    {
        this.deviceValue = value;

        if (this.Configure.IsFieldTypeComboBox || this.Configure.IsFieldTypeRegisterStateComboBox)
        {
            this.deviceValueText = this.Configure.ConvertComboBoxValueToString(value);
        }
        else
        {
            this.deviceValueText = this.Configure.ConvertToString(value);
        }

        // ModifiedState is re-raised because its Device flag compares BufferValue with this value.
        this.RaisePropertyChanged(() => this.ValueText);
        this.RaisePropertyChanged(() => this.Value);
        this.RaisePropertyChanged(() => this.ModifiedState);
    }
}

public override string ValueText
{
    get
    {
        return this.deviceValueText;
    }
    // Inverse of the Value setter: parses the text into deviceValue with either the combo parser
    // or the plain parser, then notifies the same three properties.
    set
    {
        if (value != null)
        {
            this.deviceValueText = value;

            if (this.Configure.IsFieldTypeComboBox || this.Configure.IsFieldTypeRegisterStateComboBox)
            {
                this.deviceValue = this.Configure.ParseComboBoxValue(value);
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
            this.bufferValueText = string.Empty;
        }
    }
}

public double LastValue
{
    get;
    set;
}

public string LastValueText
{
    get;
    set;
}

// BufferValue
public double BufferValue
{
    get
    {
        return this.bufferValue;
    }
    // Work happens only on an actual change. Assigning the same double is a no-op: no
    // verification, no notifications and no events.
    set
    {
        if (this.bufferValue != value)
        {
            this.bufferValue = value;

            // Combo types show the item text. Other types use ConvertBufferValueToString, the same
            // formatter the BufferValueText getter uses.
            if (this.Configure.IsFieldTypeComboBox || this.Configure.IsFieldTypeRegisterStateComboBox)
            {
                this.bufferValueText = this.Configure.ConvertComboBoxValueToString(value);
            }
            else
            {
                this.bufferValueText = this.Configure.ConvertBufferValueToString(this.bufferValue);
            }

            this.IsBufferValueModified = true;

            if (this.Configure != null)
            {
                // The number is verified as its current-culture double text, not as the formatted
                // display text. For example, 255 is checked as "255" and takes the decimal path of
                // BufferValueTextVerify.
                this.BufferValueTextVerify(this.bufferValue.ToString());
            }

            this.RaisePropertyChanged(() => this.BufferValue);
            this.RaisePropertyChanged(() => this.BufferValueText);
            this.RaisePropertyChanged(() => this.IsNotEqualToDefaultValue);

            // Events fire after the notifications, so subscribers such as referencing parameters
            // read the already updated BufferValue.
            if (this.OnParameterValuesChanged != null)
            {
                this.OnParameterValuesChanged(this, EventArgs.Empty);
            }

            if (this.OnAssociateParametersChanged != null)
            {
                this.OnAssociateParametersChanged(this, EventArgs.Empty);
            }
        }
    }
}

public override string BufferValueText
{
    get
    {
        // When the last verification failed, the raw typed text is returned so the user can
        // correct it. With no configuration, the ?. comparisons yield false and the stored text is
        // returned unchanged.
        if (this.IsBufferValueTextFormatErrorOrOutOfRange == false)
        {
            if (this.Configure?.IsFieldTypeComboBox == false && this.Configure?.IsFieldTypeRegisterStateComboBox == false)
            {
                this.bufferValueText = this.Configure.ConvertBufferValueToString(this.bufferValue);
            }
        }

        return this.bufferValueText;
    }
    set
    {
        // Nothing happens when the new text equals the stored text, and that includes skipping
        // verification.
        if (this.bufferValueText != value)
        {
            if (value != null)
            {
                // The raw text is stored before parsing, so verification and the getter see
                // exactly what was entered.
                this.bufferValueText = value;

                if (this.Configure != null)
                {
                    // Combo types map item text to its number; other types use ParseStringValue.
                    if (this.Configure.IsFieldTypeComboBox || this.Configure.IsFieldTypeRegisterStateComboBox)
                    {
                        this.bufferValue = this.Configure.ParseComboBoxValue(value);
                    }
                    else
                    {
                        this.bufferValue = this.Configure.ParseStringValue(value);
                    }

                    this.IsBufferValueModified = true;

                    if (value != null)
                    {
                        if (value.Contains('x') == false && this.DefaultValueText != null && this.DefaultValueText.Contains('x') == true)
                        {
                            if (this.Configure != null)
                            {
                                long tmpValue = 0;

                                if (long.TryParse(value, out tmpValue) == true)
                                {
                                    // Decimal to Hex
                                    value = this.Configure.ConvertToString(tmpValue);
                                }
                            }
                        }

                        if (value.Contains('x') == true && this.DefaultValueText != null && this.DefaultValueText.Contains('x') == false)
                        {
                            if (this.Configure != null)
                            {
                                long tmpValue = 0;
                                tmpValue = long.Parse(value.Substring(2, value.Length - 2), NumberStyles.HexNumber);

                                // Hex to Decimal
                                value = this.Configure.ConvertToString(tmpValue);
                            }
                        }
                    }
                }
            }
            else
            {
                // Null clears the text, zeros the number and still counts as a modification.
                // Dispose assigns null through this path.
                this.bufferValueText = string.Empty;
                this.bufferValue = 0;
                this.IsBufferValueModified = true;
            }

            if (this.Configure != null)
            {
                // Verification runs before the notifications, so bindings that re-read
                // BufferValueText see the updated error flag and get the raw text or the rebuilt
                // text accordingly.
                this.BufferValueTextVerify(this.bufferValueText);
            }

            this.RaisePropertyChanged(() => this.BufferValueText);
            this.RaisePropertyChanged(() => this.BufferValue);
            this.RaisePropertyChanged(() => this.IsNotEqualToDefaultValue);

            if (this.OnParameterValuesChanged != null)
            {
                this.OnParameterValuesChanged(this, EventArgs.Empty);
            }

            if (this.OnAssociateParametersChanged != null)
            {
                this.OnAssociateParametersChanged(this, EventArgs.Empty);
            }
        }
    }
}

public override string DefaultValueText
{
    get
    {
        return this.Configure?.DefaultValueText;
    }
}

public byte[] ByteArrayValue
{
    get
    {
        // Starts as a zeroed buffer of Size bytes. Numeric types later replace it with
        // BitConverter's array, whose length follows the cast type rather than Size.
        byte[] byteArray = new byte[this.Size];

        // Get Pdp Value
        if (this.ParameterType == ParameterType.PdpString)
        {
            byte[] stringByteArray = null;

            // FieldTypeString64 is encoded as UTF-16 little-endian and other strings as ASCII.
            // Passwords are Base64-encoded after that, so "ab" (2 bytes) becomes the text "YWI="
            // and then 4 ASCII bytes.
            if (this.FieldType == FieldType.FieldTypeString64)
            {
                stringByteArray = System.Text.Encoding.Unicode.GetBytes(this.BufferValueText);
            }
            else
            {
                stringByteArray = System.Text.Encoding.ASCII.GetBytes(this.BufferValueText);

                if (this.Configure.IsFieldTypePassword == true)
                {
                    string str = Convert.ToBase64String(stringByteArray);
                    stringByteArray = System.Text.Encoding.ASCII.GetBytes(str);
                }
            }

            // The bytes are copied into the Size buffer and the rest stays zero. For example, Size
            // 8 with "abc" gives 3 bytes followed by 5 zeros.
            if (stringByteArray.Length <= Size)
            {
                Buffer.BlockCopy(stringByteArray, 0, byteArray, 0, stringByteArray.Length);
            }

            // if input value crosses max. reg. size, the remaining chars are cropped as
            // there is no such register to save those values
            else
            {
                Buffer.BlockCopy(stringByteArray, 0, byteArray, 0, Size);
            }
        }
        else
        {
            // The casts truncate toward zero, so a buffer of 12.7 is written as 12. Parameter
            // types not listed here keep the zeroed Size buffer.
            switch (this.ParameterType)
            {
                case ParameterType.U8:
                    byteArray = BitConverter.GetBytes(((byte)(this.BufferValue)));
                    break;
                case ParameterType.S16:
                    byteArray = BitConverter.GetBytes((Int16)(this.BufferValue));
                    break;
                case ParameterType.U16:
                    byteArray = BitConverter.GetBytes((UInt16)(this.BufferValue));
                    break;
                case ParameterType.S32:
                    byteArray = BitConverter.GetBytes((Int32)(this.BufferValue));
                    break;
                case ParameterType.U32:
                    byteArray = BitConverter.GetBytes((UInt32)(this.BufferValue));
                    break;
                case ParameterType.Fl32:
                    byteArray = BitConverter.GetBytes((float)(this.BufferValue));
                    break;
                case ParameterType.Fl64:
                    byteArray = BitConverter.GetBytes((double)(this.BufferValue));
                    break;
            }
        }

        // Convert Dint and Udint value
        if (BitConverter.IsLittleEndian == true)
        {
            // On little-endian hosts the bytes are first reversed into big-endian order, except
            // for strings, IEC time fields and ids containing a dot, which keep host order. On
            // big-endian hosts neither reordering step runs.
            if (this.Configure.ParameterType != ParameterType.PdpString &&
                this.Configure.FieldType != FieldType.FieldTypeIECTime &&
                this.Configure.Id.Contains('.') == false)
            {
                Array.Reverse(byteArray);
            }

            // After that, 32-bit integers swap their two 16-bit halves; U32 does so only when it
            // is not shown as an IP address or register combo. Example: U32 0x11223344 starts as
            // 44 33 22 11, is reversed to 11 22 33 44, and is swapped to 33 44 11 22.
            if ((this.Configure.ParameterType == ParameterType.U32 &&
                this.Configure.IsFieldTypeIPAddress == false &&
                this.Configure.IsFieldTypeRegisterComboBox == false &&
                this.Configure.IsFieldTypeRegisterStateComboBox == false) ||
                this.Configure.ParameterType == ParameterType.S32)
            {
                byte[] firstArray = byteArray.Skip(0).Take(2).ToArray();
                byte[] secondArray = byteArray.Skip(2).Take(2).ToArray();

                Array.Copy(firstArray, 0, byteArray, 2, 2);
                Array.Copy(secondArray, 0, byteArray, 0, 2);
            }
        }

        this.byteArrayValue = byteArray;
        return this.byteArrayValue;
    }
    set
    {
        // A null array is ignored, so the assignment in Dispose changes nothing.
        if (value != null)
        {
            this.byteArrayValue = value;

            // Set Pdp Value
            if (this.ParameterType == ParameterType.PdpString)
            {
                // FieldTypeString64 is decoded as UTF-16. Other strings become the Base64 text of
                // the raw bytes. For passwords, the Base64 round trip gives back the original
                // bytes, which are read as UTF-8 with the NUL padding removed, so "ab" followed by
                // zeros yields "ab".
                if (this.FieldType == FieldType.FieldTypeString64)
                {
                    this.BufferValueText = System.Text.Encoding.Unicode.GetString(value);
                }
                else
                {
                    string str = Convert.ToBase64String(value);

                    if (this.Configure.IsFieldTypePassword == true)
                    {
                        byte[] ascToStr = Convert.FromBase64String(str);
                        string pwd = string.Empty;

                        if (ascToStr.Length != 0)
                        {
                            pwd = Encoding.UTF8.GetString(ascToStr).Replace("\0", string.Empty);
                        }

                        this.BufferValueText = pwd;
                    }
                    else
                    {
                        this.BufferValueText = str;
                    }
                }
            }
            else
            {
                // Numbers are read from offset 0 in host byte order; the getter's reversal and
                // word swap are not applied here. Assigning BufferValue triggers verification and
                // events only when the number changes.
                switch (this.ParameterType)
                {
                    case ParameterType.U8:
                        this.BufferValue = BitConverter.ToUInt16(this.byteArrayValue, 0);
                        break;
                    case ParameterType.S16:
                        this.BufferValue = BitConverter.ToInt16(this.byteArrayValue, 0);
                        break;
                    case ParameterType.U16:
                        this.BufferValue = BitConverter.ToUInt16(this.byteArrayValue, 0);
                        break;
                    case ParameterType.S32:
                        this.BufferValue = BitConverter.ToInt32(this.byteArrayValue, 0);
                        break;
                    case ParameterType.U32:
                        this.BufferValue = BitConverter.ToUInt32(this.byteArrayValue, 0);
                        break;
                    case ParameterType.Fl32:
                        this.BufferValue = (Int64)(BitConverter.ToDouble(this.byteArrayValue, 0));
                        break;
                    case ParameterType.Fl64:
                        this.BufferValue = (Int64)(BitConverter.ToDouble(this.byteArrayValue, 0));
                        break;
                }
            }

            this.RaisePropertyChanged(() => this.ByteArrayValue);
        }
    }
}

public double Minimum
{
    get
    {
        // Reference parameters report the limit copied from the referenced parameter. With no
        // configuration the result is 0.
        if (this.Configure != null)
        {
            if (this.Configure.IsReferenceParameter == true)
            {
                return this.refParamMin;
            }
            else
            {
                return this.Configure.Minimum;
            }
        }

        return 0;
    }
}

public double Maximum
{
    get
    {
        if (this.Configure != null)
        {
            if (this.Configure.IsReferenceParameter == true)
            {
                return this.refParamMax;
            }
            else
            {
                return this.Configure.Maximum;
            }
        }

        return 0;
    }
}

public override string MinimumText
{
    get
    {
        // This is the text that verification parses for range checks and that the out-of-range
        // message shows.
        if (this.Configure.IsReferenceParameter == true)
        {
            return this.refParamMinText;
        }

        return this.Configure?.MinimumText;
    }
}

public override string MaximumText
{
    get
    {
        if (this.Configure.IsReferenceParameter == true)
        {
            return this.refParamMaxText;
        }

        return this.Configure?.MaximumText;
    }
}

public override int Address
{
    get
    {
        // Falls back to 0 when no configuration is set.
        if (this.Configure != null)
        {
            return this.Configure.Address;
        }

        return 0;
    }
}

public override string AddressText
{
    get
    {
        return this.Configure?.AddressText;
    }
}

public override ParameterType ParameterType
{
    get
    {
        // Falls back to U8 when no configuration is set.
        if (this.Configure != null)
        {
            return this.Configure.ParameterType;
        }

        return ParameterType.U8;
    }
}

public override int Size
{
    get
    {
        if (this.Configure != null)
        {
            return this.Configure.Size;
        }

        return 0;
    }
}

public override FieldType FieldType
{
    get
    {
        // Falls back to FieldTypeEPATH when no configuration is set.
        if (this.Configure != null)
        {
            return this.Configure.FieldType;
        }

        return FieldType.FieldTypeEPATH;
    }
}

public override string HlpLinkFileName
{
    get
    {
        return this.Configure?.HlpLinkFileName;
    }
}

public override int HlpLinkFilePage
{
    get
    {
        if (this.Configure != null)
        {
            return this.Configure.HlpLinkFilePage;
        }

        return 0;
    }
}

public override int FieldAttribute
{
    get
    {
        if (this.Configure != null)
        {
            return this.Configure.FieldAttribute;
        }

        return 0;
    }
}

// IsSupportHiddenParameter
public override bool IsSupportHiddenParameter
{
    get
    {
        return true;
    }
}

// IsHiddenParameter
private bool isHiddenParameter;

/// <summary>
/// Initialized from Configure in InitialAttributeProperties, and notifies only when the value
/// changes.
/// </summary>
public override bool IsHiddenParameter
{
    get
    {
        return this.isHiddenParameter;
    }
    set
    {
        if (value != this.isHiddenParameter)
        {
            this.isHiddenParameter = value;
            this.RaisePropertyChanged(() => this.IsHiddenParameter);
        }
    }
}

// IsSupportReadOnly
public override bool IsSupportReadOnly
{
    get
    {
        return true;
    }
}

// IsReadOnly
private bool isReadOnly;

/// <summary>
/// Initialized from Configure in InitialAttributeProperties, and notifies only when the value
/// changes.
/// </summary>
public override bool IsReadOnly
{
    get
    {
        return this.isReadOnly;
    }
    set
    {
        if (value != this.isReadOnly)
        {
            this.isReadOnly = value;
            this.RaisePropertyChanged(() => this.IsReadOnly);
        }
    }
}

// IsAddressVisible
public override bool IsAddressVisible
{
    get
    {
        return false;
    }
}

public bool IsCoilRegParameter
{
    get
    {
        // False when no configuration is set.
        return this.Configure != null && this.Configure.IsCoilRegParameter;
    }
}

public override System.Collections.Generic.Dictionary<string, object> ComboboxItem
{
    get
    {
        // Its keys are the texts that enum-type verification accepts.
        return this.Configure?.ComboboxItem;
    }
}

public override string CheckboxName
{
    get
    {
        return this.Configure?.CheckboxName;
    }
}

public override ObservableCollection<IAssociationGroup> AssociationItemsList
{
    get
    {
        return this.Configure?.AssociationGroupsList;
    }
}

public override ObservableCollection<IReferenceParameterInfo> ReferenceParameterList
{
    get
    {
        return this.Configure?.ReferenceParameterList;
    }
}

public override ModifiedType ModifiedState
{
    get
    {
        // The flags combine with |=. For example, an edited buffer of 5 with default "5" and
        // device value 3 gives Device|Project but not Default.
        ModifiedType type = ModifiedType.None;

        if (this.Configure != null)
        {
            // Text-like and combo types compare the display text with the default text. Numeric
            // types parse the default and compare numbers, so formatting differences do not count.
            if (this.Configure.IsFieldTypeString ||
                this.Configure.IsFieldTypePassword ||
                this.Configure.IsFieldTypeComboBox ||
                this.Configure.IsFieldTypeIPAddress ||
                this.Configure.IsFieldTypeRegisterComboBox ||
                this.Configure.IsFieldTypeRegisterStateComboBox)
            {
                if (this.BufferValueText != null && this.BufferValueText != this.DefaultValueText)
                {
                    type |= ModifiedType.Default;
                }
            }
            else
            {
                if (this.BufferValue != this.Configure.ParseStringValue(this.DefaultValueText))
                {
                    type |= ModifiedType.Default;
                }
            }
        }

        // The Device flag uses exact double equality between the buffer value and the device
        // value.
        if (this.BufferValue != this.Value)
        {
            type |= ModifiedType.Device;
        }

        if (this.IsBufferValueModified == true)
        {
            type |= ModifiedType.Project;
        }

        return type;
    }
}

public override bool IsBufferValueModified
{
    get
    {
        return this.isBufferValueModified;
    }
    protected set
    {
        this.SetProperty(ref this.isBufferValueModified, value, () => this.IsBufferValueModified);
    }
}

public override bool IsSupportUploadColumnVisible
{
    get
    {
        return true;
    }
}

public override bool IsSupportDownloadColumnVisible
{
    get
    {
        return true;
    }
}

/// <summary>
/// The order matters: build Configure from XML, seed the reference limits, and apply the default
/// through the BufferValueText setter so that bufferValue is parsed and verified. Only then is the
/// modified flag cleared. With a null source, Configure stays null and InitialAttributeProperties
/// logs an error.
/// </summary>
public TcParameter(int itemId, string id, string firmware, TcParameterGroup tcParameterGroup, XElement source)
{
    this.itemId = itemId;
    this.id = id;
    this.firmware = firmware;
    this.tcParameterGroup = tcParameterGroup;

    if (source != null)
    {
        this.ParserDdfXml(source);

        if (this.Configure.IsReferenceParameter == true)
        {
            this.refParamMax = this.Configure.Maximum;
            this.refParamMaxText = this.Configure.MaximumText;

            this.refParamMin = this.Configure.Minimum;
            this.refParamMinText = this.Configure.MinimumText;
        }

        if (this.IsBufferValueModified == false)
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
/// The configuration is used as the same instance passed in, not a copy. The public Dispose
/// disposes it, so parameters that share one TcConfiguration also share its lifetime.
/// </summary>
public TcParameter(int itemId, TcConfiguration source, TcParameterGroup tcParameterGroup)
{
    this.itemId = itemId;
    this.tcParameterGroup = tcParameterGroup;

    if (source != null)
    {
        this.ParserExistedConfiguration(source);

        if (this.Configure.IsReferenceParameter == true)
        {
            this.refParamMax = this.Configure.Maximum;
            this.refParamMaxText = this.Configure.MaximumText;

            this.refParamMin = this.Configure.Minimum;
            this.refParamMinText = this.Configure.MinimumText;
        }

        if (this.IsBufferValueModified == false)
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
/// Copies the hidden and read-only flags from the configuration through their notifying setters.
/// When there is no configuration, it logs an error instead.
/// </summary>
private void InitialAttributeProperties()
{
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
/// Runs the public Dispose, not Dispose(bool).
/// </summary>
~TcParameter()
{
    this.Dispose();
}

/// <summary>
/// The order matters. The events are cleared first, so the null assignments below invoke no
/// subscribers. Configure is disposed last because the BufferValueText setter still verifies
/// through it. This path does not set disposedValue.
/// </summary>
public void Dispose()
{
    this.tcParameterGroup = null;

    this.OnParameterValuesChanged = null;
    this.OnAssociateParametersChanged = null;

    this.ValueText = null;
    this.LastValueText = null;
    this.BufferValueText = null;
    this.bufferValueText = null;
    this.ByteArrayValue = null;

    if (this.Configure != null)
    {
        this.Configure.Dispose();
        this.Configure = null;
    }
}

/* ------------------------------------------------------------------------
Member Name   : AppendXml
Description   : Write EDS Parameter information into XML
------------------------------------------------------------------------ */
public void AppendXml(XElement source)
{
    // Numeric field types are written as the raw double in invariant culture, so 1.5 becomes "1.5"
    // under any UI culture. Text, password, IP and combo types write the display text. A null
    // element receives nothing.
    if (source != null)
    {
        string xmlString = this.BufferValueText;

        if (this.Configure.IsFieldTypeComboBox == false &&
            this.Configure.IsFieldTypeIPAddress == false &&
            this.Configure.IsFieldTypePassword == false &&
            this.Configure.IsFieldTypeRegisterComboBox == false &&
            this.Configure.IsFieldTypeRegisterStateComboBox == false &&
            this.Configure.IsFieldTypeString == false)
        {
            xmlString = this.bufferValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        source.Add(
            new XAttribute("BufferValueText", xmlString));
    }
}

/* ------------------------------------------------------------------------
Member Name   : ParserXml
Description   : Read EDS Parameter information from XML
------------------------------------------------------------------------ */
public void ParserXml(XElement source)
{
    if (source != null)
    {
        XAttribute bufferValueAttribute = source.Attribute("BufferValueText");

        if (bufferValueAttribute != null)
        {
            // Combo types parse the item text. Numeric types parse in invariant culture and leave
            // the buffer untouched if parsing fails. The remaining text types use
            // ParseStringValue.
            if (this.Configure.IsFieldTypeComboBox == true)
            {
                this.BufferValue = this.Configure.ParseComboBoxValue(bufferValueAttribute.Value);
            }
            else if (this.Configure.IsFieldTypeComboBox == false &&
                this.Configure.IsFieldTypeIPAddress == false &&
                this.Configure.IsFieldTypePassword == false &&
                this.Configure.IsFieldTypeRegisterComboBox == false &&
                this.Configure.IsFieldTypeRegisterStateComboBox == false &&
                this.Configure.IsFieldTypeString == false)
            {
                double dBufferValue;

                if (Double.TryParse(
                            bufferValueAttribute.Value,
                            NumberStyles.Number,
                            System.Globalization.CultureInfo.InvariantCulture,
                            out dBufferValue) == true)
                {
                    this.BufferValue = dBufferValue;
                }
            }
            else
            {
                this.BufferValue = this.Configure.ParseStringValue(bufferValueAttribute.Value);
            }

            // The text assignment runs only when the attribute text differs from the text just
            // rebuilt by the BufferValue assignment. In that case it reparses through Configure
            // and verifies again.
            this.BufferValueText = bufferValueAttribute.Value;
        }

        // Clearing the flags afterwards keeps a loaded value from appearing as a user edit.
        this.IsBufferValueModified = false;
        this.IsSelectedParameter = false;

        this.RaisePropertyChanged(() => this.IsBufferValueModified);
        this.RaisePropertyChanged(() => this.IsSelectedParameter);
    }
}

/* ------------------------------------------------------------------------
Member Name   : ParserDdfXml
Description   : Get the information of the Parameter from XML
------------------------------------------------------------------------ */
public void ParserDdfXml(XElement source)
{
    if (source != null)
    {
        // Replaces Configure entirely, using the id, firmware, group and item id given to the
        // constructor. A null element leaves Configure as it was.
        this.Configure = TcConfiguration.ParserDdfXml(source, this.id, this.firmware, this.tcParameterGroup, this.itemId);
    }
}

/* ------------------------------------------------------------------------
Member Name   : ParserExistedConfiguration
Description   : Get the information of the Parameter from existed configure
------------------------------------------------------------------------ */
public void ParserExistedConfiguration(TcConfiguration source)
{
    if (source != null)
    {
        this.Configure = source;
    }
}

public void ResetPropertiesAfterLoadFile()
{
    // Applies the same flag reset that ParserXml performs after loading.
    this.IsBufferValueModified = false;
    this.IsSelectedParameter = false;

    this.RaisePropertyChanged(() => this.IsBufferValueModified);
    this.RaisePropertyChanged(() => this.IsSelectedParameter);
}

/// <summary>
/// Sets BufferValueTextVerifyErrorMessage and IsBufferValueTextFormatErrorOrOutOfRange by field
/// type. Numeric types check format and then range. String types check length against the limits.
/// Enum types check membership in ComboboxItem. Name types check that the text is not empty. The
/// message is cleared on entry, so a branch resets the flag only when no message was produced.
/// Field types not listed leave the flag as it was.
/// </summary>
public override void BufferValueTextVerify(string bufferValueText)
{
    string maxValueText = this.MaximumText;
    string minValueText = this.MinimumText;
    string valueText = bufferValueText;

    double dblCurValue = 0;
    double dblMaxValue = 0;
    double dblMinValue = 0;

    this.BufferValueTextVerifyErrorMessage = string.Empty;

    // The separator comes from the current thread culture's currency format, for example "," under
    // a culture that writes decimals with a comma.
    string decimalSeparator = Thread.CurrentThread.CurrentCulture.NumberFormat.CurrencyDecimalSeparator;

    if (this.FieldType == FieldType.FieldTypeSigned || this.FieldType == FieldType.FieldTypeUnsigned ||
        this.FieldType == FieldType.FieldTypeFloat || this.FieldType == FieldType.FieldTypeBool ||
        this.FieldType == FieldType.FieldTypeBitField || this.FieldType == FieldType.FieldTypeBitEnum ||
        this.FieldType == FieldType.FieldTypeDate || this.FieldType == FieldType.FieldTypeTime ||
        this.FieldType == FieldType.FieldTypeUInt64 || this.FieldType == FieldType.FieldTypeCOUNT ||
        this.FieldType == FieldType.FieldTypeIECTime || this.FieldType == FieldType.FieldTypeEPATH)
    {
        double dblTempValue;
        string strTempValue = string.Empty;

        // Text without X or x takes the decimal path; any text containing x is handled as hex
        // below.
        if (valueText.ToUpper().IndexOf('X') < 0)
        {
            // strTempValue removes the separator and minus signs so that TryParse checks only
            // digits. When a minus sign is present, the second step rebuilds from the original
            // text, so "12.5" gives "125" while "-12.5" gives "12.5".
            if (valueText.Contains(decimalSeparator))
            {
                string[] strArray = valueText.Split(decimalSeparator.ToCharArray());

                foreach (string str in strArray)
                {
                    strTempValue = strTempValue + str;
                }
            }
            else
            {
                strTempValue = valueText;
            }

            if (valueText.Contains('-'))
            {
                var strArray = valueText.Split('-');

                var strBuildTmp = string.Empty;
                foreach (var str in strArray)
                {
                    strBuildTmp = strBuildTmp + str;
                }

                strTempValue = strBuildTmp;
            }

            // A lone separator or a lone "-" passes this check so that it is rejected as wrong
            // format below. Empty text gives CMS_PAR_EDIT_CANNOTEMPTY; any other unparsable text
            // gives CMS_PAR_EDIT_ONLYNUMBER.
            if (double.TryParse(strTempValue, out dblTempValue) == false && valueText.ToString() != decimalSeparator && valueText.ToString() != "-")
            {
                if (strTempValue == string.Empty)
                {
                    this.BufferValueTextVerifyErrorMessage = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EDIT_CANNOTEMPTY");
                    this.IsBufferValueTextFormatErrorOrOutOfRange = true;
                }
                else if (strTempValue.Contains("-") == false)
                {
                    this.BufferValueTextVerifyErrorMessage = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EDIT_ONLYNUMBER");
                    this.IsBufferValueTextFormatErrorOrOutOfRange = true;
                }
            }
            else
            {
                bool isDigitsAfterDecimalPointError = false;

                // For decimal parameters, the characters counted from the separator to the end
                // must match MaximumText. For example, max "100.00" accepts "5.25" (3 against 3)
                // but not "5.2" (2 against 3), and a leading separator also fails, unless the
                // parameter is precision-decimal.
                if ((ParametersUnitLib.IsDecimalsNumber(this) == true) && this.MaximumText.Contains(decimalSeparator) && valueText.Contains(decimalSeparator))
                {
                    if ((valueText.Length - valueText.IndexOf(decimalSeparator) != this.MaximumText.Length - this.MaximumText.IndexOf(decimalSeparator)) ||
                        valueText.IndexOf(decimalSeparator) == 0)
                    {
                        if ((ParametersUnitLib.IsPrecisionDecimalsNumber(this) == false))
                        {
                            this.BufferValueTextVerifyErrorMessage = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EDIT_CHECKDIGITSAFTERDECIMALPOINT");
                            this.IsBufferValueTextFormatErrorOrOutOfRange = true;
                            isDigitsAfterDecimalPointError = true;
                        }
                    }
                }

                if (isDigitsAfterDecimalPointError == false)
                {
                    // These are wrong format: a separator in a non-decimal parameter, a lone
                    // separator, a minus sign when neither limit is negative (for example "-3"
                    // with limits "0" and "10"), a lone "-", and a trailing "-".
                    if (((ParametersUnitLib.IsDecimalsNumber(this) == false) && valueText.Contains(decimalSeparator) &&
                        (ParametersUnitLib.IsPrecisionDecimalsNumber(this) == false)) ||
                        (valueText.ToString() == decimalSeparator))
                    {
                        this.BufferValueTextVerifyErrorMessage = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EDIT_WRONGFORMAT");
                        this.IsBufferValueTextFormatErrorOrOutOfRange = true;
                    }
                    else if ((minValueText.Contains("-") == false &&
                        maxValueText.Contains("-") == false && (valueText.Contains("-") == true)) ||
                        ((valueText.ToString() == "-") || (valueText.Contains("-") == true &&
                        valueText.IndexOf('-') == valueText.Length - 1)))
                    {
                        this.BufferValueTextVerifyErrorMessage = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EDIT_WRONGFORMAT");
                        this.IsBufferValueTextFormatErrorOrOutOfRange = true;
                    }
                    else
                    {
                        if (this.Configure.IsHexType == true)
                        {
                            dblCurValue = Convert.ToInt32(this.ValueText, 16);
                            dblMaxValue = Convert.ToInt32(maxValueText, 16);
                            dblMinValue = Convert.ToInt32(minValueText, 16);
                        }
                        else
                        {
                            // A parse failure sets the message, but the limits are still read. The
                            // message then blocks both the flag reset and the range message.
                            if (!double.TryParse(valueText, out dblCurValue))
                            {
                                this.BufferValueTextVerifyErrorMessage = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EDIT_WRONGFORMAT");
                                this.IsBufferValueTextFormatErrorOrOutOfRange = true;
                            }
                            dblMaxValue = Convert.ToDouble(maxValueText);
                            dblMinValue = Convert.ToDouble(minValueText);
                        }

                        if (string.IsNullOrEmpty(this.BufferValueTextVerifyErrorMessage))
                        {
                            this.IsBufferValueTextFormatErrorOrOutOfRange = false;
                        }
                    }
                }
            }
        }
        else
        {
            if (valueText.Contains("@") == true)
            {
                string[] strArray = valueText.Split('@');

                var strBuildTmp = string.Empty;
                foreach (var str in strArray)
                {
                    strBuildTmp = strBuildTmp + str;
                }

                strTempValue = strBuildTmp;
            }
            // Hex value is not allowed to set if the default value is decimal
            else if (valueText.Contains("x") == true && this.DefaultValueText.Contains("x") == false)
            {
                this.BufferValueTextVerifyErrorMessage = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EDIT_WRONGFORMAT");
                this.IsBufferValueTextFormatErrorOrOutOfRange = true;
            }
            // Lenght of hex value must be the same as max value
            else if (this.DefaultValueText.Contains("x") == true && valueText.Contains("x") == true && (valueText.Length - valueText.IndexOf('x')) != (this.MaximumText.Length - this.MaximumText.IndexOf('x')))
            {
                this.BufferValueTextVerifyErrorMessage = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EDIT_CHECKDIGITSAFTERXSYMBOL");
                this.IsBufferValueTextFormatErrorOrOutOfRange = true;
            }
            else
            {
                // Each text needs at least two characters because the first two are skipped as the
                // prefix. For example, "0x1F" parses "1F", which is 31.
                if (valueText.Length >= 2 && maxValueText.Length >= 2 && minValueText.Length >= 2)
                {
                    // On failure parsedHexValue is 0, and the error message set here takes
                    // precedence over any range result.
                    if (!long.TryParse(valueText.Substring(2, valueText.Length - 2), NumberStyles.HexNumber, null, out long parsedHexValue))
                    {
                        this.BufferValueTextVerifyErrorMessage = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EDIT_WRONGFORMAT");
                        this.IsBufferValueTextFormatErrorOrOutOfRange = true;
                    }

                    dblCurValue = parsedHexValue;
                    dblMaxValue = long.Parse(maxValueText.Substring(2, maxValueText.Length - 2), NumberStyles.HexNumber);
                    dblMinValue = long.Parse(minValueText.Substring(2, minValueText.Length - 2), NumberStyles.HexNumber);

                    if (valueText.Length != maxValueText.Length)
                    {
                        this.IsBufferValueTextFormatErrorOrOutOfRange = true;
                    }
                }
            }
        }

        // Verify the number region about Dint, Usint and Uint data type
        string valueRangeError = ValidateService.CheckValueRange(dblCurValue, dblMaxValue, dblMinValue);

        // A format message that is already set takes precedence. Otherwise an out-of-range result
        // produces the localized message, filled with a newline and the limit texts; for example,
        // input 150 with min "0" and max "100" reports those two texts.
        if (!string.IsNullOrEmpty(valueRangeError) && string.IsNullOrEmpty(this.BufferValueTextVerifyErrorMessage))
        {
            this.BufferValueTextVerifyErrorMessage = string.Format(UIFrameworkManager.LanguageManager.GetString("CMS_ERROR_VALUE_OUT_OF_RANGE"), Environment.NewLine, this.MinimumText, this.MaximumText);
            this.IsBufferValueTextFormatErrorOrOutOfRange = true;
        }
        else if (string.IsNullOrEmpty(this.BufferValueTextVerifyErrorMessage))
        {
            this.IsBufferValueTextFormatErrorOrOutOfRange = false;
        }
    }
    // Verify the string length
    else if (this.FieldType == FieldType.FieldTypeString || this.FieldType == FieldType.FieldTypePassword || this.FieldType == FieldType.FieldTypeIP || this.FieldType == FieldType.FieldTypeEmail || this.FieldType == FieldType.FieldTypeString64 || this.FieldType == FieldType.FieldTypeString32)
    {
        // Length is counted in characters of the given text and compared with the limits read as
        // numbers from the limit texts, so a max of "32" rejects 33 characters. The service's
        // message is used as it is.
        dblCurValue = Convert.ToDouble(valueText.Length);
        dblMaxValue = Convert.ToDouble(maxValueText);
        dblMinValue = Convert.ToDouble(minValueText);

        string lenghtError = ValidateService.CheckValueRange(dblCurValue, dblMaxValue, dblMinValue);

        if (!string.IsNullOrEmpty(lenghtError))
        {
            this.BufferValueTextVerifyErrorMessage = lenghtError;
            this.IsBufferValueTextFormatErrorOrOutOfRange = true;
        }
        else if (string.IsNullOrEmpty(this.BufferValueTextVerifyErrorMessage))
        {
            this.IsBufferValueTextFormatErrorOrOutOfRange = false;
        }
    }
    // Verify EnumString data type
    else if (this.FieldType == FieldType.FieldTypeEnum || this.FieldType == FieldType.FieldTypeKEYSWITCH ||
        this.FieldType == FieldType.FieldTypeDynamicEnum || this.FieldType == FieldType.FieldTypeDynamicEnumIndex || this.FieldType == FieldType.FieldTypeCustomStringEnumPair)
    {
        bool bIsContain = false;

        // The argument is ignored here. The current BufferValueText must be a key of ComboboxItem.
        valueText = this.BufferValueText;

        if (this.ComboboxItem != null && this.ComboboxItem.ContainsKey(valueText))
        {
            bIsContain = true;
        }
        else
        {
            bIsContain = false;
        }

        if (bIsContain == false)
        {
            this.BufferValueTextVerifyErrorMessage = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EDIT_WRONGFORMAT");
            this.IsBufferValueTextFormatErrorOrOutOfRange = true;
        }
        else if (string.IsNullOrEmpty(this.BufferValueTextVerifyErrorMessage))
        {
            this.IsBufferValueTextFormatErrorOrOutOfRange = false;
        }
    }
    // Verify Name and Comment value cannot be the empty
    else if (this.FieldType == FieldType.FieldTypeName)
    {
        // Empty text is an error. Non-empty text leaves the flag as it was.
        if (string.IsNullOrEmpty(valueText))
        {
            this.BufferValueTextVerifyErrorMessage = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EDIT_CANNOTEMPTY");
            this.IsBufferValueTextFormatErrorOrOutOfRange = true;
        }
    }
}

/// <summary>
/// This acts only for reference parameters with a non-empty list, and only when the referenced item
/// is CurrentValue. Max and Min copy the other parameter's buffer value now and subscribe to keep
/// copying it. CurrentValue subscribes to mirror the buffer value. Each call adds another
/// subscription, so repeating a call for the same pair runs the handler twice per change.
/// </summary>
public void SetReferenceParameter(TcParameter beReferedParam, IReferenceParameterInfo referParamInfo)
{
    // Set Parameter Reference Value
    if (this.Configure?.IsReferenceParameter == true && this.Configure?.ReferenceParameterList?.Count() > 0)
    {
        if (referParamInfo.BeReferencedValueItem == ValueItem.CurrentValue)
        {
            switch (referParamInfo.ReferenceValueItem)
            {
                case ValueItem.Default:
                    beReferedParam.OnParameterValuesChanged += this.BeReferedParam_OnParameterValuesToDefaultChanged;
                    break;
                case ValueItem.Max:
                    this.refParamMax = beReferedParam.BufferValue;
                    this.refParamMaxText = this.Configure.ConvertToString(this.refParamMax);
                    // The string overload is used so that bindings re-read the reference limit
                    // text.
                    this.RaisePropertyChanged("MaximumText");
                    beReferedParam.OnParameterValuesChanged += this.BeReferedParam_OnParameterValuesToMaxChanged;
                    break;
                case ValueItem.Min:
                    this.refParamMin = beReferedParam.BufferValue;
                    this.refParamMinText = this.Configure.ConvertToString(this.refParamMin);
                    this.RaisePropertyChanged("MinimumText");
                    beReferedParam.OnParameterValuesChanged += this.BeReferedParam_OnParameterValuesToMinChanged;
                    break;
                case ValueItem.CurrentValue:
                    beReferedParam.OnParameterValuesChanged += this.BeReferedParam_OnParameterValuesChanged;
                    break;
                default:
                    break;
            }
        }
    }
}

private void BeReferedParam_OnParameterValuesToMinChanged(object sender, EventArgs e)
{
    TcParameter beReferedParam = sender as TcParameter;

    // Updates the lower limit and then re-verifies the stored text against it. If the referenced
    // buffer becomes 20 while this text is "15", the range message appears.
    this.refParamMin = beReferedParam.BufferValue;
    this.refParamMinText = this.Configure.ConvertToString(this.refParamMin);
    this.BufferValueTextVerify(this.bufferValueText);
    this.RaisePropertyChanged("MinimumText");
}

private void BeReferedParam_OnParameterValuesToMaxChanged(object sender, EventArgs e)
{
    TcParameter beReferedParam = sender as TcParameter;

    // Updates the upper limit and then re-verifies the stored text against it, so text that was
    // valid can become out of range.
    this.refParamMax = beReferedParam.BufferValue;
    this.refParamMaxText = this.Configure.ConvertToString(this.refParamMax);
    this.BufferValueTextVerify(this.bufferValueText);
    this.RaisePropertyChanged("MaximumText");
}

private void BeReferedParam_OnParameterValuesToDefaultChanged(object sender, EventArgs e)
{
}

private void BeReferedParam_OnParameterValuesChanged(object sender, EventArgs e)
{
    TcParameter beReferedParam = sender as TcParameter;

    // Assigning BufferValue raises this parameter's own events, so chains of referencing
    // parameters propagate one hop per handler. The text is then rebuilt with
    // ConvertBufferValueToString.
    this.BufferValue = beReferedParam.BufferValue;
    this.BufferValueText = this.Configure.ConvertBufferValueToString(this.BufferValue);

    this.RaisePropertyChanged("BufferValueText");
}

protected virtual void Dispose(bool disposing)
{
    // Called by the explicit IDisposable.Dispose. It removes the four handlers from this
    // instance's own event once. It neither clears fields nor disposes Configure.
    if (this.disposedValue == false)
    {
        this.OnParameterValuesChanged -= this.BeReferedParam_OnParameterValuesToDefaultChanged;
        this.OnParameterValuesChanged -= this.BeReferedParam_OnParameterValuesToMaxChanged;
        this.OnParameterValuesChanged -= this.BeReferedParam_OnParameterValuesToMinChanged;
        this.OnParameterValuesChanged -= this.BeReferedParam_OnParameterValuesChanged;

        this.disposedValue = true;
    }
}

void IDisposable.Dispose()
{
    // A using block, or a call through an IDisposable reference, reaches this method rather than
    // the public Dispose().
    this.Dispose(true);
}

}
}
