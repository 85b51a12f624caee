using System;
using SolsaVel.Common.Utility;

namespace SolsaVel.Network.EtherCAT.IoMapping
{
    /// <summary>
    /// One I/O point of a slave (a mapped PDO entry): its name, data type, bit length and offset
    /// in the slave's process data, and the symbol and comment the user gives it. The addresses
    /// are those an imported legacy project gave it.
    /// </summary>
    public class IoMappingInfo : PropertyObservable, IIoMappingInfo
    {
        private readonly IoMappingImpl _owner;
        private string _symbol = string.Empty;
        private string _comment = string.Empty;

        internal IoMappingInfo(Guid id, uint startAddress, uint deviceAddress, uint deviceLength, IoMappingImpl owner)
        {
            Id = id;
            StartAddress = startAddress;
            DeviceAddress = deviceAddress;
            DeviceLength = deviceLength;
            _owner = owner;
        }

        public Guid Id { get; }

        public uint StartAddress { get; }

        public uint DeviceAddress { get; }

        public uint DeviceLength { get; }

        public string Name { get; set; }

        public string DataType { get; set; }

        public string Offset { get; set; }

        public int BitLen { get; set; }

        // The PDO entry this point maps: the PDO's index, the entry's index, sub-index and name.
        public ulong PdoIndex { get; internal set; }

        public ulong PdoEntryIndex { get; internal set; }

        public uint PdoEntrySubIndex { get; internal set; }

        public string PdoEntryName { get; internal set; }

        public string StationAddress => _owner?.StationAddress;

        public string DeviceName => _owner?.DeviceName;

        public string Symbol
        {
            get => _symbol;
            set
            {
                if (_symbol == value)
                    return;
                _symbol = value;
                OnPropertyChanged();
            }
        }

        public string Comment
        {
            get => _comment;
            set
            {
                if (_comment == value)
                    return;
                _comment = value;
                OnPropertyChanged();
            }
        }

        public bool IsSymbolEditable => _owner == null || _owner.IsEditable;

        public Func<Guid, string, MyResult> CheckSymbolLegal { get; set; }

        /// <summary>
        /// Sets the symbol when the mapping may be edited and CheckSymbolLegal (when set) allows
        /// it; otherwise the symbol stays and the failure is returned.
        /// </summary>
        public MyResult SetNewValue(string newValue)
        {
            if (!IsSymbolEditable)
                return MyResult.Failure("The I/O mapping of this device cannot be edited.");
            var check = CheckSymbolLegal?.Invoke(Id, newValue);
            if (check != null && !check.Result)
                return check;
            Symbol = newValue;
            return MyResult.OK();
        }

        internal IoMappingInfo Clone(IoMappingImpl owner)
        {
            return new IoMappingInfo(Guid.NewGuid(), StartAddress, DeviceAddress, DeviceLength, owner)
            {
                Name = Name,
                DataType = DataType,
                Offset = Offset,
                BitLen = BitLen,
                PdoIndex = PdoIndex,
                PdoEntryIndex = PdoEntryIndex,
                PdoEntrySubIndex = PdoEntrySubIndex,
                PdoEntryName = PdoEntryName,
                _symbol = _symbol,
                _comment = _comment,
                CheckSymbolLegal = CheckSymbolLegal,
            };
        }
    }
}
