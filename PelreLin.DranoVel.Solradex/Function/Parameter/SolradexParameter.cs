using System;
using System.Xml.Linq;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.Solradex.Product;

namespace PelreLin.DranoVel.Solradex.Function.Parameter
{
    /// <summary>
    /// One drive parameter. Value is what was last read from or written to the drive,
    /// BufferValue the value being edited; both are raw drive integers, and the texts show
    /// them through the configuration (hexadecimal for bit-mapped parameters).
    /// </summary>
    public class SolradexParameter : ParameterItemBase, IDisposable
    {
        public const string NODE_NAME = "Param";

        private long value;
        private long bufferValue;
        private bool hasValue;

        public SolradexConfiguration Configure { get; internal set; }

        public SolradexParameterGroup ParameterGroup { get; private set; }

        public int Index { get; private set; }

        public SolradexDeviceTypeCode DeviceTypeCode { get; private set; }

        public string Firmware { get; private set; }

        public override string Id => this.Configure?.Id;

        public override string Unit => this.Configure?.Unit;

        public override string Description => this.Configure?.Description;

        public override int Address => this.Configure != null ? this.Configure.Address : 0;

        public override string AddressText => "0x" + this.Address.ToString("X4");

        public override int Size => this.Configure != null ? this.Configure.Size : 2;

        public override ParameterType ParameterType => this.Configure != null ? this.Configure.ParameterType : ParameterType.S16;

        public override FieldType FieldType => this.Configure != null ? this.Configure.FieldType : FieldType.Decimal;

        public override int FieldAttribute => this.Configure != null ? this.Configure.Attribute : 0;

        public override string DefaultValueText => this.Configure?.ToText(this.Configure.Default);

        public override string MinimumText => this.Configure?.ToText(this.Configure.Minimum);

        public override string MaximumText => this.Configure?.ToText(this.Configure.Maximum);

        /// <summary>The value on the drive (as last read or written).</summary>
        public long Value
        {
            get { return this.value; }
            set
            {
                this.hasValue = true;
                if (this.value != value)
                {
                    this.value = value;
                    RaisePropertyChanged(nameof(this.Value));
                    RaisePropertyChanged(nameof(this.ValueText));
                    RaisePropertyChanged(nameof(this.ModifiedState));
                }
            }
        }

        public override string ValueText
        {
            get { return this.hasValue && this.Configure != null ? this.Configure.ToText((int)this.value) : string.Empty; }
            set
            {
                if (this.Configure != null && this.Configure.TryParseText(value, out int parsed))
                {
                    this.Value = parsed;
                }
            }
        }

        /// <summary>The edited value, to be written to the drive.</summary>
        public long BufferValue
        {
            get { return this.bufferValue; }
            set
            {
                if (this.bufferValue != value)
                {
                    this.bufferValue = value;
                    this.IsBufferValueModified = true;
                    RaisePropertyChanged(nameof(this.BufferValue));
                    RaisePropertyChanged(nameof(this.BufferValueText));
                    RaisePropertyChanged(nameof(this.ModifiedState));
                    this.ParameterGroup?.InvokeDataChanged();
                }
            }
        }

        public override string BufferValueText
        {
            get { return this.Configure != null ? this.Configure.ToText((int)this.bufferValue) : string.Empty; }
            set
            {
                if (this.Configure == null)
                {
                    return;
                }

                this.BufferValueTextVerify(value);
                if (!this.IsBufferValueTextFormatErrorOrOutOfRange && this.Configure.TryParseText(value, out int parsed))
                {
                    this.BufferValue = parsed;
                }
            }
        }

        public override ModifiedType ModifiedState
        {
            get
            {
                if (this.Configure == null)
                {
                    return ModifiedType.None;
                }

                bool differsFromDefault = this.bufferValue != this.Configure.Default;
                bool differsFromDevice = this.hasValue && this.bufferValue != this.value;
                if (differsFromDefault && differsFromDevice)
                {
                    return ModifiedType.DefaultAndDevice;
                }

                return differsFromDefault ? ModifiedType.Default : differsFromDevice ? ModifiedType.Device : ModifiedType.None;
            }
        }

        /// <summary>From the DDF: the group's "Param" element.</summary>
        public SolradexParameter(int index, SolradexDeviceTypeCode id, string firmware, SolradexParameterGroup group, XElement source)
            : this(index, SolradexConfiguration.Parse(source, group?.Id, index), id, firmware)
        {
            this.ParameterGroup = group;
        }

        /// <summary>From a configuration read before (another device of the same model and firmware).</summary>
        public SolradexParameter(int index, SolradexConfiguration configuration, SolradexDeviceTypeCode id, string firmware)
        {
            this.Index = index;
            this.Configure = configuration;
            this.DeviceTypeCode = id;
            this.Firmware = firmware;
            this.bufferValue = configuration != null ? configuration.Default : 0;
        }

        /// <summary>From the configuration the drive reports (upload of configurations).</summary>
        public SolradexParameter(int index, SolradexParameterGroup group, XElement source, SolradexDeviceTypeCode id, string firmware)
            : this(index, id, firmware, group, source)
        {
        }

        /// <summary>Writes the edited value and the id into a "Param" element.</summary>
        public void AppendXml(XElement source)
        {
            source.SetAttributeValue("Id", this.Id);
            source.SetAttributeValue("BufferValueText", this.BufferValueText);
        }

        /// <summary>Reads the edited value back from a "Param" element written by AppendXml.</summary>
        public void ParserXml(XElement source)
        {
            XAttribute bufferValueText = source.Attribute("BufferValueText");
            if (bufferValueText != null)
            {
                this.BufferValueText = bufferValueText.Value;
            }

            this.ResetPropertiesAfterLoadFile();
        }

        /// <summary>After a file is loaded the loaded values count as unmodified.</summary>
        public void ResetPropertiesAfterLoadFile()
        {
            this.IsBufferValueModified = false;
            RaisePropertyChanged(nameof(this.IsBufferValueModified));
            RaisePropertyChanged(nameof(this.ModifiedState));
        }

        public override void BufferValueTextVerify(string bufferValueText)
        {
            string message = string.Empty;
            bool error = false;
            if (this.Configure == null || !this.Configure.TryParseText(bufferValueText, out int parsed))
            {
                error = true;
                message = "Format error";
            }
            else if (this.FieldType != FieldType.Bitmap && this.Configure.Minimum <= this.Configure.Maximum
                     && (SolradexConfiguration.ParseNumber(bufferValueText) < this.Configure.Minimum || SolradexConfiguration.ParseNumber(bufferValueText) > this.Configure.Maximum))
            {
                error = true;
                message = string.Format("Out of range ({0} ~ {1})", this.MinimumText, this.MaximumText);
            }

            this.BufferValueTextVerifyErrorMessage = message;
            this.IsBufferValueTextFormatErrorOrOutOfRange = error;
        }

        public void Dispose()
        {
            this.ParameterGroup = null;
        }
    }
}
