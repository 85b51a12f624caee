/*
 * Holds one address mapping row of a data exchange entry. It stores the row type, local and remote
 * start addresses (each split into a register type, an integer part and a decimal point part), a
 * quantity and a function code. Every setter stores the value and raises a change notification
 * with the property name, which DdfDataExchangeInfo turns into a change of the whole entry.
 */
using DataExchangeInfoRowTypeOptions = SolsaVel.Define.Enum.DataExchangeInfoRowTypeOptions;
using SolsaVel.Common.Utility;
using SolsaVel.Define.Enum;
using SolsaVel.ProjectFile.V0008;

namespace SolsaVel.Network.DeviceBase
{
    public sealed class DdfDataExchangeInfoRow : PropertyObservable, IDdfDataExchangeInfoRow
    {
        /// <summary>
        /// Copies another row by reading its private fields, which C# allows within the same class;
        /// writing fields directly means no notifications fire during the copy.
        /// </summary>
        public DdfDataExchangeInfoRow(DdfDataExchangeInfoRow ddfDataExchangeInfoRow)
        {
            _rowType = ddfDataExchangeInfoRow._rowType;
            _localStartAddressType = ddfDataExchangeInfoRow._localStartAddressType;
            _localStartAddressInteger = ddfDataExchangeInfoRow._localStartAddressInteger;
            _localStartAddressDecimalPoint = ddfDataExchangeInfoRow._localStartAddressDecimalPoint;
            _remoteStartAddressType = ddfDataExchangeInfoRow._remoteStartAddressType;
            _remoteStartAddressInteger = ddfDataExchangeInfoRow._remoteStartAddressInteger;
            _remoteStartAddressDecimalPoint = ddfDataExchangeInfoRow._remoteStartAddressDecimalPoint;
            _quantity = ddfDataExchangeInfoRow._quantity;
            _functionCode = ddfDataExchangeInfoRow._functionCode;
        }

        /// <summary>
        /// Leaves every field at its default: zero for the numbers and the zero value of each enum.
        /// </summary>
        public DdfDataExchangeInfoRow()
        {

        }

        private DataExchangeInfoRowTypeOptions _rowType;
        public DataExchangeInfoRowTypeOptions RowType
        {
            get { return _rowType; }
            set
            {
                // Notifies even when the new value equals the old one, as every setter in this
                // class does.
                _rowType = value;
                OnPropertyChanged("RowType");
            }
        }

        private RegisterType _localStartAddressType;

        public RegisterType LocalStartAddressType
        {
            get { return _localStartAddressType; }
            set
            {
                // The name string must match the property name for listeners that compare against
                // it, so renaming a property means updating its string too.
                _localStartAddressType = value;
                OnPropertyChanged("LocalStartAddressType");
            }
        }

        /// <summary>
        /// The integer and decimal point parts of an address are stored as two separate uint values
        /// with no check between them.
        /// </summary>
        private uint _localStartAddressInteger;

        public uint LocalStartAddressInteger
        {
            get { return _localStartAddressInteger; }
            set
            {
                _localStartAddressInteger = value;
                OnPropertyChanged("LocalStartAddressInteger");
            }
        }

        private uint _localStartAddressDecimalPoint;

        public uint LocalStartAddressDecimalPoint
        {
            get { return _localStartAddressDecimalPoint; }
            set
            {
                _localStartAddressDecimalPoint = value;
                OnPropertyChanged("LocalStartAddressDecimalPoint");
            }
        }

        private RegisterType _remoteStartAddressType;

        public RegisterType RemoteStartAddressType
        {
            get { return _remoteStartAddressType; }
            set
            {
                _remoteStartAddressType = value;
                OnPropertyChanged("RemoteStartAddressType");
            }
        }

        private uint _remoteStartAddressInteger;

        public uint RemoteStartAddressInteger
        {
            get { return _remoteStartAddressInteger; }
            set
            {
                _remoteStartAddressInteger = value;
                OnPropertyChanged("RemoteStartAddressInteger");
            }
        }

        private uint _remoteStartAddressDecimalPoint;

        public uint RemoteStartAddressDecimalPoint
        {
            get { return _remoteStartAddressDecimalPoint; }
            set
            {
                _remoteStartAddressDecimalPoint = value;
                OnPropertyChanged("RemoteStartAddressDecimalPoint");
            }
        }

        /// <summary>
        /// ushort limits the quantity to 0 through 65535; a larger int needs an explicit cast to be
        /// assigned.
        /// </summary>
        private ushort _quantity;

        public ushort Quantity
        {
            get { return _quantity; }
            set
            {
                _quantity = value;
                OnPropertyChanged("Quantity");
            }
        }

        /// <summary>
        /// Also a ushort, so 0 through 65535.
        /// </summary>
        private ushort _functionCode;
        public ushort FunctionCode
        {
            get { return _functionCode; }
            set
            {
                _functionCode = value;
                OnPropertyChanged("FunctionCode");
            }
        }

    }
}
