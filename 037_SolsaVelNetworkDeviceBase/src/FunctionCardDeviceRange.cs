/*
 * Holds the input and output start addresses for a function card, with fixed lengths of 100 and D
 * as the data type on both sides; changing either start raises a notification.
 */
using SolsaVel.Common.Utility;
using SolsaVel.Define.Enum;

namespace SolsaVel.Network.DeviceBase
{
    public sealed class FunctionCardDeviceRange : PropertyObservable
    {
        /// <summary>
        /// Static readonly, so all instances share these values and they cannot be reassigned after
        /// type initialization.
        /// </summary>
        public static readonly uint INPUT_LENGTH = 100;
        public static readonly uint OUTPUT_LENGTH = 100;

        private uint _inputDeviceRangeStartValue;
        public uint InputStartValue {
            get { return _inputDeviceRangeStartValue; }
            set {
                _inputDeviceRangeStartValue = value;
                OnPropertyChanged("InputStartValue");
            }
        }

        /// <summary>
        /// There is no setter; every read returns DataType.D.
        /// </summary>
        public DataType InputType {
            get { return DataType.D; }
        }

        private uint _outputDeviceRangeStartValue;

        public uint OutputStartValue {
            get { return _outputDeviceRangeStartValue; }
            set {
                _outputDeviceRangeStartValue = value;
                OnPropertyChanged("OutputStartValue");
            }
        }

        public DataType OutputType {
            get { return DataType.D; }
        }
    }
}
