using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.Function.Parameter;

namespace PelreLin.DranoVel.Vfd.Function.Parameter
{
    /// <summary>
    /// One drive parameter: its configuration (from the description file or from the drive), the
    /// value read from the drive (Value) and the value edited in the project (BufferValue, which
    /// starts at the default).
    /// </summary>
    public class VfdParameter : ParameterItemBase, IDisposable
    {
        public const string NODE_NAME = "Param";

        private long value;
        private long bufferValue;
        private bool hasValue;
        private bool? isReadOnly;

        public VfdConfiguration Configure { get; private set; }
        public VfdParameterGroup ParameterGroup { get; private set; }
        public int Index { get; private set; }
        public string DeviceId { get; private set; }
        public string Firmware { get; private set; }

        /// <summary>From the description file's "Param" element of the group.</summary>
        public VfdParameter(int index, string id, string firmware, VfdParameterGroup group, XElement source, bool hasSubGroup, bool doWidestRange)
            : this(index, VfdConfiguration.Parse(source, GroupIndex(group), index), group)
        {
            DeviceId = id;
            Firmware = firmware;
            VfdConfiguration.Register(id, firmware, group, Configure);
            if (doWidestRange)
            {
                // The widest range of the parameter's width: the editor accepts every value the
                // register holds.
                Configure.Minimum = Configure.IsTwoWord ? int.MinValue : Configure.IsSigned ? short.MinValue : 0;
                Configure.Maximum = Configure.IsTwoWord ? int.MaxValue : Configure.IsSigned ? short.MaxValue : ushort.MaxValue;
            }
        }

        /// <summary>From a configuration the drive reported.</summary>
        public VfdParameter(int index, VfdConfiguration configuration, VfdParameterGroup group)
        {
            Index = index;
            Configure = configuration;
            ParameterGroup = group;
            bufferValue = configuration != null ? configuration.Default : 0;
        }

        /// <summary>From an uploaded configuration's "Param" element.</summary>
        public VfdParameter(int index, VfdParameterGroup group, XElement source)
            : this(index, VfdConfiguration.Parse(source, GroupIndex(group), index), group)
        {
        }

        private static int GroupIndex(VfdParameterGroup group)
        {
            string digits = new string((group?.Id ?? string.Empty).Where(char.IsDigit).ToArray());
            return int.TryParse(digits, out int number) ? number : 0;
        }

        /// <summary>The group's id ("P9") and the item's place in it, as the download batches test them.</summary>
        public string groupIndex => ParameterGroup?.Id;
        public int parameterIndex => Index;

        public override string Id => Configure?.Id;
        public override string Unit => Configure?.Unit;
        public override string Description => Configure?.Description;
        public override int Address => Configure != null ? Configure.Address : 0;
        public override string AddressText => Address.ToString("X4") + "H";
        public override int Size => Configure != null && Configure.IsTwoWord ? 4 : 2;
        public override ParameterType ParameterType => Configure == null ? ParameterType.S16
            : Configure.IsTwoWord ? (Configure.IsSigned ? ParameterType.S32 : ParameterType.U32)
            : (Configure.IsSigned ? ParameterType.S16 : ParameterType.U16);
        public override FieldType FieldType => Configure != null ? Configure.FieldType : FieldType.decimalData;
        public override int FieldAttribute => Configure != null ? Configure.Attribute : 0;
        public override string DefaultValueText => Configure?.ToText(Configure.Default);
        public override string MinimumText => Configure?.ToText(Configure.Minimum);
        public override string MaximumText => Configure?.ToText(Configure.Maximum);
        public override Dictionary<string, object> ComboboxItem => Configure?.ComboboxItem;

        public override bool IsReadOnly
        {
            get { return isReadOnly ?? (Configure != null && Configure.IsReadOnly); }
            set { isReadOnly = value; RaisePropertyChanged(nameof(IsReadOnly)); }
        }

        /// <summary>The value read from the drive.</summary>
        public long Value
        {
            get { return value; }
            set
            {
                hasValue = true;
                if (this.value == value)
                    return;
                this.value = value;
                RaisePropertyChanged(nameof(Value));
                RaisePropertyChanged(nameof(ValueText));
                RaisePropertyChanged(nameof(ModifiedState));
            }
        }

        public override string ValueText
        {
            get { return hasValue && Configure != null ? Configure.ToText(value) : string.Empty; }
            set
            {
                if (Configure != null && Configure.TryParseText(value, out long parsed))
                    Value = parsed;
            }
        }

        /// <summary>The value edited in the project.</summary>
        public long BufferValue
        {
            get { return bufferValue; }
            set
            {
                if (bufferValue == value)
                    return;
                bufferValue = value;
                IsBufferValueModified = true;
                RaisePropertyChanged(nameof(BufferValue));
                RaisePropertyChanged(nameof(BufferValueText));
                RaisePropertyChanged(nameof(ModifiedState));
                ParameterGroup?.InvokeDataChanged(this, EventArgs.Empty);
            }
        }

        public override string BufferValueText
        {
            get { return Configure != null ? Configure.ToText(bufferValue) : string.Empty; }
            set
            {
                if (Configure == null)
                    return;
                BufferValueTextVerify(value);
                if (!IsBufferValueTextFormatErrorOrOutOfRange && Configure.TryParseText(value, out long parsed))
                    BufferValue = parsed;
            }
        }

        public override ModifiedType ModifiedState
        {
            get
            {
                if (Configure == null)
                    return ModifiedType.None;
                bool differsFromDefault = bufferValue != Configure.Default;
                bool differsFromDevice = hasValue && bufferValue != value;
                if (differsFromDefault && differsFromDevice)
                    return ModifiedType.DefaultAndDevice;
                return differsFromDefault ? ModifiedType.Default : differsFromDevice ? ModifiedType.Device : ModifiedType.None;
            }
        }

        /// <summary>Takes another configuration (a newer one from the drive), keeping the values.</summary>
        public void UpdateConfigure(VfdConfiguration configuration)
        {
            if (configuration == null)
                return;
            Configure = configuration;
            RaisePropertyChanged(nameof(Configure));
            RaisePropertyChanged(nameof(ValueText));
            RaisePropertyChanged(nameof(BufferValueText));
        }

        public override void BufferValueTextVerify(string bufferValueText)
        {
            string message = string.Empty;
            bool error = false;
            if (Configure == null || !Configure.TryParseText(bufferValueText, out long parsed))
            {
                error = true;
                message = "Format error";
            }
            else if (FieldType != FieldType.BitParentParam && FieldType != FieldType.Bit && Configure.Minimum <= Configure.Maximum
                     && (parsed < Configure.Minimum || parsed > Configure.Maximum))
            {
                error = true;
                message = string.Format("Out of range ({0} ~ {1})", MinimumText, MaximumText);
            }
            BufferValueTextVerifyErrorMessage = message;
            IsBufferValueTextFormatErrorOrOutOfRange = error;
        }

        public void AppendXml(XElement source)
        {
            source.SetAttributeValue("Id", Id);
            source.SetAttributeValue("BufferValueText", BufferValueText);
        }

        public void ParserXml(XElement source)
        {
            XAttribute text = source.Attribute("BufferValueText");
            if (text != null)
                BufferValueText = text.Value;
            ResetPropertiesAfterLoadFile();
        }

        /// <summary>A value loaded from a file counts as unmodified.</summary>
        public void ResetPropertiesAfterLoadFile()
        {
            IsBufferValueModified = false;
            RaisePropertyChanged(nameof(IsBufferValueModified));
            RaisePropertyChanged(nameof(ModifiedState));
        }

        public void Dispose()
        {
            ParameterGroup = null;
        }
    }
}
