/*
 * Holds one device address range loaded from an IDeviceRangeItem, with its data type, start, size
 * and fill size, and raises property-change notifications as the values change.
 * SetDeviceRangeInformation copies the item's type and sizes in, or resets everything when the
 * item is null. WordCountFillSize scales the fill size by data type. ToString and
 * GetRegisterAddress turn these values into the displayed range text and a register address.
 */
namespace SolsaVel.Network.DeviceBase
{
    using SolsaVel.Common.Interface.DescriptionFile;
    using SolsaVel.Common.Utility;
    using SolsaVel.Common.Utility.Extension;
    using SolsaVel.Define.Enum;
    using SolsaVel.Define.Protocol.HWCONFIG.Ddf;
    using SolsaVel.ProjectFile.V0008;
    using System;

    public sealed class DeviceRangeInformation : PropertyObservable, IDeviceRangeInformation
    {
        #region Private Fields

        private IDeviceRangeItem _deviceRange = null;

        private uint _startValue;

        private uint _size;

        private uint _fillSize;

        #endregion Private Fields

        #region Public Constructors

        public DeviceRangeInformation(string description, IDeviceRangeItem deviceRange, bool useIecRepresentation)
        {
            this.Description = description;
            // All state setup is left to SetDeviceRangeInformation, so StartValue is still 0 after
            // construction.
            this.SetDeviceRangeInformation(deviceRange, useIecRepresentation);
        }

        #endregion Public Constructors

        #region Public Properties

        public string Description { get; }

        /// <summary>
        /// Unlike StartValue, Size and FillSize, DataType raises no change notification when it is
        /// set.
        /// </summary>
        public DataType DataType { get; set; }

        public uint StartValue
        {
            get => this._startValue;
            set
            {
                // Each setter returns early on an equal value, so PropertyChanged fires only on a
                // real change.
                if (this._startValue == value)
                {
                    return;
                }

                this._startValue = value;
                this.OnPropertyChanged(nameof(this.StartValue));
            }
        }

        public uint Size
        {
            get => this._size;
            set
            {
                if (this._size == value)
                {
                    return;
                }

                this._size = value;
                this.OnPropertyChanged(nameof(this.Size));
            }
        }

        public uint FillSize
        {
            get => this._fillSize;

            set
            {
                if (this._fillSize == value)
                {
                    return;
                }

                this._fillSize = value;
                this.OnPropertyChanged(nameof(this.FillSize));
            }
        }

        public uint WordCountFillSize
        {
            get
            {
                uint result = this.FillSize;

                // X and F divide by 16 with truncation, so FillSize 40 gives 2 and 15 gives 0; D
                // and NONE pass through unchanged; any other type throws NotImplementedException,
                // and so does ToString, which reads this value.
                switch (this.DataType)
                {
                    case DataType.X:
                    case DataType.F:
                        result /= 16u;
                        break;

                    case DataType.D:
                    case DataType.NONE:
                        break;

                    default:
                        throw new NotImplementedException(this.DataType.ToString());
                }

                return result;
            }
        }

        public bool UseIecRepresentation { get; set; }

        #endregion Public Properties

        #region Public Methods

        public uint GetRegisterAddress(DeviceType deviceType, DataUnit dataUnit)
        {
            // NONE returns 0 before the mapping table is consulted.
            if (this.DataType == DataType.NONE)
            {
                return 0;
            }

            RegisterType registerType = DdfMappingTable.GetRegisterType(deviceType, dataUnit, this.DataType);
            // The call's return value is discarded; the address comes only from the out value,
            // computed from StartValue and 0.
            _ = DdfMappingTable.GetTotalAddress(deviceType, registerType, this.StartValue, 0, out uint result);

            return result;
        }

        public override string ToString()
        {
            // A word count of 0, such as FillSize 15 on an X range, shows this N/A text.
            if (this.WordCountFillSize < 1)
            {
                return "N/A (Size too small)";
            }

            // UseIecRepresentation chooses the IEC alias over the display name, and the chosen
            // text is used for both ends of the range.
            string dataTypeText = this.UseIecRepresentation ? this.DataType.GetIecAliasName() : this.DataType.GetDisplayName();

            if (this.WordCountFillSize < 2)
            {
                return string.Format("{0}{1}", dataTypeText, this.StartValue);
            }
            else
            {
                // Start 100 with a word count of 4 yields the type text followed by 100, a dash,
                // and the type text followed by 103.
                return string.Format(
                    "{0}{1} - {2}{3}", dataTypeText, this.StartValue, dataTypeText, this.StartValue + this.WordCountFillSize - 1);
            }
        }

        public void SetDeviceRangeInformation(IDeviceRangeItem deviceRange, bool useIecRepresentation)
        {
            // A non-null item updates the type and both sizes but leaves StartValue as it was.
            if (deviceRange != null)
            {
                this._deviceRange = deviceRange;
                this.DataType = deviceRange.Type;
                this.Size = (uint)deviceRange.Size;
                this.FillSize = (uint)deviceRange.FillSize;
            }
            else
            {
                // A null item resets all four values, including StartValue, to NONE and 0;
                // _deviceRange is only replaced when an item is given.
                this.DataType = DataType.NONE;
                this.Size = 0;
                this.FillSize = 0;
                this.StartValue = 0;
            }

            this.UseIecRepresentation = useIecRepresentation;
        }

        #endregion Public Methods
    }
}
