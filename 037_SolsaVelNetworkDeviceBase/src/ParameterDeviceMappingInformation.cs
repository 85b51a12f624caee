/*
 * Describes a parameter-backed device range that cannot change once built: data type, start, size
 * and an optional bit window. The first constructor sets no bit window, and the two source-based
 * constructors take it from the source or from explicit arguments. ToString renders the range as a
 * single address, an address span, or bit positions within one address. FillSize and
 * WordCountFillSize both simply return Size.
 */
namespace SolsaVel.Network.DeviceBase
{
    using SolsaVel.Common.Interface.DescriptionFile;
    using SolsaVel.Common.Interface.DeviceBase;
    using SolsaVel.Common.Utility.Extension;
    using SolsaVel.Define.Enum;
    using SolsaVel.Define.Protocol.HWCONFIG.Ddf;
    using SolsaVel.Language;
    using SolsaVel.ProjectFile.V0008;

    public sealed class ParameterDeviceMappingInformation : IParameterDeviceMappingInformation, IDeviceRangeInformation
    {
        #region Private Fields

        /// <summary>
        /// Null means the range addresses whole values; the first constructor sets both to null,
        /// and the other two take them from the source or the arguments.
        /// </summary>
        private readonly uint? _StartBit;
        private readonly uint? _EffectiveBits;

        #endregion Private Fields

        #region Public Constructors

        public ParameterDeviceMappingInformation(string description, uint paramN, DataType dataType, uint startValue, uint size)
        {
            this.Description = description;
            this.ParamN = paramN;
            this.DataType = dataType;
            this.StartValue = startValue;
            this.Size = size;
            this._StartBit = null;
            this._EffectiveBits = null;
        }

        public ParameterDeviceMappingInformation(IParameterDeviceMappingInformation src)
        {
            this.Description = src.Description;
            this.ParamN = src.ParamN;
            this.DataType = src.DataType;
            this.StartValue = src.StartValue;
            this.Size = src.Size;
            this._StartBit = src.StartBit;
            this._EffectiveBits = src.EffectiveBits;
        }

        /// <summary>
        /// Keeps the source's description, parameter number, type, start and size but replaces its
        /// bit window.
        /// </summary>
        public ParameterDeviceMappingInformation(IParameterDeviceMappingInformation src, uint startBit, uint effectiveBits)
        {
            this.Description = src.Description;
            this.ParamN = src.ParamN;
            this.DataType = src.DataType;
            this.StartValue = src.StartValue;
            this.Size = src.Size;
            this._StartBit = startBit;
            this._EffectiveBits = effectiveBits;
        }

        #endregion Public Constructors

        #region Public Properties

        public string Description { get; }

        public uint ParamN { get; }

        public DataType DataType { get; }

        public uint StartValue { get; }

        public uint Size { get; }

        public uint FillSize => this.Size;

        public uint WordCountFillSize => this.Size;

        public uint? StartBit => this._StartBit;

        public uint? EffectiveBits => this._EffectiveBits;

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Fills the localized HWC_PARAM_DEV_MAPPING format with the fixed letter D and the
        /// parameter's name; param and its Parameter must not be null.
        /// </summary>
        public static string GetDescription(IDdfParameterValue param)
        {
            return string.Format(UserInterface.HWC_PARAM_DEV_MAPPING, "D", param.Parameter.Name);
        }

        public override string ToString()
        {
            // Size is checked first, so a size of 0 reads N/A even when a bit window is set.
            if (this.Size < 1)
            {
                return "N/A (Size too small)";
            }

            // Unlike DeviceRangeInformation, this always uses the display name and has no IEC
            // alias option.
            string dataTypeText = this.DataType.GetDisplayName();

            if (this.EffectiveBits.HasValue)
            {
                // With start 5, StartBit 3 and one effective bit the text is the type text, 5, a
                // dot and 3; an EffectiveBits of 0 also takes this single-bit form.
                if (this.EffectiveBits < 2)
                {
                    return string.Format(
                        "{0}{1}.{2}", 
                        dataTypeText,
                        this.StartValue, 
                        this.StartBit);
                }
                else
                {
                    // Both ends share one StartValue: four bits from bit 3 of address 5 read as
                    // bits 5.3 through 5.6, the end being 3 + 4 - 1.
                    return string.Format(
                        "{0}{1}.{2} - {3}{4}.{5}",
                        dataTypeText, this.StartValue, this.StartBit,
                        dataTypeText, this.StartValue, (this.StartBit + this.EffectiveBits - 1));
                }
            }
            else
            {
                if (this.Size < 2)
                {
                    return string.Format("{0}{1}", dataTypeText, this.StartValue);
                }
                else
                {
                    // Start 100 with size 3 gives the type text followed by 100, a dash, and the
                    // type text followed by 102.
                    return string.Format(
                        "{0}{1} - {2}{3}", dataTypeText, this.StartValue, dataTypeText, this.StartValue + this.Size - 1);
                }
            }
        }

        #endregion Public Methods
    }
}
